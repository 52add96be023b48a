/*
 * Holds an authID and credentials pair, both starting as empty strings rather than null.
 */
namespace CalraRa.Models.AccessTokens
{
    public class ManagementTokenRequest
    {
        public string authID { get; set;}
        public string credentials { get; set; }

        public ManagementTokenRequest()
        {
            authID = "";
            credentials = "";
        }
    }
}
