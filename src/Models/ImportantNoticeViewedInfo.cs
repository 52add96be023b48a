/*
 * Pairs a notice reference with the time it was viewed; a new instance holds DateTime.MinValue,
 * which a reader can test for to spot a time never set.
 */
using System;

namespace CalraRa.Models
{
    public class ImportantNoticeViewedInfo
    {
        public string noticeReference { get; set; }
        public DateTime dtViewed { get; set; }

        public ImportantNoticeViewedInfo()
        {
			this.noticeReference = string.Empty;
			this.dtViewed = DateTime.MinValue;
        }

        public ImportantNoticeViewedInfo(string _noticeReference, DateTime _dtViewed)
        {
            this.noticeReference = _noticeReference;
            this.dtViewed = _dtViewed;
        }
    }
}
