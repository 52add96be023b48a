/*
 * Pairs an automatic top-up amount with its threshold, both decimals starting at zero.
 */
namespace CalraRa.Models
{
    public class AutoTopupAmountThreshold
    {
        public decimal autoTopupAmount { get; set; }
        public decimal autoTopupThreshold { get; set; }

        public AutoTopupAmountThreshold()
        {
            autoTopupAmount = 0;
            autoTopupThreshold = 0;
        }
    }
}
