/*
 * Wraps a status with a list of ProductDetails, both made non-null by the constructor.
 */
using System.Collections.Generic;

namespace CalraRa.Models.Reservation
{
    public class ProductsResponse
    {
        public RCResponse status { get; set; }
        public List<ProductDetails> products { get; set; }

        public ProductsResponse()
        {
            status = new RCResponse();
            products = new List<ProductDetails>();
        }
    }
}
