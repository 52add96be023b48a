/*
 * Carries the request bodies for resetting a forgotten password by email and for changing a
 * password given the old one, with every string starting empty rather than null.
 */
namespace CalraRa.Models
{
    public class ResetPasswordRequest
    {
        public string email { get; set; }
        public string returnURI { get; set; }

        public ResetPasswordRequest()
        {
            this.email = "";
            this.returnURI = "";
        }
    }

    public class UpdatePasswordRequest
    {
        public string oldPassword { get; set; }
        public string newPassword { get; set; }
        public string userReference { get; set; }
        public UpdatePasswordRequest()
        {
            this.oldPassword = "";
            this.newPassword = "";
            this.userReference = "";
        }
    }
}
