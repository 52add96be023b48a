/*
 * Gathers what a hub parking summary shows: the zone, the chosen duration name and value, the
 * vehicle registration, the price details and a friend id. priceDetails is declared nullable, but
 * the constructor sets a new HubParkingPrice, so it is null only if a caller or deserializer
 * clears it.
 */
using CalraRa.Shared.HubModels;

namespace CalraRa.Models
{
    public class HubParkingSummary
    {
        public HubZoneDetail zone { get; set; }
        public string durationName { get; set; }
        public decimal durationValue { get; set; }
        public string vehicleRegistration { get; set; }
        public bool hasDurations { get; set; }
        public HubParkingPrice? priceDetails { get; set; }
        public int friendID { get; set; }
        public HubParkingSummary()
        {
            this.zone = new HubZoneDetail();
            this.durationName = "";
            this.durationValue = 0;
            this.vehicleRegistration = "";
            this.hasDurations = false;
            this.priceDetails = new HubParkingPrice();
            this.friendID = 0;
        }

    }
}
