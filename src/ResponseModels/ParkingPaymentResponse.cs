/*
 * Payment result that pairs a status with ParkedDetails; both are non-null after construction.
 */
using CalraRa.Models;

namespace CalraRa.ResponseModels
{
    public class ParkingPaymentResponse
    {
        public RCResponse status { get; set; }
        public ParkedDetails parked { get; set; }
        public ParkingPaymentResponse()
        {
            status = new RCResponse();
            parked = new ParkedDetails();
        }


    }
}
