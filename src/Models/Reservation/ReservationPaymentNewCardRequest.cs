/*
 * Requests payment with a new card: user reference, vrn, ReservationDetails and a ReturnURI
 * object.
 */
namespace CalraRa.Models.Reservation
{
    public class ReservationPaymentNewCardRequest
    {
        public string userReference { get; set; }
        public string vrn { get; set; }
        public ReservationDetails reservationDetails { get; set; }
        public ReturnURI returnURIs { get; set; }

        public ReservationPaymentNewCardRequest()
        {
            userReference = "";
            vrn = "";
            // Both nested objects are created here, so neither starts null.
            reservationDetails = new ReservationDetails();
            returnURIs = new ReturnURI();

        }
    }
}
