/*
 * Bundles returnURIs, the once-off park request details and a user reference; both nested objects
 * start as new instances, so their fields can be set straight away.
 */
namespace CalraRa.Models.Parking
{
    public class OnceOffParkAccountFriendQueueWithNewCard
    {
        public ReturnURI returnURIs { get; set; }
        public OnceOffParkFriendQueueRequest details { get; set; }
        public string UserReference { get; set; }

        public OnceOffParkAccountFriendQueueWithNewCard()
        {
            returnURIs = new ReturnURI();
            details = new OnceOffParkFriendQueueRequest();
            UserReference = "";
        }
    }
}
