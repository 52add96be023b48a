/*
 * Describes one requested booking: area, product, quantity, a from–to date range, an optional
 * promo code and a list of reference strings.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace CalraRa.Models.Reservation
{
    public class ProductSelection
    {
        public int areaID { get; set; }
        public int quantity { get; set; }
        public int productID { get; set; }
        public DateTime from { get; set; }
        public DateTime to { get; set; }
        public string promoCode { get; set; }
        public List<string> references { get; set; }

        public ProductSelection()
        {
            quantity = 1; //default as materials already default to 1 on home screen load
            areaID = 0;
            productID = 0;
            // Both dates parse from text to 1 January 1900, and references starts as an empty list
            // rather than null.
            from = DateTime.Parse("1900-01-01");
            to = DateTime.Parse("1900-01-01");
            promoCode = "";
            references = new List<string>();
        }

        /// <summary>
        /// Arguments run areaID, productID, quantity, unlike the property order: new
        /// ProductSelection(5, 12, 2, …) sets areaID 5, productID 12, quantity 2; the references
        /// list is stored, not copied.
        /// </summary>
        public ProductSelection(int _areaID, int _productID, int _qty, DateTime _from, DateTime _to, string _promocode, List<string> _references)
        {
            areaID = _areaID;
            productID = _productID;
            quantity = _qty;
            from = _from;
            to = _to;
            promoCode = _promocode;
            references = _references;
        }
    }
}
