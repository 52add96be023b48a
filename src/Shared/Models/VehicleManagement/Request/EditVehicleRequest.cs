/*
 * Matches AddVehicleRequest plus a friendID that picks the vehicle to edit; friendID starts at
 * zero and the strings start empty.
 */
namespace CalraRa.Shared.Models.VehicleManagement.Request
{
    public class EditVehicleRequest
    {
        public string userReference { get; set; }
        public string vrn { get; set; }
        public string label { get; set; }
        public int friendID { get; set; }

        public EditVehicleRequest()
        {
            userReference = "";
            vrn = "";
            label = "";
            friendID = 0;
        }
    }
}
