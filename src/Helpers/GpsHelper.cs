using System;
using System.Linq;
using System.Threading.Tasks;
using System.Globalization;
using Microsoft.Maui.Graphics;
using Maui.GoogleMaps;
using Microsoft.Maui.Devices.Sensors;
using Microsoft.Maui.ApplicationModel;
#if __ANDROID__
using Android.Gms.Maps;
#endif
namespace CalraRa.Helpers
{
    public static class GpsHelper
    {
        public async static Task<Location> GetLastKnownOrCurrentLocation()
        {
            Location location = null;
            try
            {

                location = await Geolocation.GetLastKnownLocationAsync();
                if (location != null)
                {
                    // you can do timestamp check and always request a current location
                    // if last known is too old but this sample will try fast location then come back and 
                    // try to get a lot more accurate and long running location.

                    double lastSeenSeconds = (DateTime.UtcNow - location.Timestamp.UtcDateTime).TotalSeconds;
                    if (lastSeenSeconds >= 15)
                    {
                        location = await GetCurrentLocation();
                    }
                }
                else
                {
                    location = await GetCurrentLocation();
                }
            }
            catch (FeatureNotEnabledException fbdEx)
            {
            }
            catch (Exception ex)
            {
            }

            return location;
        }

        public static Location DeserializeAndReturnUserLocation()
        {
            Location storedLocation = new();
            string str = Settings.UserLocation;
            if (!string.IsNullOrEmpty(str))
            {
                storedLocation = Newtonsoft.Json.JsonConvert.DeserializeObject<Location>(str);
            }
            return storedLocation;
        }

        public static async Task<Location> GetCurrentLocation()
        {
            Location location = null;
            try
            {
                location = await Geolocation.GetLocationAsync(new GeolocationRequest(GeolocationAccuracy.Medium, TimeSpan.FromSeconds(10)));
            }
            catch (FeatureNotEnabledException fbdEx)
            {
            }
            catch (Exception ex)
            {
            }
            // serialize/store for use by background ops
            if (location != null)
                Settings.UserLocation = Newtonsoft.Json.JsonConvert.SerializeObject(location);
            return location;
        }

        public static double CalculateDistanceToRegionHelper(double lat1, double lng1, double lat2, double lng2)
        {
            double dist = 0.0;

            {
                Location start = new Location(lat1, lng1);
                Location end = new Location(lat2, lng2);

                dist = Location.CalculateDistance(start, end, DistanceUnits.Kilometers);

            }

            dist = Math.Round(dist, 1);
            return (dist);
        }

        public static string SensorOccupanyNameHelper(bool isOccupied)
        {
            if (isOccupied)
            {
                return "Occupied Space";
            }
            else
            {
                return "Available Space";
            }
        }

        public static double DegreeBearing(double lat1, double lon1, double lat2, double lon2)
        {   //gets bearing 0 = N , 90= E
            double dLon = (ToRad(lon2 - lon1));

            double y = Math.Log(Math.Tan(ToRad(lat2) / 2 + Math.PI / 4) / Math.Tan(ToRad(lat1) / 2 + Math.PI / 4));
            if (Math.Abs(dLon) > Math.PI)
            {
                dLon = dLon > 0 ? -(2 * Math.PI - dLon) : (2 * Math.PI + dLon);
            }

            return (ToBearing(Math.Atan2(dLon, y)));
        }
        public static double ToRad(double degrees)
        {
            return degrees * (Math.PI / 180);
        }
        public static double ToDegrees(double radians)
        {
            return radians * 180 / Math.PI;
        }
        public static double ToBearing(double radians)
        {
            // convert radians to degrees (as bearing: 0...360)
            return (ToDegrees(radians) + 360) % 360;
        }
        public static double GetDistanceBetweenTwoLocations(Location startLoc, Location endLoc)
        {//returns distance betweem 2 locations
            double distanceMiles = 0.0;
            {
                distanceMiles = Location.CalculateDistance(startLoc.Latitude, startLoc.Longitude, endLoc, DistanceUnits.Kilometers);
            }
            distanceMiles = Math.Round(distanceMiles, 1);
            return (distanceMiles);
        }

        public static Maui.GoogleMaps.Position ValidateLatLng(string lat, string lng)
        {
            //helper - attempts to validate strings as latlng for map format
            double _lat;
            double _lng;
            //validate the strings

            bool latTryParse = double.TryParse(lat.Trim(), NumberStyles.Any, CultureInfo.InvariantCulture, out _lat);
            if (!latTryParse)
            {
                //unable to convert string to double
                //bad latitude string
                return new Maui.GoogleMaps.Position(0, 0);
            }
            bool lngTryParse = double.TryParse(lng.Trim(), NumberStyles.Any, CultureInfo.InvariantCulture, out _lng);
            if (!lngTryParse)
            {
                //unable to convert string to double
                //bad lng string
                return new Maui.GoogleMaps.Position(0, 0);
            }
            return new Maui.GoogleMaps.Position(_lat, _lng);
        }
        public async static Task<string> GetLocationName(Maui.GoogleMaps.Position pos)
        {
            string locName = "";
            var placemarks = await Geocoding.GetPlacemarksAsync(pos.Latitude, pos.Longitude);

            var placemark = placemarks?.FirstOrDefault();
            if (placemark != null)
            {
                locName = placemark.SubThoroughfare + " " + placemark.Thoroughfare;
            }

            return locName;
        }
    }
}
