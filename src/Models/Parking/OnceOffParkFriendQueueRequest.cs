namespace CalraRa.Models.Parking
{
    /// <summary>
    /// Once-off parking request for another vehicle, identified by its registration rather than a
    /// stored vehicle.
    /// </summary>
    public class OnceOffParkFriendQueueRequest
    {
        public string vrn { get; set; }

        /// <summary>
        /// D: False
        /// Whether or not to request the virtual receipt to be sent to
        /// </summary>
        public bool requestSMS { get; set; }
        /// <summary>
        /// Only used when requestSMS is true.
        /// </summary>
        public string mobileNumber { get; set; }

        /// <summary>
        /// D: False
        /// Whether or not to request the receipt to be sent to email of your choice. Email is optional. If blank space in email then it will not be sent
        /// </summary>
        public bool requestsEmailReceipt { get; set; }
        /// <summary>
        /// Only used when requestsEmailReceipt is true.
        /// </summary>
        public string emailAddress { get; set; }
        public bool agreedToTerms { get; set; }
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

        public OnceOffParkFriendQueueRequest()
        {
            vrn = "";
            mobileNumber = "";
            emailAddress = "";
            zoneID = 0;
            duration = 0;
            requestSMS = false;
            requestsEmailReceipt = false;
            agreedToTerms = false;
            // Left at 1900-01-01 when no future start is chosen, which callers must treat as "not
            // set" rather than a real date.
            startDateTime = DateTime.Parse("1900-01-01");
        }
    }
}
