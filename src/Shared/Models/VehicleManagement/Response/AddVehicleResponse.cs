/*
 * Returns a status with a friend ID, which stays at zero until the response is filled.
 */
namespace CalraRa.Shared.Models.VehicleManagement.Response
{
    public class AddVehicleResponse
    {
        public RCResponse status { get; set; }
        public int friendID { get; set; }

        public AddVehicleResponse()
        {
            status = new RCResponse();
            friendID = 0;
        }
    }
}
