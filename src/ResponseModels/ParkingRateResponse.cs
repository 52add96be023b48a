/*
 * Status plus a parking rate, both created in the constructor.
 */
using CalraRa.Models;

namespace CalraRa.ResponseModels
{
    public class ParkingRateResponse
    {
        public RCResponse status { get; set; }
        public ParkingRate rate { get; set; }
        public ParkingRateResponse()
        {
            status = new RCResponse();
            rate = new ParkingRate();
        }
    }
}
