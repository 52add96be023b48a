/*
 * Returns a status, the URI to redirect to for payment handling and the order total; the URI
 * starts empty and the total at zero.
 */
namespace CalraRa.Models.Parking
{
    public class PaymentRequestResult
    {
        public RCResponse status { get; set; }
        public string paymentHandlingRedirectURI { get; set; }
        public decimal orderTotalCost { get; set; }

        public PaymentRequestResult()
        {
            status = new RCResponse();
            paymentHandlingRedirectURI = "";
            orderTotalCost = 0M;
        }
    }
}
