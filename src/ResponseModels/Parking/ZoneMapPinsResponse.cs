/*
 * Map pin with a status, a marker ID (0 by default), a zone and a location. The alias makes
 * Location the app's own model type, not another Location.
 */
using CalraRa.Models;
using Location = CalraRa.Models.Location;

namespace CalraRa.ResponseModels.Parking
{
    public class ZoneMapPinsResponse
    {

        public RCResponse status { get; set; }
        public int markerID { get; set; }
        public Zone zone { get; set; }
        public Location location { get; set; }
        public ZoneMapPinsResponse()
        {
            status = new RCResponse();
            markerID = 0;
            zone = new Zone();
            location = new Location();
        }

    }



}
