/*
 * Returns a status and a list of AdditionalVehicleParkedInfo entries, each pairing a vehicle with
 * its parked details; the list starts empty.
 */
namespace CalraRa.Shared.Models.VehicleManagement.Response
{
    public class AdditionalVehicleParkedResponse
    {
        public RCResponse status { get; set; }
        public List<AdditionalVehicleParkedInfo> parkedFriends { get; set; }

        public AdditionalVehicleParkedResponse()
        {
            status = new RCResponse();
            parkedFriends = new List<AdditionalVehicleParkedInfo>();
        }
    }
}
