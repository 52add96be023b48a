/*
 * Holds decimal minimum and maximum values and a list of decimal amounts, starting at 0M, 0M and
 * an empty list.
 */
using System.Collections.Generic;

namespace CalraRa.Models
{
    public class TopUpAmounts
    {
        public decimal minimum { get; set; }
        public decimal maximum { get; set; }
        public List<decimal> topUpAmounts { get; set; }

        public TopUpAmounts()
        {
            minimum = 0M;
            maximum = 0M;
            topUpAmounts = new List<decimal>();
        }
    }
}
