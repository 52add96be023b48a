/*
 * Carries a status, a token string and the token's creation and expiry dates.
 */
using System;

namespace CalraRa.Models.AccessTokens
{
    public class ManagementTokenResponse
    {
        public RCResponse status { get; set; }
        public string token { get; set; }
        public DateTime dateCreated { get; set; }
        public DateTime expiryDate { get; set; }

        public ManagementTokenResponse()
        {
            status = new RCResponse(-1, "");
            token = "";
            // Both dates start at 1 January 1900, parsed from text, until real values are set.
            dateCreated = DateTime.Parse("1900-01-01");
            expiryDate = DateTime.Parse("1900-01-01");
        }
    }
}
