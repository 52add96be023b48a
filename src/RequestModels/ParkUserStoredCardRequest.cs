/*
 * Request to pay for parking with a stored card; the card ID starts at 0 and the details are
 * created non-null.
 */
using CalraRa.Models;

namespace CalraRa.RequestModels
{
    public class ParkUserStoredCardRequest
    {
        public int storedCardID { get; set; }
        public ParkingPaymentDetails details { get; set; }


        public ParkUserStoredCardRequest()
        {
            storedCardID = 0;
            details = new ParkingPaymentDetails();
        }
    }
}
