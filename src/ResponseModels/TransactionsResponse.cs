/*
 * Status plus a transaction list that starts empty, so a response that is never filled in holds no
 * transactions.
 */
using System.Collections.Generic;
using CalraRa.Models;

namespace CalraRa.ResponseModels
{
    public class TransactionsResponse
    {
        public RCResponse status { get; set; }
        public List<Transaction> transactions { get; set; }
        public TransactionsResponse()
        {
            status = new RCResponse();
            transactions = new List<Transaction>();
        }
    }
}
