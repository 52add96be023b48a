/*
 * Names a vehicle to remove by user reference and friend ID, defaulting to an empty string and
 * zero.
 */
namespace CalraRa.Shared.Models.VehicleManagement.Request
{
    public class RemoveVehicleRequest
    {
        public string userReference { get; set; }
        public int friendID { get; set; }

        public RemoveVehicleRequest()
        {
            userReference = "";
            friendID = 0;
        }
    }
}
