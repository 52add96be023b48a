/*
 * Login result holding a status, the user details and the token response. The constructor creates
 * all three, so none is null before data is filled in.
 */
using CalraRa.Models;
using CalraRa.Models.AccessTokens;

namespace CalraRa.ResponseModels
{
    public class LoginResponse
    {       
        public RCResponse status { get; set; }
        public UserDetails details { get; set; }
        public ManagementUserTokenResponse tokenResponse { get; set; }
        public LoginResponse()
        {
            status = new RCResponse();
            details = new UserDetails();
            tokenResponse = new ManagementUserTokenResponse();
        }
    }
}
