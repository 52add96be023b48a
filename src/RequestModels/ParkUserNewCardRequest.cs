/*
 * Request to pay for parking with a new card; it carries return addresses and payment details,
 * both created non-null.
 */
using CalraRa.Models;

namespace CalraRa.RequestModels
{
    public class ParkUserNewCardRequest
    {
        public ReturnURI returnURIs { get; set; }
        public ParkingPaymentDetails details { get; set; }


        public ParkUserNewCardRequest()
        {
            returnURIs = new ReturnURI();
            details = new ParkingPaymentDetails();
        }
    }
}
