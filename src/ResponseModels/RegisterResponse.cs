/*
 * Registration result with a status and user details, both created in the constructor.
 */
using CalraRa.Models;

namespace CalraRa.ResponseModels
{
    public class RegisterResponse
    {
        public RCResponse status { get; set; }
        public UserDetails details { get; set; }

        public RegisterResponse()
        {
            status = new RCResponse();
            details = new UserDetails();
        }
    }
}
