/*
 * Records that a user viewed a notice by linking the user reference to the notice reference; both
 * default to empty strings.
 */
namespace CalraRa.Models
{
    public class ImportantNoticeViewed
    {
        public string userReference { get; set; }
        public string noticeReference { get; set; }

        public ImportantNoticeViewed()
        {
            this.userReference = "";
            this.noticeReference = "";
        }

        public ImportantNoticeViewed(string _userReference, string _noticeReference)
        {
            this.userReference = _userReference;
            this.noticeReference = _noticeReference;
        }
    }
}
