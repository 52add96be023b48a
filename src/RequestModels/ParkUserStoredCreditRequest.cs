/*
 * Request for parking paid from stored credit, giving the user, zone, duration and whether an SMS
 * is wanted; defaults are empty, zero and false.
 */
namespace CalraRa.RequestModels
{
    public class ParkUserStoredCreditRequest
    {
        public string userReference { get; set; }
        public int zoneID { get; set; }
        public int duration { get; set; }
        public bool requestSMS { get; set; }

        public ParkUserStoredCreditRequest()
        {
            userReference = "";
            zoneID = 0;
            duration = 0;
            requestSMS = false;
        }
    }
}
