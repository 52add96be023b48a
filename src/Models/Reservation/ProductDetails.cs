/*
 * Describes a product by ID, name, date range and decimal price.
 */
using System;
using System.Linq;

namespace CalraRa.Models.Reservation
{
    public class ProductDetails
    {
        public int productID { get; set; }
        public string productName { get; set; }
        public DateTime from { get; set; }
        public DateTime to { get; set; }
        public decimal price { get; set; }

        /// <summary>
        /// from and to are not set here, so they start at DateTime.MinValue.
        /// </summary>
        public ProductDetails()
        {
            productID = 0;
            productName = "";
            price = 0;
        }
    }
}
