/*
 * Bundles loginName, loginPass and a managementToken string; all three begin empty rather than
 * null.
 */
namespace CalraRa.Models
{
    public class LoginRequest
    {
        public string loginName { get; set; }
        public string loginPass { get; set; }
        public string managementToken { get; set; }

        public LoginRequest()
        {
            loginName = "";
            loginPass = "";
            managementToken = "";
        }
    }
}
