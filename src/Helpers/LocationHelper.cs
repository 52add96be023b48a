using System;
using System.Globalization;
using Maui.GoogleMaps;

namespace CalraRa.Helpers
{
    /// <summary>
    /// Parses coordinate strings into a map position.
    /// </summary>
    public static class LocationHelper
    {
        /// <summary>
        /// lat and lng must not be null, because they are trimmed before parsing.
        /// </summary>
        public static Position ValidateLatLng(string lat, string lng)
        {
            //helper - attempts to validate strings as latlng for map format
            double _lat;
            double _lng;
            //validate the strings

            bool latTryParse = double.TryParse(lat.Trim(),NumberStyles.Any, CultureInfo.InvariantCulture, out _lat);
            // Either value failing to parse gives Position(0, 0).
            if (!latTryParse)
            {
                //unable to convert string to double
                //bad latitude string
                return new Position(0, 0);
            }
            bool lngTryParse = double.TryParse(lng.Trim(), NumberStyles.Any, CultureInfo.InvariantCulture, out _lng);
            if (!lngTryParse)
            {
                //unable to convert string to double
                //bad lng string
                return new Position(0, 0);
            }
            return new Position(_lat, _lng);
        }
    }
}
