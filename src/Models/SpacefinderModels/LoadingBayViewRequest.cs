/*
 * Has the same four fields and constructors as BusBayViewRequest: user and sensor references plus
 * a latitude and longitude.
 */
namespace CalraRa.Models.SpacefinderModels
{
    public class LoadingBayViewRequest
    {
        public string userReference { get; set; }
        public string sensorReference { get; set; }
        public double latitude { get; set; }
        public double longitude { get; set; }

        public LoadingBayViewRequest()
        {
            userReference = "";
            sensorReference = "";
            latitude = 0.0;
            longitude = 0.0;
        }

        /// <summary>
        /// Defaults are empty strings and 0.0 coordinates; this constructor takes the values in
        /// field order, latitude before longitude.
        /// </summary>
        public LoadingBayViewRequest(string _userReference, string _sensorReference, double _latitude, double _longitude)
        {
            userReference = _userReference;
            sensorReference = _sensorReference;
            latitude = _latitude;
            longitude = _longitude;
        }
    }
}
