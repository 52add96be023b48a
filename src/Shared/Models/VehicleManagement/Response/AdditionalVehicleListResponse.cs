/*
 * Returns a status and a list of AdditionalVehicle entries named friends, which starts empty
 * rather than null.
 */
namespace CalraRa.Shared.Models.VehicleManagement.Response
{
    public class AdditionalVehicleListResponse
    {
        public RCResponse status { get; set; }
        public List<AdditionalVehicle> friends { get; set; }

        public AdditionalVehicleListResponse()
        {
            status = new RCResponse();
            friends = new List<AdditionalVehicle>();
        }
    }
}
