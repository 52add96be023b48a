/*
 * Bundles what is needed to park on stored credit: completed parking info, user reference, price,
 * zone, merchant and minutes. Every member starts non-null.
 */
namespace CalraRa.Shared.HubModels.Request
{
    public class ParkHubStoredCreditRequest
    {
        public ParkHubStoredCreditRequest()
        {
            hubParkingInfo = new();
            userReference = "";
            hubPrice = 0.0M;
            hubZone = new();
            hubMerchant = new();
            durationMinutes = 0;
        }
        /// <summary>
        /// This type comes from CalraRa.HubModels.Request, not the Shared request namespace.
        /// </summary>
        public CalraRa.HubModels.Request.HubParkEventCompleteRequest hubParkingInfo { get; set; }
        public string userReference { get; set; }
       public decimal hubPrice { get; set; }
        public HubZone hubZone { get; set; }
        public HubMerchant hubMerchant { get; set; }
        public int durationMinutes { get; set; }
    }
}
