/*
 * Pairs a status with a list of important notices. The parameterless constructor builds its status
 * from rc 0, so success starts true, and starts with an empty notice list.
 */
using System.Text.Json.Serialization;
using System.Collections.Generic;
using CalraRa.Models;

namespace CalraRa
{
    public class ImportantNoticeResponse
    {
        public ImportantNoticeResponse()
        {
            status = new RCResponse(0, "");
            notices = new List<ImportantNotice>();
        }

        public ImportantNoticeResponse(RCResponse _status, List<ImportantNotice> _notices)
        {
            status = _status;
            notices = _notices;
        }

        public RCResponse status { get; set; }
        /// <summary>
        /// Typed as IEnumerable, so the List given to the constructor is exposed only as a
        /// sequence.
        /// </summary>
        public IEnumerable<ImportantNotice> notices { get; set; }
    }
}
