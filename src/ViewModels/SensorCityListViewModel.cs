/*
 * Backs a page that lists parking sensors, or the areas that group them, for one category chosen
 * by the key given to the constructor: accessible, EV charging, loading bay or bus bay. The key
 * sets four flags that drive the page title, and it picks which API call, stored response or text
 * filter fills ListZones and Cities. PrepSensorListDisplay loads the sensor list. When Settings
 * holds a selected area ID, it also trims the list to sensors within that area's radius and
 * appends a count to the title. GetSensorAreas fills Cities with the category's areas, putting the
 * selected one first, or routes to the plain sensor list when the area call fails. Each displayed
 * sensor passes through Settings.IsFavourited, and views of bus and loading lists are sent to the
 * API without waiting.
 */
using Microsoft.Maui.Controls;
using CalraRa.Helpers;
using CalraRa.Models.SpacefinderModels;
using CalraRa.Service;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;

namespace CalraRa.ViewModels
{
    public class SensorCityListViewModel : ViewModelBase
    {
        /// <summary>
        /// Area rows for the area list page, replaced as a whole by GetSensorAreas.
        /// </summary>
        public MvvmHelpers.ObservableRangeCollection<SensorArea> Cities { get; set; } = new MvvmHelpers.ObservableRangeCollection<SensorArea>();
        /// <summary>
        /// Sensors shown on the list page. Each loader replaces the contents with ReplaceRange, but
        /// a loader whose source list is empty leaves the previous contents in place.
        /// </summary>
        public MvvmHelpers.ObservableRangeCollection<Sensor> ListZones { get; set; } = new MvvmHelpers.ObservableRangeCollection<Sensor>();
        public MvvmHelpers.ObservableRangeCollection<Sensor> FilteredListZones { get; set; } = new MvvmHelpers.ObservableRangeCollection<Sensor>();
        IRestService _api;
        string _key;

        public SensorCityListViewModel(INavigation navigation, string key) : base(navigation)
        {
            _api = ServiceHelper.GetService<IRestService>();
            // A null key is stored as an empty string, which matches none of the K keys, so no
            // flag is set and every key branch below is skipped.
            _key = key ?? "";
            Title = "";
            SetUpPage();
        }

        /// <summary>
        /// The flags are computed once here from the key. SetPageTitle and PrepSensorListDisplay
        /// read them, while the other methods compare _key directly.
        /// </summary>
        void SetUpPage()
        {
            _isAccessibleList = (_key == K.key_SensorType_ListAccessible);
            _isEVList = (_key == K.key_SensorType_ListEV);
            _isLoadingList = (_key == K.key_SensorType_ListLoadingBay);
            _isBusList = (_key == K.key_SensorType_ListBusBay);
            SetPageTitle();
        }

        /// <summary>
        /// The four checks are independent ifs, so if more than one flag were true the last one
        /// would win. When none is true, Title is left as it was, which is the only case where the
        /// area title set in PrepSensorListDisplay survives.
        /// </summary>
        void SetPageTitle()
        {
            if (_isAccessibleList)
            {
                Title = K.title_AccessibleBayAreas;
            }
            if (_isEVList)
            {
                Title = K.title_EVChargingBayAreas;
            }
            if (_isLoadingList)
            {
                Title = K.title_LoadingBayAreas;
            }
            if (_isBusList)
            {
                Title = K.title_BusBayAreas;
            }
        }


