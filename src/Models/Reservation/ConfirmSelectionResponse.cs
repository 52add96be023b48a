
/*
 * Returns a status, a long confirmedReservationID and a double totalPrice, which start at 0 and
 * 0.0.
 */
namespace CalraRa.Models.Reservation
{
    public class ConfirmSelectionResponse
    {
        public RCResponse status { get; set; }
        /// <summary>
        /// Uses long, matching ReservationDetails.confirmedReservationID.
        /// </summary>
        public long confirmedReservationID { get; set; }
        public double totalPrice { get; set; }

        public ConfirmSelectionResponse()
        {
            status = new RCResponse();
            confirmedReservationID = 0;
            totalPrice = 0.0;
        }
    }
}
