/*
 * Pairs a status with the customer's balance; both are created in the constructor, so neither is
 * null.
 */
using CalraRa.Models;

namespace CalraRa.ResponseModels
{
    public class CustomerBalanceResponse
    {
        public RCResponse status { get; set; }
        public CustomerBalance balance { get; set; }

        public CustomerBalanceResponse()
        {
            status = new RCResponse();
            balance = new CustomerBalance();
        }
    }
}
