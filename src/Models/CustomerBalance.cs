/*
 * Holds an account's balance, debit and credit as decimals starting at zero; nothing here ties the
 * three together.
 */
namespace CalraRa.Models
{
    public class CustomerBalance
    {
        public decimal balance { get; set; }
        public decimal debit { get; set; }
        public decimal credit { get; set; }

        public CustomerBalance()
        {
            balance = 0;
            credit = 0;
            debit = 0;
        }
    }
}
