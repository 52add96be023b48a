/*
 * Status plus a list of extended zone details, empty rather than null until it is filled.
 */
using System.Collections.Generic;
using CalraRa.Models;

namespace CalraRa.ResponseModels
{
    public class ParkingZonesResponse
    {
        public RCResponse status { get; set; }
        public List<ZoneExtendedDetails> zones { get; set; }

        public ParkingZonesResponse()
        {
            status = new RCResponse();
            zones = new List<ZoneExtendedDetails>();
        }
    }
}
