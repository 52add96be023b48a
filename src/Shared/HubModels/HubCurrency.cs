/*
 * A currency as an ID and a name. currencyName stays null unless it is assigned.
 */
namespace CalraRa.Shared.HubModels
{
    public class HubCurrency
    {
        public HubCurrency()
        {
           
        }
        public int currencyID { get; set; }
        public string currencyName { get; set; }
    }
}
