/*
 * Bundles a ProductSelectionResponse, the product name, the AreaDetails and a currency symbol for
 * one chosen reservation.
 */
namespace CalraRa.Models.Reservation
{
    public class SelectedReservationSettings
    {
        public ProductSelectionResponse prod { get; set; }
        public string productName { get; set; }
        public AreaDetails details { get; set; }
        public string currencySymbol { get; set; }

        public SelectedReservationSettings()
        {
            prod = new ProductSelectionResponse();
            productName = "";
            // A new AreaDetails here brings currencyID 3 with it.
            details = new AreaDetails();
            currencySymbol = "";
        }
    }
}
