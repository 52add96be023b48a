/*
 * Wraps a status with one TopUpAmounts, both created by the constructor so neither starts null.
 */
namespace CalraRa.Models
{
    public class TopUpAmountSettings
    {
        public RCResponse status { get; set; }
        public TopUpAmounts topUpAmounts { get; set; }

        public TopUpAmountSettings()
        {
            status = new RCResponse();
            topUpAmounts = new TopUpAmounts();
        }
    }
}
