/*
 * Holds the wallet payment settings, with the total price kept as a string rather than a number.
 */
namespace CalraRa.Models.GooglePayApplePay
{
    /// <summary>
    /// DTO for GooglePay or ApplePay settings from the API.
    /// </summary>
    public class ApplePayGooglePaySetting
    {
        public string totalPrice { get; set; }
        public string currencyCode { get; set; }
        public string terminalID { get; set; }
        public string merchantIdentifier { get; set; }
        public string productTitle { get; set; }

        public ApplePayGooglePaySetting()
        {
            totalPrice = "";
            currencyCode = "";
            terminalID = "";
            // productTitle is not set here, so it stays null until assigned, unlike the four
            // fields above, which start empty.
            merchantIdentifier = "";
        }
    }
}
