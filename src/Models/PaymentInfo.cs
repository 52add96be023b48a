/*
 * Pairs a paymentTypeID with its name; the ID starts at -1 and the name empty.
 */
namespace CalraRa.Models
{
    public class PaymentInfo
    {
        public int paymentTypeID { get; set; }
        public string paymentType { get; set; }

        public PaymentInfo()
        {
            paymentTypeID = -1;
            paymentType = string.Empty;
        }
    }
}
