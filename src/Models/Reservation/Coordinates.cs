/*
 * Holds latitude and longitude as strings, not numbers, so any numeric use needs parsing first.
 */
namespace CalraRa.Models.Reservation
{
    public class Coordinates
    {
        public string latitude { get; set; }
        public string longitude { get; set; }

        public Coordinates()
        {
            latitude = "";
            longitude = "";
        }

        /// <summary>
        /// The first argument is latitude, the second longitude.
        /// </summary>
        public Coordinates(string _lat, string _long)
        {
            latitude = _lat;
            longitude = _long;
        }
    }
}
