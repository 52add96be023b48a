/*
 * Wraps a status with a list of Sensor objects; the constructor makes both non-null, the list
 * empty.
 */
using System.Collections.Generic;
using System.Net.Http.Json;

namespace CalraRa.Models.SpacefinderModels
{
    public class SensorLocationDataResponse
    {
        public RCResponse status { get; set; }
        public List<Sensor> sensorList { get; set; }

        //Constructors
        public SensorLocationDataResponse()
        {
            status = new RCResponse();
            sensorList = new List<Sensor>();
        }
    }
}
