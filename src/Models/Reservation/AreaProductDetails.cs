/*
 * Carries the same area, product, quantity, date range, promo code and references fields as
 * ProductSelection.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace CalraRa.Models.Reservation
{
    public class AreaProductDetails
    {
        public int areaID { get; set; }
        public int quantity { get; set; }
        public int productID { get; set; }
        public DateTime from { get; set; }
        public DateTime to { get; set; }
        public string promoCode { get; set; }
        public List<string> references { get; set; }

        /// <summary>
        /// Assigns nothing, so promoCode and references stay null and both dates stay
        /// DateTime.MinValue until set.
        /// </summary>
        public AreaProductDetails()
        {

        }
    }
}
