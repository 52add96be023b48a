/*
 * Shows one sensor's details and lets the user toggle it as a favourite in the favourite list
 * stored for the given key. It also opens map directions to the sensor and reports views of bus
 * and loading bays. The constructor resolves the sensor's favourite state through Settings before
 * binding it to Zone. SensorFav rebuilds that state, and the stored list, on each tap.
 */
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Controls;
using Newtonsoft.Json;
using CalraRa.Helpers;
using CalraRa.Models.SpacefinderModels;
using CalraRa.Service;
using System;
using System.Globalization;
using System.Threading.Tasks;
using System.Windows.Input;

namespace CalraRa.ViewModels
{
    public class SensorDetailsViewModel : ViewModelBase
    {
        IRestService _api;
        private bool canExecute = true;
        Sensor zone = new Sensor();
        public Sensor Zone
        {
            get => zone;
            set => SetProperty(ref zone, value);
        }

        string _key;
        public SensorDetailsViewModel(INavigation navigation, Sensor zone, string key) : base(navigation)
        {
            _api = ServiceHelper.GetService<IRestService>();
            // The parameter named zone shadows the field, so this updates the parameter, which
            // Zone then stores; the favourite state is settled before the page first binds.
            zone = Settings.IsFavourited(zone);
            Zone = zone;
            _key = key;
            NavCommand = new Command(async () =>
            {
                await BtnNavClicked();
            });
        }


        /// <summary>
        /// Uses the sensor title as the description, or "Unknown Zone" when it is null, and falls
        /// back to 0,0 for the location. Only bus and loading keys send a request, started on a
        /// discarded task so the caller does not wait.
        /// </summary>
        internal async void RecordThatABayWasViewed()
        {
            string viewedDescription;
            double _lat = 0;
            double _long = 0;
            try
            {
                viewedDescription = zone.sensorExtraInformation.title ?? "Unknown Zone";

                //Get the location of the member
                Microsoft.Maui.Devices.Sensors.Location _location = await GpsHelper.GetLastKnownOrCurrentLocation();
                if (_location != null)
                {
                    _lat = _location.Latitude;
                    _long = _location.Longitude;
                }
                if (_key == K.key_SensorType_ListBusBay)
                {
                    BusBayViewRequest busBayView = new BusBayViewRequest(Settings.UserAuthenticationToken, viewedDescription ?? "unknown", _lat, _long);
                    _ = Task.Run(async () =>
                    {
                        //Do the async work in the backgroud and the record gets saved
                        _ = _api.RegisterBusBayListViewed(busBayView);
                    });
                }
                if (_key == K.key_SensorType_ListLoadingBay)
                {
                    LoadingBayViewRequest loadingBayView = new LoadingBayViewRequest(Settings.UserAuthenticationToken, viewedDescription ?? "unknown", _lat, _long);
                    _ = Task.Run(async () =>
                    {
                        //Do the async work in the backgroud and the record gets saved
                        _ = _api.RegisterLoadingBayListViewed(loadingBayView);
                    });
                }
            }
            catch (Exception crex)
            {
                CrashError(crex);
            }
        }

        public ICommand FavZoneCommand => new Command(() =>
        {
            SensorFav();
        });

        /// <summary>
        /// Toggles the favourite. The current state is read from the stored lists rather than from
        /// the flags on Zone, so each tap follows what is saved.
        /// </summary>
        public void SensorFav()
        {
            var updatedItem = Zone;
            var _list = Settings.GetParticularFavList(_key);
            updatedItem = Settings.IsFavourited(updatedItem);
            if (!updatedItem.Favourited)
            {
                // Skipping an entry that is already present keeps duplicates out of the stored
                // list. The whole list is then written back as JSON under this key.
                if (!Settings.IsSensorInList(_list, updatedItem))
                {
                    _list.Add(updatedItem);
                }

                string favouriteZonesAsJsonString = JsonConvert.SerializeObject(_list);
                Settings.SetParticularFavList(favouriteZonesAsJsonString, _key);

                updatedItem.Favourited = true;
                updatedItem.NotFavourited = !updatedItem.Favourited;
                updatedItem.FavouriteButtonText = K.sRemoveFromFav;
                if (updatedItem.Favourited)
                {
                    updatedItem.StarColor = K.goldcolor;
                }
                else
                {
                    updatedItem.StarColor = K.lightgreycolor;
                }
            }
            else
            {
                // Favourited becomes false only when the removal reports success; if it reports
                // failure, the sensor stays marked as a favourite.
                updatedItem.Favourited = !(Settings.RemoveSensorFromListAndSaveList(updatedItem, _key));
                updatedItem.NotFavourited = !updatedItem.Favourited;
                updatedItem.FavouriteButtonText = K.sMarkAsFav;
                if (updatedItem.Favourited)
                {
                    updatedItem.StarColor = K.goldcolor;
                }
                else
                {
                    updatedItem.StarColor = K.lightgreycolor;
                }
            }
            Zone = updatedItem;
        }
        public ICommand NavCommand { get; set; }
        /// <summary>
        /// Opens Google Maps directions with the sensor's coordinates as the daddr destination;
        /// nothing happens when Zone is null.
        /// </summary>
        public async Task BtnNavClicked()
        {
            if (Zone == null)
                return;
            // Coordinates use ToString with the invariant culture, so the decimal separator
            // cannot break the "lat,long" destination format.
            string zoneGpsCoordinatesAsString = Zone.sensorGPSPosition.latititude.ToString(CultureInfo.InvariantCulture) + "," + Zone.sensorGPSPosition.longitude.ToString(CultureInfo.InvariantCulture);
            await Launcher.OpenAsync($"http://maps.google.com/?daddr={zoneGpsCoordinatesAsString}");
        }

        /// <summary>
        /// For keys other than bus and loading, this fetches the location and sends nothing.
        /// </summary>
        public ICommand RecordZoneViewedIfRequired => new Command(() =>
        {
            RecordThatABayWasViewed();
        });

    }
}
