/*
 * Combines a nested ContactDetails with password, vrn, referralCode and a terms-agreement flag.
 */
namespace CalraRa.Models
{
    public class RegisterRequest
    {
        public ContactDetails contactDetails { get; set; }
        public string password { get; set; }
        public string vrn { get; set; }
        public string referralCode { get; set; }
        public bool agreeToTermsAndConditions { get; set; }

        public RegisterRequest()
        {
            // A fresh ContactDetails is built here, so contactDetails is non-null, and
            // agreeToTermsAndConditions starts false.
            contactDetails = new ContactDetails();
            password = "";
            vrn = "";
            referralCode = "";
            agreeToTermsAndConditions = false;
        }
    }
}
