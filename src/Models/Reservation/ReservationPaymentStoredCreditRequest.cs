/*
 * Requests payment from stored credit with a user reference, vrn and ReservationDetails; unlike
 * the stored-card request it has no card ID.
 */
using CommunityToolkit.Mvvm.DependencyInjection;

namespace CalraRa.Models.Reservation
{
    public class ReservationPaymentStoredCreditRequest
    {
        public string userReference { get; set; }
        public string vrn { get; set; }
        public ReservationDetails reservationDetails { get; set; }

        public ReservationPaymentStoredCreditRequest()
        {
            userReference = "";
            vrn = "";
            reservationDetails = new ReservationDetails();
        }
    }
}
