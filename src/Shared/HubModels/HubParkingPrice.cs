/*
 * A quoted parking price as a decimal, together with the reference string that accompanies that
 * price.
 */
namespace CalraRa.Shared.HubModels
{
    public class HubParkingPrice
    {
        public HubParkingPrice()
        {
            price = 0.0M;
            eventPriceReference = "";
        }
        public decimal price { get; set; }
            public string eventPriceReference { get; set; }
    }
}
