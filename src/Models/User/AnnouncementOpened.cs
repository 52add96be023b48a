/*
 * Names a user and an announcement recordID, starting as an empty string and 0.
 */
namespace CalraRa.Models.User
{
    public class AnnouncementOpened
    {
        public string userReference { get; set; }
        public int recordID { get; set; }

        public AnnouncementOpened()
        {
            userReference = "";
            recordID = 0;
        }
    }
}
