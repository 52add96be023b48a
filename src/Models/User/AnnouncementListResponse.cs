/*
 * Wraps a status with a list of Announcement entries; the constructor makes the list empty rather
 * than null.
 */
using System.Collections.Generic;

namespace CalraRa.Models.User
{
    public class AnnouncementListResponse
    {
        public RCResponse status { get; set; }
        public List<Announcement> announcements { get; set; }

        public AnnouncementListResponse()
        {
            status = new RCResponse();
            announcements = new List<Announcement>();
        }
    }
}
