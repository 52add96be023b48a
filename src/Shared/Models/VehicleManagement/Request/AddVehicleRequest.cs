/*
 * Carries the user reference, vrn and label for adding a vehicle; unlike EditVehicleRequest it has
 * no friendID, and AddVehicleResponse carries one instead.
 */
namespace CalraRa.Shared.Models.VehicleManagement.Request
{
    public class AddVehicleRequest
    {
        public string userReference { get; set; }
        public string vrn { get; set; }
        public string label { get; set; }

        public AddVehicleRequest()
        {
            userReference = "";
            vrn = "";
            label = "";
        }
    }
}
