/*
 * Three flags for parking, tolling and reservation use; each starts false, so a new object enables
 * none of them.
 */
namespace CalraRa.Models
{
    public class AccountType
    {
        public bool parkingUser { get; set; }
        public bool tollingUser { get; set; }
        public bool reservationUser { get; set; }

        public AccountType()
        {
            parkingUser = false;
            tollingUser = false;
            reservationUser = false;
        }
    }
}
