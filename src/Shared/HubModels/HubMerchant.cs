/*
 * Identifies a merchant by numeric ID and name. The defaults are zero and empty.
 */
namespace CalraRa.Shared.HubModels
{
    public class HubMerchant
    {
        public HubMerchant()
        {
            merchantID = 0;
            merchantName = "";
        }
        public int merchantID { get; set; }
        public string merchantName { get; set; }
    }
}
