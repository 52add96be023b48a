/*
 * Lists payment types by id and name; PaymentTypes has no constructor, so status and types stay
 * null until assigned.
 */
using System.Collections.Generic;

namespace CalraRa.Models
{
    public class PaymentType
    {
        public int paymentTypeID { get; set; }
        public string paymentType { get; set; }

        public PaymentType()
        {
            this.paymentType = "";
            this.paymentTypeID = 0;
        }
    }
    public class PaymentTypes
    {
        public RCResponse status { get; set; }
        public List<PaymentType> types { get; set; }
    }
}
