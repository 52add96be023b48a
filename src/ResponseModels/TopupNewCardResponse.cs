/*
 * Status plus the redirect address for card payment handling, which starts as an empty string.
 */
namespace CalraRa.ResponseModels
{
    public class TopupNewCardResponse
    {
        public RCResponse status { get; set; }
        public string paymentHandlingRedirectURI { get; set; }
        public TopupNewCardResponse()
        {
            status = new RCResponse();
            paymentHandlingRedirectURI = "";
        }
    }
}
