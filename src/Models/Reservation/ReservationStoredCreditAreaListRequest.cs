/*
 * Carries only a userReference, starting as an empty string rather than null.
 */
using CommunityToolkit.Mvvm.DependencyInjection;

namespace CalraRa.Models.Reservation
{
    public class ReservationStoredCreditAreaListRequest
    {
        public string userReference { get; set; }

        public ReservationStoredCreditAreaListRequest()
        {
            userReference = "";
        }
    }
}
