/*
 * Holds a zone ID and a decimal duration, unlike the int durations used elsewhere; both start at
 * zero.
 */
namespace CalraRa.HubModels.Request
{
    public class HubParkingPriceRequest
    {
        public int zoneID { get; set; }
        public decimal duration { get; set; }

        public HubParkingPriceRequest()
        {
            zoneID = 0;
            duration = 0M;
        }
    }
}
