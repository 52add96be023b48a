/*
 * Gathers what a parking summary shows: the zone, the chosen duration name and value, the vehicle
 * registration, the SMS choice, the price, a friend ID and an optional future start date with its
 * flag.
 */
namespace CalraRa.Models.Parking
{
    public class ParkingSummary
    {
        public ZoneExtendedDetails zone { get; set; }
        public string durationName { get; set; }
        /// <summary>
        /// The duration value is kept as a string, so any numeric use needs parsing first.
        /// </summary>
        public string durationValue { get; set; }
        public string vehicleRegistration { get; set; }
        public bool sms { get; set; }
        public bool hasDurations { get; set; }
        public decimal price { get; set; }
        public int friendID { get; set; }
        public bool parkInTheFutureSelected { get; set; }
        public DateTime parkInTheFutureDate { get; set; }

        public ParkingSummary()
        {
            zone = new ZoneExtendedDetails();
            durationName = "";
            durationValue = "";
            vehicleRegistration = "";
            sms = false;
            hasDurations = false;
            price = 0M;
            friendID = 0;
            parkInTheFutureSelected = false;
            parkInTheFutureDate = DateTime.Parse("1900-01-01");
        }
    }
}
