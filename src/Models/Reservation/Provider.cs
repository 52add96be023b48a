/*
 * Pairs a providerName with a providerID, starting empty and 0.
 */
namespace CalraRa.Models.Reservation
{
    public class Provider
    {
        public string providerName { get; set; }
        public int providerID { get; set; }

        public Provider()
        {
            providerName = "";
            providerID = 0;
        }
    }
}
