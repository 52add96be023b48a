/*
 * The constructor sets nothing: userReference starts null and paymentTypeID 0.
 */
namespace CalraRa.Models
{
    public class UpdatePaymentType
    {
        public string userReference { get; set; }
        public int paymentTypeID { get; set; }

        public UpdatePaymentType()
        {
        }
    }
}
