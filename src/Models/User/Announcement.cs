/*
 * Holds one message with a recordID, title, text, urgent and opened flags, and a creation date.
 */
using System;

namespace CalraRa.Models.User
{
    public class Announcement
    {
        public int recordID { get; set; }
        public string title { get; set; }
        public string message { get; set; }

        public bool urgent { get; set; }
        public bool opened { get; set; }
        public DateTime dateCreated { get; set; }

        public Announcement()
        {
            recordID = 0;
            title = "";
            message = "";
            urgent = false;
            opened = false;
            // dateCreated parses to 1 January 1900 until a real value is set; both flags start
            // false.
            dateCreated = DateTime.Parse("1900-01-01");
        }
    }
}
