/*
 * Changes a user's vehicle registration; both strings start empty.
 */
namespace CalraRa.RequestModels
{
    public class UpdateRegistrationRequest
    {
        public string userReference { get; set; }
        public string vrn { get; set; }

        public UpdateRegistrationRequest()
        {
            userReference = "";
            vrn = "";
        }
    }
}
