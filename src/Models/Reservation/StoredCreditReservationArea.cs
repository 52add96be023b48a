/*
 * Ties a Provider, an Area and a CurrencyType together; the constructor builds all three so none
 * starts null.
 */
namespace CalraRa.Models.Reservation
{
    public class StoredCreditReservationArea
    {
        public Provider provider { get; set; }
        public Area area { get; set; }
        public CurrencyType currency { get; set; }

        public StoredCreditReservationArea()
        {
            provider = new Provider();
            area = new Area();
            currency = new CurrencyType();
        }
    }
}