        /// <summary>
        /// Runs as async void, so callers cannot await it. The catch covers the location lookup and
        /// the building of the request, not the API call itself. Only the bus and loading keys send
        /// a record; other keys fetch the location and do nothing more.
        /// </summary>
        async void RecordThatABayWasViewed(string viewedDescription = "Full List")
        {
            // These stay 0,0 when no location is returned, and that pair is then sent in the
            // request.
            double _lat = 0;
            double _long = 0;
            try
            {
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
                    // The request is started on a thread-pool task whose result is discarded, so
                    // the page never waits for the API call.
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


        /// <summary>
        /// Loads the sensors for the key, optionally narrows them to the selected area, and sets
        /// the title with a count. The accessible list comes from the stored response in Settings.
        /// Every other key goes through GetParkingZonesForCity, which shows and hides its own
        /// loading indicator before this method continues.
        /// </summary>
        internal async Task PrepSensorListDisplay()
        {
            ShowLoading("Loading...");
            SensorLocationDataResponse list = new SensorLocationDataResponse();
            if (_key == K.key_SensorType_ListAccessible)
            {
                // SelectedSensorKey is set to the current key in both branches before any list is
                // loaded.
                Settings.SelectedSensorKey = K.key_SensorType_ListAccessible;
                var fullList = Settings.DeserializeAndReturnSensorResponse();
                if (fullList.sensorList.Count > 0)
                {
                    list = fullList;
                    List<Sensor> updatedModelList = new List<Sensor>();
                    foreach (Sensor sensor in list.sensorList)
                    {
                        updatedModelList.Add(Settings.IsFavourited(sensor));
                    }

                    // OrderByDescending on a bool puts sensors whose isOnline equals true before
                    // the rest. LINQ ordering is stable, so each group keeps its stored order.
                    ListZones.ReplaceRange(updatedModelList.OrderByDescending(x => x.sensorStatus.isOnline.Equals(true)).ToList());
                }
            }
            else
            {
                Settings.SelectedSensorKey = (_key);
                await GetParkingZonesForCity();
            }

            //User has selected a city from sensor area list
            if (Settings.SelectedSensorAreaID > 0)
            {
                // Area filtering runs only for a positive selected area ID. With 0 or less, the
                // list stays unfiltered and the title gets no count.
                var chosenAREA = new SensorArea();
                var address = new SensorAreaGroupResponse();
                // The area list is fetched again from the API for the key rather than taken from
                // Cities.
                if (_key == K.key_SensorType_ListAccessible)
                {
                    address = await _api.Sensor_Accessible_Area_List();
                }
                if (_key == K.key_SensorType_ListBusBay)
                {
                    address = await _api.Sensor_BusBay_Area_List();
                }
                if (_key == K.key_SensorType_ListLoadingBay)
                {
                    address = await _api.Sensor_LoadingBay_Area_List();
                }
                if (_key == K.key_SensorType_ListEV)
                {
                    address = await _api.Sensor_EVCharging_Area_List();
                }

                // If several areas share the selected ID, the last one found is used. If none
                // match, chosenAREA stays the new unmatched area, and the distance filter below
                // runs only when its sensorAreaID is above 0.
                foreach (SensorArea area in address.areaList)
                {
                    if (area.sensorAreaID == Settings.SelectedSensorAreaID)
                    {
                        chosenAREA = area;
                        Title = chosenAREA.title;
                    }
                }

                // radiusMiles is multiplied by 1.60934, the number of kilometres in a mile, before
                // it is compared with GetDistance. A 2-mile radius keeps sensors at a distance of
                // at most 3.21868, and sensors exactly on the boundary are kept.
                if (ListZones.Count > 0 && chosenAREA.sensorAreaID > 0)
                {
                    list.sensorList = ListZones.ToList();

                    /*Get the distance between all the Sensors in the list and filter out anything that is too far away*/
                    IEnumerable<Sensor> filteredList = list.sensorList.Where(x => x.GetDistance(chosenAREA.areaGPS.latititude, chosenAREA.areaGPS.longitude) <= chosenAREA.radiusMiles * 1.60934);

                    /*Only display the chosen area*/
                    ListZones.ReplaceRange(filteredList);
                }


                //Get the favourited ones from this list and set them correctly
                var newIsFavouritedModelList = new List<Sensor>();
                // Favourite state is recomputed after filtering, so each entry reflects the
                // current favourite lists.
                foreach (Sensor sensor in ListZones.ToList())
                {
                    newIsFavouritedModelList.Add(Settings.IsFavourited(sensor));
                }
                //Reset the model
                ListZones.ReplaceRange(newIsFavouritedModelList);

                //Set the page title
                SetPageTitle();
                // SetPageTitle has just replaced the area title set above with the category title
                // whenever one of the four flags is set. The count is then appended, so a category
                // title T with 5 sensors becomes "T (5)".
                Title = $"{Title ?? ""} ({newIsFavouritedModelList.Count()})";

                // The error popup appears only inside this area branch, so an empty unfiltered
                // list shows no message.
                if (newIsFavouritedModelList.Count() <= 0)
                {
                    ShowTimedPopupError("Sorry, no information found. Please try again later.");
                }

            }

            //Record that the bay was viewed
            if (_isLoadingList || _isBusList)
            {
                // Both loading and bus lists send K.title_LoadingBayAreas as the description.
                // RecordThatABayWasViewed picks the request type from _key.
                RecordThatABayWasViewed(K.title_LoadingBayAreas);
            }

            HideLoading();
        }



        /// <summary>
        /// Each read of this property builds a new Command. GetZonesCommand and GetSensorsCommand
        /// run the same method.
        /// </summary>
        public ICommand GetZonesCommand => new Command(async () =>
        {
            await PrepSensorListDisplay();
        });
        bool showAreaList;
        public bool ShowAreaList
        {
            get => showAreaList;
            set => SetProperty(ref showAreaList, value);
        }
        bool showSensorList;
        public bool ShowSensorList
        {
            get => showSensorList;
            set => SetProperty(ref showSensorList, value);
        }

        public ICommand GetCitiesCommand => new Command(async () =>
        {
            await GetSensorAreas();
        });

        public ICommand GetSensorsCommand => new Command(async () =>
        {
            await PrepSensorListDisplay();
        });


        bool _isAccessibleList;
        bool _isEVList;
        bool _isLoadingList;
        bool _isBusList;


        /// <summary>
        /// Calls the accessible endpoint directly for the accessible key and hands the other three
        /// keys to their own loaders. Any exception, including one from those loaders, becomes the
        /// generic warning popup, and the finally block hides the loading indicator in every case.
        /// </summary>
        public async Task GetParkingZonesForCity()
        {
            try
            {
                ShowLoading("Loading...");
                if (_key == K.key_SensorType_ListAccessible)
                {
                    SensorLocationDataResponse responose = new SensorLocationDataResponse();
                    responose = await _api.Sensor_Accessible_List("0");

                    if (responose.status.success)
                    {
                        if (responose.sensorList.Count > 0)
                        {
                            List<Sensor> updatedModelList = new List<Sensor>();
                            // Here the online-first ordering happens before each sensor passes
                            // through IsFavourited.
                            foreach (Sensor sensor in responose.sensorList.OrderByDescending(x => x.sensorStatus.isOnline.Equals(true)).ToList())
                            {
                                updatedModelList.Add(Settings.IsFavourited(sensor));
                            }

                            ListZones.ReplaceRange(updatedModelList);
                        }
                    }
                    else
                    {
                        // On an unsuccessful status the server's response text is shown, and
                        // ListZones keeps its previous contents.
                        ShowTimedPopupError(responose.status.response);
                    }
                }
                else if (_key == K.key_SensorType_ListBusBay)
                {
                    await GetBusBayList();
                }
                else if (_key == K.key_SensorType_ListLoadingBay)
                {
                    await GetLoadingBayList();
                }
                else if (_key == K.key_SensorType_ListEV)
                {
                    await GetEVSensorList();
                }
            }
            catch (Exception)
            {
                ShowTimedPopupError(K.warning_GenericIssueNotice);
            }
            finally
            {
                HideLoading();
            }
        }
        /// <summary>
        /// The bus, loading and EV loaders share one pattern: take the full sensor list from
        /// storage or the API via GetSensorList, show the status text on failure, and otherwise
        /// keep only matching sensors. A non-empty source with no matches empties ListZones, while
        /// an empty source leaves it unchanged.
        /// </summary>
        public async Task GetBusBayList()
        {
            var storedList = Settings.DeserializeAndReturnFullSensorResponse();
            var full = await GetSensorList(storedList);
            if (!full.status.success)
            {
                ShowTimedPopupError(full.status.response);
            }
            else
            {
                if (full.sensorList.Count > 0)
                {
                    var modelList = new List<Sensor>();
                    foreach (Sensor item in full.sensorList)
                    {
                        // The title must contain "bus" with a space on each side, so "main st bus
                        // stop" passes while "bus stop" fails the title test because nothing
                        // precedes "bus". The sensor type test is a plain substring match.
                        if (item.sensorExtraInformation.title.ToLower().Contains(" bus ") || (item.sensorType.sensorType.ToLower().Contains(@"bus")))
                        {
                            modelList.Add(Settings.IsFavourited(item));
                        }
                    }

                    ListZones.ReplaceRange(modelList);
                }
            }
        }
        /// <summary>
        /// Uses the stored response when its status succeeded and it holds at least one sensor;
        /// otherwise it fetches the full list for "0" from the API. On an exception it calls
        /// CrashError and returns the freshly constructed response, whose status the caller then
        /// reads.
        /// </summary>
        async Task<SensorLocationDataResponse> GetSensorList(SensorLocationDataResponse storedList)
        {
            SensorLocationDataResponse listResponse = new SensorLocationDataResponse();
            try
            {
                if (storedList.status.success && storedList.sensorList.Count > 0)
                {
                    listResponse = storedList;
                }
                else
                {
                    listResponse = await _api.Sensor_LocationDataForCity("0");
                }
            }
            catch (Exception _error)
            {
                CrashError(_error);
            }
            return listResponse;
        }


        public async Task GetEVSensorList()
        {
            var storedList = Settings.DeserializeAndReturnFullSensorResponse();
            var full = await GetSensorList(storedList);
            if (!full.status.success)
            { 
                ShowTimedPopupError(full.status.response);
            }
            else
            {
                if (full.sensorList.Count > 0)
                {
                    var modelList = new List<Sensor>();
                    foreach (Sensor item in full.sensorList)
                    {
                        // This has the same shape as the bus filter: " ev " must be a spaced word
                        // in the title, while "ev" may appear anywhere in the type string with no
                        // word boundary.
                        if (item.sensorExtraInformation.title.ToLower().Contains(" ev ") || (item.sensorType.sensorType.ToLower().Contains(@"ev")))
                        {
                            modelList.Add(Settings.IsFavourited(item));
                        }
                    }

                    ListZones.ReplaceRange(modelList);
                }
            }
        }

         
        public async Task GetLoadingBayList()
        {
            var storedList = Settings.DeserializeAndReturnFullSensorResponse();
            var full = await GetSensorList(storedList);
            if (!full.status.success)
            {
                ShowTimedPopupError(full.status.response);
            }
            else
            {
                if (full.sensorList.Count > 0)
                {
                    var modelList = new List<Sensor>();
                    foreach (Sensor item in full.sensorList)
                    {
                        // No spaces are required here: "loading" anywhere in either the title or
                        // the type is enough.
                        if (item.sensorExtraInformation.title.ToLower().Contains(@"loading") || (item.sensorType.sensorType.ToLower().Contains(@"loading")))
                        {
                            modelList.Add(Settings.IsFavourited(item));
                        }
                    }

                    ListZones.ReplaceRange(modelList);
                }
            }
        }

        /// <summary>
        /// Fills Cities with the areas for the key. A successful response with areas is shown with
        /// the selected area first. An unsuccessful one sends the user to the key's plain sensor
        /// list route instead, and a successful but empty one changes nothing.
        /// </summary>
        async Task GetSensorAreas()
        {
            try
            {
                ShowLoading("Loading...");
                SensorAreaGroupResponse list = new SensorAreaGroupResponse();
                if (_key == K.key_SensorType_ListAccessible)
                {
                    list = await _api.Sensor_Accessible_Area_List();
                }
                if (_key == K.key_SensorType_ListBusBay)
                {
                    list = await _api.Sensor_BusBay_Area_List();
                }
                if (_key == K.key_SensorType_ListLoadingBay)
                {
                    list = await _api.Sensor_LoadingBay_Area_List();
                }
                if (_key == K.key_SensorType_ListEV)
                {
                    list = await _api.Sensor_EVCharging_Area_List();
                }

                if (list.status.success)
                {
                    if (list.areaList.Count > 0)
                    {
                        var favs = list.areaList;

                        if (Settings.SelectedSensorAreaID > 0)
                        {
                            // Ordering on the match test moves the selected area to the top, and
                            // the stable sort keeps the others in API order. For example, areas 3,
                            // 7, 9 with selected ID 7 become 7, 3, 9.
                            favs = list.areaList.OrderByDescending(x => x.sensorAreaID.Equals(Settings.SelectedSensorAreaID)).ToList();                   
                        }

                        Cities.ReplaceRange(favs);

                        //Set the page title
                        SetPageTitle();
                        // Title is reset to the category title and the area count is appended. The
                        // "Areas" fallback applies only if Title is null.
                        Title = $"{Title ?? "Areas"} ({Cities.Count})";
                    }
                }
                else
                {
                    // These are Shell routes to the plain sensor list of each category; an unknown
                    // key navigates nowhere.
                    if (_key == K.key_SensorType_ListAccessible)
                    {
                        await Shell.Current.GoToAsync("listaccessiblesensors");
                    }
                    if (_key == K.key_SensorType_ListEV)
                    {
                        await Shell.Current.GoToAsync("listevchargingsensors");
                    }
                    if (_key == K.key_SensorType_ListBusBay)
                    {
                        await Shell.Current.GoToAsync("listbussensors");
                    }
                    if (_key == K.key_SensorType_ListLoadingBay)
                    {
                        await Shell.Current.GoToAsync("listloadingsensors");
                    }
                }
            }
            catch (Exception _error)
            {
                CrashError(_error);
            }
            finally
            {
                HideLoading();
            }
        }
    }
}
