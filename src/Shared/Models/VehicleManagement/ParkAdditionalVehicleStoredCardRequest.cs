/*
 * Wraps ParkAdditionalVehicleRequest details with a stored card ID; the details start as a new
 * instance whose user reference, zone and duration still need filling.
 */
using CalraRa.Shared.Models.VehicleManagement.Request;

namespace CalraRa.Shared.Models.VehicleManagement
{
    public class ParkAdditionalVehicleStoredCardRequest
    {
        public int storedCardID { get; set; }
        public ParkAdditionalVehicleRequest details { get; set; }

        public ParkAdditionalVehicleStoredCardRequest()
        {
            storedCardID = 0;
            details = new ParkAdditionalVehicleRequest();
        }
    }
}
