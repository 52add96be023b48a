/*
 * Top-up request for a new card, holding the user reference, payment details and return addresses;
 * the constructor leaves no member null.
 */
using CalraRa.Models;

namespace CalraRa.RequestModels
{
    public class TopupNewCardRequest
    {
        public string userReference { get; set; }
        public PaymentRequestDetails paymentRequestDetails { get; set; }

        public ReturnURI returnURIs { get; set; }

        public TopupNewCardRequest()
        {
            userReference = "";
            paymentRequestDetails = new PaymentRequestDetails();
            returnURIs = new ReturnURI();
        }
    }
}
