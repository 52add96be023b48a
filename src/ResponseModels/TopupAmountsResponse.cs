/*
 * Status plus a TopUpAmounts object, both created in the constructor so neither is null.
 */
using CalraRa.Models;

namespace CalraRa.ResponseModels
{
    public class TopupAmountsResponse
    {
        public RCResponse status { get; set; }
        public TopUpAmounts topUpAmounts { get; set; }
        public TopupAmountsResponse()
        {
            status = new RCResponse();
            topUpAmounts = new TopUpAmounts();
        }
    }
}
