/*
 * Wraps a status with a list of hub transactions; both start as new objects, so an unfilled
 * response has an empty list, not null.
 */
using CalraRa.Shared.HubModels;

namespace CalraRa.HubModels.Response
{
    public class HubTransactionResponse
    {
        public RCResponse status { get; set; }
        public List<HubTransaction> transactions { get; set; }

        public HubTransactionResponse()
        {
            status = new RCResponse();
            transactions = new List<HubTransaction>();
        }
    }
}
