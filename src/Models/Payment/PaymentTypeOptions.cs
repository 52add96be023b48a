/*
 * Holds a list of payment type names that starts empty rather than null.
 */
namespace CalraRa.Models.Payment
{
    public class PaymentTypeOptions
    {
        public List<string> paymentTypes { get; set; }
        public PaymentTypeOptions()
        {
            paymentTypes = new List<string>();
        }
    }
}
