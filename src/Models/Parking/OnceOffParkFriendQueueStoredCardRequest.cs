namespace CalraRa.Models.Parking
{
    /// <summary>
    /// Same parking request paid by a card already on the account, naming the vehicle by friendID
    /// instead of by registration.
    /// </summary>
    public class OnceOffParkFriendQueueStoredCardRequest
    {
        public string userReference { get; set; }
        /// <summary>
        /// 0 is the unset default for storedCardID, friendID and zoneID, so a request sent
        /// unchanged names no card, vehicle or zone.
        /// </summary>
        public int storedCardID { get; set; }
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

        public OnceOffParkFriendQueueStoredCardRequest()
        {
            userReference = "";
            storedCardID = 0;
            friendID = 0;
            requestSMS = false;
            zoneID = 0;
            duration = 0;
            // 1900-01-01 means no future start was chosen.
            startDateTime = DateTime.Parse("1900-01-01");
        }
    }
}
