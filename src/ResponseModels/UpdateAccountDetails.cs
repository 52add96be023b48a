/*
 * User reference plus contact details for an account update.
 */
using CalraRa.Models;

namespace CalraRa.ResponseModels
{
    public class UpdateAccountDetails
    {
        public string userReference { get; set; }
        public ContactDetails contactDetails { get; set; }
        public UpdateAccountDetails()
        {
            userReference = "";
            contactDetails = new ContactDetails();
        }

        /// <summary>
        /// Only the contact details are set here. userReference stays null, unlike the empty string
        /// from the parameterless constructor.
        /// </summary>
        public UpdateAccountDetails(ContactDetails _d)
        {
            contactDetails = _d;
        }
    }
}
