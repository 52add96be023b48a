/*
 * Holds latititude and longitude as doubles, both starting at 0; Sensor.GetDistance reads them.
 */
using Microsoft.Maui.Devices.Sensors;

namespace CalraRa.Models.SpacefinderModels
{
    public class SensorGPSPosition
    {
        public double latititude { get; set; }
        public double longitude { get; set; }
        public SensorGPSPosition()
        {
            latititude = 0;
            longitude = 0;
        }

    }
}
