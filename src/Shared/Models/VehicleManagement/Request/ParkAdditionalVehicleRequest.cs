/*
 * Holds the user reference, friend ID, zone ID, whole-number duration and SMS choice for parking
 * an additional vehicle, and is nested as details in the stored-card and new-card requests.
 */
namespace CalraRa.Shared.Models.VehicleManagement.Request
{
    public class ParkAdditionalVehicleRequest
    {
        public string userReference { get; set; }
        public int friendID { get; set; }
        public int zoneID { get; set; }
        public int duration { get; set; }
        public bool requestSMS { get; set; }

        public ParkAdditionalVehicleRequest()
        {
            userReference = "";
            friendID = 0;
            zoneID = 0;
            duration = 0;
            requestSMS = false;
        }
    }
}
