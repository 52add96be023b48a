/*
 * Describes one payment choice for display: title, subtitle, image and payment type id, defaulting
 * to an empty GooglePay option with id 0.
 */
namespace CalraRa.Models
{
    public class CustomPaymentOption
    {
		public string title { get; set; }
		public string subtitle { get; set; }
		public string image { get; set; }
		public int paymentTypeID { get; set; }
		public CustomPaymentOptionType type { get; set; }

        public CustomPaymentOption ()
		{
			title = "";
			subtitle = "";
			image = "";
			paymentTypeID = 0;
			type = CustomPaymentOptionType.GooglePay;
		}
    }
}
