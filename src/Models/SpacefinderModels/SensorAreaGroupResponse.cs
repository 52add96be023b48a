/*
 * Wraps a status with a list of SensorArea.
 */
using System.Collections.Generic;
using System.Net.Http.Json;

namespace CalraRa.Models.SpacefinderModels
{
    public class SensorAreaGroupResponse
    {
        public RCResponse status { get; set; }
        public List<SensorArea> areaList { get; set; }

        //Constructors
        public SensorAreaGroupResponse()
        {
            status = new RCResponse();
            areaList = new List<SensorArea>();
        }

        /// <summary>
        /// Stores the caller's list itself; the parameterless constructor gives a default
        /// RCResponse and an empty list instead.
        /// </summary>
        public SensorAreaGroupResponse(RCResponse _status,  List<SensorArea> _areaList)
        {
            status = _status;
            areaList = _areaList;
        }
    }
}
