/*
 * Wraps a status with a list of ReservationOverview entries; the constructor makes both non-null,
 * the list empty.
 */
using System.Collections.Generic;

namespace CalraRa.Models.Reservation
{
    public class CompletedReservationsResponse
    {
        public RCResponse status { get; set; }
        public List<ReservationOverview> productsOverview { get; set; }

        public CompletedReservationsResponse()
        {
            status = new RCResponse();
            productsOverview = new List<ReservationOverview>();
        }
    }
}
