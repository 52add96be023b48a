/*
 * Pairs one additional vehicle with a list of its ParkedDetails entries; both start as new
 * objects, so the list is empty, not null.
 */
using CalraRa.Models;

namespace CalraRa.Shared.Models.VehicleManagement
{
    public class AdditionalVehicleParkedInfo
    {
        public AdditionalVehicle friend { get; set; }
        public List<ParkedDetails> parkedDetails { get; set; }

        public AdditionalVehicleParkedInfo()
        {
            friend = new AdditionalVehicle();
            parkedDetails = new List<ParkedDetails>();
        }
    }
}
