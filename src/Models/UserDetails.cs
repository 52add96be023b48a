/*
 * Gathers a user's balance, marketing consent, PaymentInfo, decal, vrn, reference, ContactDetails
 * and account type flags.
 */
namespace CalraRa.Models
{
    public class UserDetails
    {
        /// <summary>
        /// balance is a double while Transaction.balance is decimal, so moving values between them
        /// needs a cast.
        /// </summary>
        public double balance { get; set; }
        public bool acceptsMarketing { get; set; }
        public PaymentInfo paymentInfo { get; set; }
        public string decal { get; set; }
        public string vrn { get; set; }
        public string userReference { get; set; }
        public ContactDetails contactDetails { get; set; }
        public AccountType userAccountTypes { get; set; }

        public UserDetails()
        {
            balance = 0;
            acceptsMarketing = false;
            // All nested objects are created, so paymentTypeID and countryID both start at -1.
            paymentInfo = new PaymentInfo();
            decal = "";
            vrn = "";
            userReference = "";
            contactDetails = new ContactDetails();
            userAccountTypes = new AccountType();
        }
    }
}
