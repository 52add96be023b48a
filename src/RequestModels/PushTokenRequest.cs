/*
 * Carries a user reference and a push token, both starting as empty strings, not null.
 */
using System.Text.Json.Serialization;

namespace CalraRa.RequestModels
{
    public class PushTokenRequest
    {
        public string userReference { get; set; }
        public string token { get; set; }
        public PushTokenRequest()
        {
            userReference = "";
            token = "";
        }
        
    }
}
