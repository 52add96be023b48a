/*
 * Wraps an automatic top-up amount and threshold with a status; both are created at construction,
 * so neither is null.
 */
namespace CalraRa.Models
{
    public class AutoTopupAmountThresholdResponse
    {
        public RCResponse status { get; set; }
        public AutoTopupAmountThreshold info { get; set; }

        public AutoTopupAmountThresholdResponse()
        {
            status = new RCResponse();
            info = new AutoTopupAmountThreshold();
        }
    }
}
