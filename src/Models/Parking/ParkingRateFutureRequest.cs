/*
 * Asks for a price at a later start, holding a zone ID, a whole-number duration and a start date
 * that defaults to the parsed 1900 value.
 */
namespace CalraRa.Models.Parking
{
    /// <summary>
    /// REQUEST FOR GETPARKINGPRICEFUTURE
    /// </summary>
    public class ParkingRateFutureRequest
    {
        public int zoneID { get; set; }
        public int duration { get; set; }
        public DateTime startDate { get; set; }

        public ParkingRateFutureRequest()
        {
            zoneID = 0;
            duration = 0;
            startDate = DateTime.Parse("1900-01-01");
        }
    }
}
