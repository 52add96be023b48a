/*
 * Sends a user reference, a sensor reference, and a latitude and longitude as doubles.
 */
namespace CalraRa.Models.SpacefinderModels
{
    public class BusBayViewRequest
    {
        public string userReference { get; set; }
        public string sensorReference { get; set; }
        public double latitude { get; set; }
        public double longitude { get; set; }

        public BusBayViewRequest()
        {
            userReference = "";
            sensorReference = "";
            latitude = 0.0;
            longitude = 0.0;
        }

        /// <summary>
        /// Arguments run user reference, sensor reference, latitude, longitude; swapping the two
        /// doubles still compiles, so the order must be kept by callers.
        /// </summary>
        public BusBayViewRequest(string _userReference,string _sensorReference,double _latitude,double _longitude)
        {
            userReference = _userReference;
            sensorReference = _sensorReference;
            latitude = _latitude;
            longitude = _longitude;
        }
    }
}
