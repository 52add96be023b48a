/*
 * Carries a managementToken, a token and a reissueKey together, each starting as an empty string.
 */
namespace CalraRa.Models
{
    public class ReIssueTokenRequest
    {
        public string managementToken { get; set; }
        public string token { get; set; }
        public string reissueKey { get; set; }

        public ReIssueTokenRequest()
        {
            managementToken = "";
            token = "";
            reissueKey = "";
        }
    }
}
