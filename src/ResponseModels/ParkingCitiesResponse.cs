/*
 * Status plus a list of parking cities that starts empty, not null.
 */
using CalraRa.Models;

namespace CalraRa.ResponseModels
{
    public class ParkingCitiesResponse
    {
        public RCResponse status { get; set; }
        public List<City> cities { get; set; }
        public ParkingCitiesResponse()
        {
            status = new RCResponse();
            cities = new List<City>();
        }
    }
}
