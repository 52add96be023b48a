/*
 * Pairs returnURIs with ParkAdditionalVehicleRequest details and, unlike
 * ParkAdditionalVehicleStoredCardRequest, has no stored card ID; both members start as new
 * instances.
 */
using CalraRa.Models;

namespace CalraRa.Shared.Models.VehicleManagement.Request
{
    public class ParkAdditionalVehicleNewCardRequest
    {
        public ReturnURI returnURIs { get; set; }
        public ParkAdditionalVehicleRequest details { get; set; }

        public ParkAdditionalVehicleNewCardRequest()
        {
            returnURIs = new ReturnURI();
            details = new ParkAdditionalVehicleRequest();
        }
    }
}
