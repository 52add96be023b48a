namespace CalraRa.Models.Parking
{
    /// <summary>
    /// Same as the stored-card request but paid from account credit, so it carries no card ID.
    /// </summary>
    public class OnceOffParkFriendQueueStoredCreditRequest
    {
        public string userReference { get; set; }
        public int friendID { get; set; }

        /// <summary>
        /// D: False
        /// Whether or not to request the virtual receipt to be sent to
        /// </summary>
        public bool requestSMS { get; set; }

        public int zoneID { get; set; }

        /// <summary>
        /// The Amount of time (in hours) you wish to park
        /// </summary>
        public int duration { get; set; }

        /// <summary>
        /// D: 01/01/1900
        /// The date and time you wish to start parking you may book in advance.
        /// </summary>
        public DateTime startDateTime { get; set; }

        public OnceOffParkFriendQueueStoredCreditRequest()
        {
            userReference = "";
            friendID = 0;
            requestSMS = false;
            zoneID = 0;
            duration = 0;
            // 1900-01-01 means no future start was chosen.
            startDateTime = DateTime.Parse("1900-01-01");
        }
    }
}
