/*
 * A reply holding a status and a merchant list. Both are created up front, so neither starts null.
 */
using CalraRa.Shared.HubModels.Response;
namespace CalraRa.Shared.HubModels.Response
{
    public class HubMerchantListResponse
    {
        public HubMerchantListResponse()
        {
            status = new();
            merchants = new();
        }
        public RCResponse status { get; set; }
        public List<HubMerchant> merchants { get; set; }
    }
}
