/*
 * A reply holding a status and the list of currency types. Both are created empty, so neither
 * starts null.
 */
using CalraRa.Shared.HubModels;
using CalraRa.Shared.HubModels.Response;

namespace CalraRa.Shared.HubModels.Response
{
    public class HubCurrencyListResponse
    {
        public HubCurrencyListResponse()
        {
            status = new();
            currencyTypes = new();
        }
        public RCResponse status { get; set; }
        public List<HubCurrency> currencyTypes { get; set; }    
    }
}
