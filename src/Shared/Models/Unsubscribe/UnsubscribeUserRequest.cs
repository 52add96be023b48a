/*
 * Carries a user reference, an email address and whether terms were agreed; agreedTerms starts
 * false, so it has to be set explicitly.
 */
namespace CalraRa.Shared.Models.Unsubscribe
{
    public class UnsubscribeUserRequest
    {
        public string userReference { get; set; }
        public string email { get; set; }
        public bool agreedTerms { get; set; }

        public UnsubscribeUserRequest()
        {
            userReference = "";
            email = "";
            agreedTerms = false;
        }
    }
}
