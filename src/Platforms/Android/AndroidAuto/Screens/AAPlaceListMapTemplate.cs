/*
 * Builds the Android Auto map screen that lists accessible parking sensors. OnGetTemplate reads
 * the stored user location and the stored sensor response, then sorts the sensors nearest first
 * using CalculateDistanceToRegionHelper. Each sensor becomes a row coloured by occupancy, showing
 * its distance, that starts navigation when tapped. The nearest sensor anchors the map. With no
 * sensors, the screen keeps a single placeholder row and anchors on the configured Android Auto
 * location. Every call rebuilds SensorDataCollection from scratch.
 */
using Android.Content.Res;
using Android.Runtime;
using Android.Views;
using AndroidX.Car.App;
using AndroidX.Car.App.Model;
using CalraRa.Helpers;
using CalraRa.Models;
using CalraRa.Models.SpacefinderModels;
using CalraRa.Platforms.Android.AndroidAuto.Listeners;
using System.Globalization;

namespace CalraRa.Platforms.Android.AndroidAuto.Screens
{
    class AAPlaceListMapTemplate : Screen
    {
        /// <summary>
        /// Holds the same context that is passed to the base Screen; the template code itself uses
        /// the inherited CarContext property.
        /// </summary>
        public CarContext _carContext { get; set; } = default!;

        /// <summary>
        /// Replaced on every OnGetTemplate call with the stored sensor list, sorted by distance
        /// when the user location allows it.
        /// </summary>
        public List<Sensor> SensorDataCollection = new List<Sensor>();

        public AAPlaceListMapTemplate(CarContext carContext) : base(carContext)
        {
            _carContext = carContext;
        }

        /// <summary>
        /// Returns the distance in kilometres between two coordinates, rounded to one decimal
        /// place, e.g. a raw 2.347 km becomes 2.3; both the sort and each row's text use this same
        /// value.
        /// </summary>
        public static double CalculateDistanceToRegionHelper(double lat1, double lng1, double lat2, double lng2)
        {
            var location1 = new Microsoft.Maui.Devices.Sensors.Location(lat1, lng1);
            var location2 = new Microsoft.Maui.Devices.Sensors.Location(lat2, lng2);
            return Math.Round(Microsoft.Maui.Devices.Sensors.Location.CalculateDistance(location1, location2, Microsoft.Maui.Devices.Sensors.DistanceUnits.Kilometers),1);
        }

        /// <summary>
        /// Maps an occupancy flag to its display word.
        /// </summary>
        string SensorOccupanyNameHelper(bool isOccupied)
        {
            if (isOccupied)
            {
                return "Occupied";
            }
            else
            {
                return "Unoccupied";
            }
        }

