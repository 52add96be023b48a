/*
 * Holds a status, a token, a reissue key and the token's creation and expiry times.
 */
namespace CalraRa.Models.AccessTokens
{
    public class ManagementUserTokenResponse
    {
        public RCResponse status { get; set; }
        public string token { get; set; }
        public string ReIssueKey { get; set; }
        public DateTime dateCreated { get; set; }
        public DateTime expiryDate { get; set; }

        public ManagementUserTokenResponse()
        {
            // Status is built from -1 and an empty string here, unlike the parameterless
            // RCResponse used by the other responses.
            status = new RCResponse(-1, "");
            token = "";
            ReIssueKey = "";
            // Both dates default to the same parsed 1900 value, so an unset token has equal
            // creation and expiry times.
            dateCreated = DateTime.Parse("1900-01-01");
            expiryDate = DateTime.Parse("1900-01-01");
        }
    }
}
