/*
 * Carries a user reference, the wallet payment token and a decimal top-up amount; the strings
 * start empty and the amount at zero.
 */
namespace CalraRa.Models.GooglePayApplePay
{
    public class TopupAccountGoogleApplePaymentRequest
    {
        public string userReference { get; set; }
        public string paymentToken { get; set; }
        public decimal amount { get; set; }

        public TopupAccountGoogleApplePaymentRequest()
        {
            userReference = "";
            paymentToken = "";
            amount = 0M;
        }
    }
}
