/*
 * Returns a status, a paymentHandlingRedirectURI string and a decimal orderTotalCost, starting at
 * a default status, an empty string and 0.00.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using static System.Net.Mime.MediaTypeNames;

namespace CalraRa.Models.Reservation
{
    public class ReservationPaymentNewCardResponse
    {
        public RCResponse status { get; set; }
        public string paymentHandlingRedirectURI { get; set; }
        public decimal orderTotalCost { get; set; }

        public ReservationPaymentNewCardResponse()
        {
            status = new RCResponse();
            paymentHandlingRedirectURI = "";
            orderTotalCost = 0.00M;
        }
    }
}
