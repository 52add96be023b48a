/*
 * A parking session: its zone, a double price, the vehicle registration in vrn, external and
 * parked references, and start and end times.
 */
using System;
namespace CalraRa.Shared.HubModels
{
    public class HubParkingEvent
    {
        public HubParkingEvent()
        {
            zone = new();
            price = 0.0;
            vrn = "";
            externalEventReference = "";
            // Start and end default to the same early value parsed from fixed text, so an unset
            // event spans zero time.
            parkingStart = DateTime.Parse("1900-01-01");
            parkingEnd = DateTime.Parse("1900-01-01");
            parkedReference = "";
        }
        public HubZone zone { get; set; }
        public double price { get; set; }
        public string vrn { get; set; }
        public string externalEventReference { get; set; }
        public DateTime parkingStart { get; set; }
        public DateTime parkingEnd { get; set; }
        public string parkedReference { get; set; }
    }
}
