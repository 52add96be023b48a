/*
 * Joins a validation status, AreaProductDetails, an availability flag and a double price.
 */
namespace CalraRa.Models.Reservation
{
    public class Product
    {
        public RCResponse validationStatus { get; set; }
        public AreaProductDetails productDetails { get; set; }
        public bool available { get; set; }
        public double price { get; set; }


        /// <summary>
        /// Sets nothing; validationStatus and productDetails start null.
        /// </summary>
        public Product()
        {

        }
    }
}
