/*
 * Wraps a status with a list of AreaCoordinates.
 */
using System.Collections.Generic;

namespace CalraRa.Models.Reservation
{
    public class AreaCoordinatesResponse
    {
        public RCResponse status { get; set; }
        public List<AreaCoordinates> areaCoordinates { get; set; }

        public AreaCoordinatesResponse()
        {
            status = new RCResponse();
            areaCoordinates = new List<AreaCoordinates>();
        }
        /// <summary>
        /// Keeps the caller's list instance, not a copy; the parameterless constructor instead
        /// makes an empty list and a default RCResponse.
        /// </summary>
        public AreaCoordinatesResponse(RCResponse _status, List<AreaCoordinates> _list)
        {
            status = _status;
            areaCoordinates = _list;
        }
    }
}
