/*
 * A completed parking transaction: reference, request ID, zone, merchant, registration, duration
 * in minutes, decimal price, and start and end times. Nested objects and strings start non-null.
 */
using System;

namespace CalraRa.Shared.HubModels
{
    public class HubTransaction
    {
        public HubTransaction()
        {
            completedHubParkingReferenceID = "";
            parkingRequestID = 0;
            zone = new HubZone();
            merchant = new HubMerchant();
            vrn = "";
            durationMinutes = 0;
            price = 0.0M;
            // The dates default to the extreme DateTime values, so an unset transaction spans the
            // largest possible range rather than zero.
            startDate = DateTime.MinValue;
            endDate = DateTime.MaxValue;

        }
        public string completedHubParkingReferenceID { get; set; }
        public int parkingRequestID { get; set; }
        public HubZone zone { get; set; }
        public HubMerchant merchant { get; set; }
        public string vrn { get; set; }
        public int durationMinutes { get; set; }
        public decimal price { get; set; }
        public DateTime startDate { get; set; }
        public DateTime endDate { get; set; }

    }
}
