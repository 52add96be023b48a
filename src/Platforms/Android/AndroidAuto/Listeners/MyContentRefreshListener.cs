/*
 * Builds a car template that shows free sensor spaces on a map and in a list, nearest first. A
 * content-change notice from the car host does nothing. A refresh request rebuilds the template
 * and throws the result away. The template reads the stored user location and sensor list, sorts
 * the sensors by distance, and keeps only those that are online and not occupied.
 */
using Android.Net;
using AndroidX.Car.App;
using AndroidX.Car.App.Model;

using CommunityToolkit.Mvvm.Messaging;

using Microsoft.Maui.Devices.Sensors;

using CalraRa.Helpers;
using CalraRa.Models.SpacefinderModels;
using CalraRa.ViewModels;

namespace CalraRa.Platforms.Android.AndroidAuto.Listeners
{
    public class MyContentRefreshListener : Java.Lang.Object, IOnContentRefreshListener
    {
        public void OnContentChanged()
        {
        }

        public void OnContentRefreshRequested()
        {
            OnGetTemplate();
        }

        /// <summary>
        /// Returns the distance between two coordinate pairs in kilometres, rounded to one decimal
        /// place; for example, 1.26 km becomes 1.3.
        /// </summary>
        public static double CalculateDistanceToRegionHelper(double lat1, double lng1, double lat2, double lng2)
        {
            Location location = new Location(lat1, lng1);
            var res = System.Math.Round(Location.CalculateDistance(location, new Location(lat2, lng2), DistanceUnits.Kilometers), 1);
            return res;
        }

        public ITemplate OnGetTemplate()
        {
            try
            {
                List<Sensor> sensors = new List<Sensor>();

                //Initializing Builder builder to create our list
                ItemList.Builder builder = new ItemList.Builder();
                // This placeholder row stays only when the stored sensor list is empty.
                Row r4 = new Row.Builder()
                                    .SetTitle("Loading2....")
                                    .AddText("Please wait2")
                                    .SetBrowsable(false)
                                                        .Build();
                builder.AddItem(r4);

                Location myCurrentLocation = GpsHelper.DeserializeAndReturnUserLocation();
                sensors = Settings.DeserializeAndReturnSensorResponse().sensorList;
                try
                {
                    // OrderBy is lazy, so the distance calls run at ToList. Any failure there,
                    // such as a null location, is swallowed and the stored order is kept.
                    sensors = sensors.OrderBy(x => CalculateDistanceToRegionHelper(x.sensorGPSPosition.latititude, x.sensorGPSPosition.longitude, myCurrentLocation.Latitude, myCurrentLocation.Longitude)).ToList();
                }
                catch
                {

                }
                // A fresh builder drops the placeholder as soon as any sensor exists, even if none
                // passes the filter below; the list is then empty.
                if (sensors.Count > 0)
                    builder = new ItemList.Builder();
                foreach (var sensor in sensors)
                {
                    if (!sensor.sensorStatus.isOccupied && sensor.sensorStatus.isOnline)
                    {
                        // The distance text falls back to 0km when no location is stored. The
                        // metadata puts a red marker at the sensor's coordinates.
                        Row r = new Row.Builder()
                                    .SetTitle(sensor.sensorExtraInformation.title)
                                .AddText((myCurrentLocation == null ? 0 : CalculateDistanceToRegionHelper(sensor.sensorGPSPosition.latititude, sensor.sensorGPSPosition.longitude, myCurrentLocation.Latitude, myCurrentLocation.Longitude)) + "km")
                                    .SetBrowsable(false)
                                    .SetMetadata(new Metadata.Builder().SetPlace(new Place.Builder(CarLocation.Create(sensor.sensorGPSPosition.latititude, sensor.sensorGPSPosition.longitude)).SetMarker(new PlaceMarker.Builder().SetColor(CarColor.Red).Build()).Build()).Build())
                                                        .Build();
                        builder.AddItem(r);
                    }
                }

                return new PlaceListMapTemplate.Builder()
                        .SetTitle("Available Spaces2")
                        .SetItemList(builder.Build())
                        .SetCurrentLocationEnabled(true)
                        .Build();
            }
            catch (Exception ex)
            {
                // Rethrows unchanged, so the caller gets the original exception.
                throw;
            }
        }
    }
}
