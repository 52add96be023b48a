/*
 * Requests payment with a stored card identified by storedCardID, alongside a user reference, vrn
 * and ReservationDetails.
 */
using CommunityToolkit.Mvvm.DependencyInjection;

namespace CalraRa.Models.Reservation
{
    public class ReservationPaymentStoredCardRequest
    {

        public string userReference { get; set; }
        public string vrn { get; set; }
        public int storedCardID { get; set; }

        public ReservationDetails reservationDetails { get; set; }

        public ReservationPaymentStoredCardRequest()
        {
            userReference = "";
            vrn = "";
            storedCardID = 0;
            reservationDetails = new ReservationDetails();
        }

        /// <summary>
        /// Sets fields in argument order and keeps the given ReservationDetails object itself;
        /// passing null leaves reservationDetails null, unlike the parameterless constructor, which
        /// builds one.
        /// </summary>
        public ReservationPaymentStoredCardRequest(string _userReference, string _vrn, int _storedCardID, ReservationDetails _det)
        {
            userReference = _userReference;
            vrn = _vrn;
            storedCardID = _storedCardID;
            reservationDetails = _det;
        } 
    }
}
