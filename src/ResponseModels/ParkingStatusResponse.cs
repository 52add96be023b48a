/*
 * Status plus a list of ParkedDetails that starts empty, so a response that is never filled in
 * lists nothing.
 */
using System.Collections.Generic;
using CalraRa.Models;

namespace CalraRa.ResponseModels
{
    public class ParkingStatusResponse
    {
        public RCResponse status { get; set; }
        public List<ParkedDetails> parked { get; set; }
        public ParkingStatusResponse()
        {
            status = new RCResponse();
            parked = new List<ParkedDetails>();
        }
    }
}
