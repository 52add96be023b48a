/*
 * Wraps a status and a sequence of StoredCreditReservationArea.
 */
using System.Collections.Generic;

namespace CalraRa.Models.Reservation
{
    public class StoredCreditReservationAreasResponse
    {
        public RCResponse status { get; set; }
        public IEnumerable<StoredCreditReservationArea> areas { get; set; }

        public StoredCreditReservationAreasResponse()
        {
            // Status starts as RCResponse(0, "") and areas as an empty List behind an IEnumerable.
            status = new RCResponse(0, "");
            areas = new List<StoredCreditReservationArea>();
        }
    }
}
