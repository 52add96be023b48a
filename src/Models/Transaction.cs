/*
 * Records one account transaction: ID, zone, credit, debit and balance as decimals, a type code,
 * ukey, text, area and reference.
 */
namespace CalraRa.Models
{
    public class Transaction
    {
        /// <summary>
        /// The date and time is held as a string, not a DateTime, so sorting or comparing by time
        /// needs parsing first.
        /// </summary>
        public string transactionDateTime { get; set; }
        public int transactionID { get; set; }
        public int zoneID { get; set; }
        public decimal credit { get; set; }
        public decimal debit { get; set; }
        public decimal balance { get; set; }
        public int transactionType { get; set; }
        public string ukey { get; set; }
        public string transactionText { get; set; }
        public string area { get; set; }
        public string reference { get; set; }

        public Transaction()
        {
            transactionID = 0;
            zoneID = 0;
            transactionDateTime = "";
            credit = 0M;
            debit = 0M;
            balance = 0M;
            transactionType = 0;
            ukey = "";
            transactionText = "";
            area = "";
            reference = "";
        }
    }
}
