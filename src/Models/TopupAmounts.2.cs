using System.Collections.Generic;

namespace CalraRa.Models
{
    /// <summary>
    /// Same shape as TopUpAmounts, differing only in the casing of the type name.
    /// </summary>
    public class TopupAmounts
    {
        public decimal minimum { get; set; }
        public decimal maximum { get; set; }
        public List<decimal> topUpAmounts { get; set; }

        public TopupAmounts()
        {
            minimum = 0M;
            maximum = 0M;
            topUpAmounts = new List<decimal>();
        }
    }
}
