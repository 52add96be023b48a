/*
 * Answers a selection check with a status, per-product results, a validSelection flag, a double
 * total and the ancillary services on offer.
 */
using System.Collections.Generic;

namespace CalraRa.Models.Reservation
{
    public class ProductSelectionResponse
    {
        public RCResponse status { get; set; }
        public List<Product> products { get; set; }
        public bool validSelection { get; set; }
        public double totalPrice { get; set; }
        public List<Reservation.AncillaryService> ancillaryServices { get; set; }

        public ProductSelectionResponse()
        {
            status = new RCResponse();
            products = new List<Product>();
            // validSelection starts false and both lists start empty.
            validSelection = false;
            totalPrice = 0.0;
            ancillaryServices = new List<Reservation.AncillaryService>();
        }
    }
}