        /// <summary>
        /// Called by the car host whenever it needs this screen; the template reflects whatever
        /// location and sensor data are stored at that moment.
        /// </summary>
        public override ITemplate OnGetTemplate()
        {
            try
            {
                ActionStrip.Builder actionStripBuilder = new ActionStrip.Builder();
                // The strip's only action is Exit, handled by ExitOnClickListener with this
                // screen's car context.
                actionStripBuilder.AddAction(new AndroidX.Car.App.Model.Action.Builder().SetTitle("Exit").SetOnClickListener(new ExitOnClickListener(CarContext)).Build());

                ItemList.Builder itemListBuilder = new ItemList.Builder();

                // Fallback anchor, used only when no sensor is loaded, because the first sensor
                // replaces it in the loop below.
                double latitude = AppConfig.AndroidAutoCarPlayLocation.Latitude;
                double longitude = -AppConfig.AndroidAutoCarPlayLocation.Longitude; //Android/CPlay longitude is a inverted

                Place place = new Place.Builder(CarLocation.Create(latitude, longitude))
                    .SetMarker(new PlaceMarker.Builder().SetColor(CarColor.Red).Build()).Build();

                var searchQuery = $"{latitude.ToString()},{longitude.ToString()}";
                var mapQuery = global::Android.Net.Uri.Parse($"geo:0,0?q={searchQuery}");
                global::Android.Content.Intent? mapIntent = new global::Android.Content.Intent("androidx.car.app.action.NAVIGATE", mapQuery);

                // Placeholder row shown only when the sensor list is empty; it stays in
                // itemListBuilder unless that builder is replaced below.
                Row listRow = new Row.Builder()
                                 .SetTitle("Loading....")
                                 .AddText($"No parking locations found. Please check you are signed into your account on the app.")
                                 .SetOnClickListener(new ActionOnClickListener(CarContext, $"No parking zones found..."))
                                 .SetBrowsable(true)
                                 .Build();

                itemListBuilder.AddItem(listRow);

                Microsoft.Maui.Devices.Sensors.Location uLocation = GpsHelper.DeserializeAndReturnUserLocation();

                SensorDataCollection = Settings.DeserializeAndReturnSensorResponse().sensorList;
                try
                {
                    // Sorts nearest first; a null user location makes the lambda throw when ToList
                    // runs, and the empty catch then keeps the list in its stored order.
                    SensorDataCollection = SensorDataCollection.OrderBy(x => CalculateDistanceToRegionHelper(x.sensorGPSPosition.latititude, x.sensorGPSPosition.longitude, uLocation.Latitude, uLocation.Longitude)).ToList();
                }
                catch { }

                // A fresh builder drops the placeholder row so only sensor rows appear; with zero
                // sensors the placeholder survives.
                if (SensorDataCollection.Count > 0)
                {
                    itemListBuilder = new ItemList.Builder();
                }

                int counter = 0;
                foreach (Sensor SensorData in SensorDataCollection)
                {
                    // After sorting, the first sensor is the nearest one, so it becomes the map
                    // anchor; later sensors only get their own row markers.
                    if (counter == 0)
                    {
                        place = new Place.Builder(CarLocation.Create(SensorData.sensorGPSPosition.latititude, SensorData.sensorGPSPosition.longitude))
                        .SetMarker(new PlaceMarker.Builder().SetColor(CarColor.Red).Build()).Build();
                    }
                    counter++;

                    CarColor cc = CarColor.Red;
                    string statusText = "Currently unavailable.";
                    // Green only for a sensor that is both unoccupied and online; an offline
                    // sensor stays red with "Currently unavailable." even when unoccupied.
                    if (SensorData.sensorStatus.isOccupied == false && SensorData.sensorStatus.isOnline == true)
                    {
                        cc = CarColor.Green;
                        statusText = "Available space";
                    }

                    // An exception while building one sensor's row skips only that sensor, and the
                    // loop carries on with the rest.
                    try
                    {
                        string rowText = statusText;
                        // The distance prefix appears only when 0 < Dist < 1000. With no user
                        // location Dist is 0, and a sensor under 0.05 km away rounds to 0.0, so
                        // neither gets a prefix. A value such as 2.3 gives "2.3km - Available
                        // space". Dist.ToString uses the current culture.
                        double Dist = uLocation == null ? 0 : CalculateDistanceToRegionHelper(SensorData.sensorGPSPosition.latititude, SensorData.sensorGPSPosition.longitude, uLocation.Latitude, uLocation.Longitude);
                        if (Dist > 0 && Dist < 1000)
                        {
                            rowText = Dist.ToString() + "km - " + statusText;
                        }

                        // Invariant culture keeps "." as the decimal separator, so the comma
                        // between latitude and longitude stays the only comma in the query, e.g.
                        // geo:0,0?q=51.5,-0.12.
                        searchQuery = $"{SensorData.sensorGPSPosition.latititude.ToString(CultureInfo.InvariantCulture)},{SensorData.sensorGPSPosition.longitude.ToString(CultureInfo.InvariantCulture)}";
                        mapQuery = global::Android.Net.Uri.Parse($"geo:0,0?q={searchQuery}");
                        mapIntent = new global::Android.Content.Intent("androidx.car.app.action.NAVIGATE", mapQuery);

                        // Tapping the row hands this sensor's navigation intent to
                        // MapOnClickListener; the row's own Place marker carries the red or green
                        // colour on the map.
                        listRow = new Row.Builder()
                                         .SetTitle(SensorData.sensorExtraInformation.title)
                                         .AddText(rowText)
                                         .SetOnClickListener(new MapOnClickListener(CarContext, mapIntent))
                                         .SetBrowsable(true)
                                         .SetMetadata(new Metadata.Builder().SetPlace(new Place.Builder(CarLocation.Create(SensorData.sensorGPSPosition.latititude, SensorData.sensorGPSPosition.longitude)).SetMarker(new PlaceMarker.Builder().SetColor(cc).Build()).Build()).Build())
                                         .Build();

                        itemListBuilder.AddItem(listRow);
                    }
                    catch
                    {

                    }
                }

                // Shows the current location and anchors on either the nearest sensor or the
                // configured fallback.
                PlaceListMapTemplate tmp = new PlaceListMapTemplate.Builder().SetHeaderAction(AndroidX.Car.App.Model.Action.Back).SetTitle("Accessible Spaces").SetItemList(itemListBuilder.Build()).SetCurrentLocationEnabled(true).SetAnchor(place).SetActionStrip(actionStripBuilder.Build()).Build();
                return tmp;
            }
            catch (Exception)
            {
                // Rethrows with the original stack, so any failure building the template reaches
                // the caller.
                throw;
            }
        }
    }
}
