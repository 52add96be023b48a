/*
 * Sets a user's marketing consent; a fresh request has an empty reference and consent set to
 * false.
 */
namespace CalraRa.RequestModels
{
    public class UpdateMarketingPreferencesRequest
    {
        public string userReference { get; set; }
        public bool acceptsMarketing { get; set; }
        public UpdateMarketingPreferencesRequest()
        {
            userReference = "";
            acceptsMarketing = false;
        }
    }
}
