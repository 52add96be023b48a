/*
 * Asks for a user's transactions between two dates.
 */
using System;

namespace CalraRa.RequestModels
{
    public class TransactionHistoryRequest
    {
        public string userReference { get; set; }
        public DateTime from { get; set; }
        public DateTime to { get; set; }
        public TransactionHistoryRequest()
        {
            userReference = "";
            // The defaults span the widest DateTime range, MinValue to MaxValue, so an unchanged
            // request sets no date bound.
            from = DateTime.MinValue;
            to = DateTime.MaxValue;
        }

        public TransactionHistoryRequest(string _userReference, DateTime _from, DateTime _to)
        {
            userReference = _userReference;
            from = _from;
            to = _to;
        }
    }
}
