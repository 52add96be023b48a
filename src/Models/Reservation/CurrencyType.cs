/*
 * Pairs a numeric typeID with a type name, starting at 0 and empty.
 */
namespace CalraRa.Models.Reservation
{
    public class CurrencyType
    {
        public int typeID { get; set; }
        public string type { get; set; }

        public CurrencyType()
        {
            typeID = 0;
            type = "";
        }
    }
}
