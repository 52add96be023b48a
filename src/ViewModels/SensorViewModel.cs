/*
 * Drives a map screen of parking sensors: it keeps the list of sensors to show, turns a tapped pin
 * into zone details bound to an info overlay, and hands off to an external maps app or to the
 * parking flow. The list starts from the stored full sensor response. The GetXxxList methods
 * replace it, either by calling the accessible-sensor endpoint or by filtering the stored or
 * freshly fetched city list by keyword. PinClicked records the tapped pin in previousPin and its
 * sensor in selectedZone, and the navigation and parking commands read those two fields. Server
 * errors are shown through ShowTimedPopupError and exceptions go to CrashError.
 */
using System;
using MvvmHelpers;
using System.Windows.Input;
using Maui.GoogleMaps;
using System.Linq;
using CalraRa.Models.SpacefinderModels;
using System.Collections.ObjectModel;
using static System.Net.Mime.MediaTypeNames;
using System.Collections.Generic;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Devices.Sensors;
using CalraRa.Service;
using CalraRa.Models;
using Location = Microsoft.Maui.Devices.Sensors.Location;
using System.Globalization;

namespace CalraRa.ViewModels
{
    public class SensorViewModel : ViewModelBase
    {
        /// <summary>
        /// PinClicked and PinMapNavClicked look sensors up here by sensorID, so a pin whose sensor
        /// is missing from the current list does nothing when tapped.
        /// </summary>
        public List<Sensor> SensorZonesList { get; set; } = [];
        /// <summary>
        /// Replaced by whichever GetSensorAreaFor call last got a non-empty area list back.
        /// </summary>
        public List<SensorArea> SensorAreaCollection = [];
        /// <summary>
        /// Set from outside this class; while it is null, PinClicked skips the distance
        /// calculation.
        /// </summary>
        public Location CurrentGPSLocation { get; set; }
        private IRestService _api;
        private string zoneName = "";
        private string zoneStatus = "";
        private string zoneType = "";
        private string zoneNotes = "";
        private string sensorDistanceKM = "";
        private string iconName = "";
        /// <summary>
        /// The last tapped pin. PinClicked resets its icon on the next tap, and PinMapNavClicked
        /// reads its Tag to find the destination sensor.
        /// </summary>
        public Pin previousPin = new ();
        /// <summary>
        /// Starts as an empty Sensor rather than null, and becomes null when a tap or nav lookup
        /// matches no sensor.
        /// </summary>
        public Sensor selectedZone = new ();
        private bool showMapUserLocation;
        private MapSpan _visibleRegion;
        private ObservableCollection<Pin> _pins;
        private bool showZoneInfoOverlay;
        private bool isAllowedPark;
        private bool isNavigateToBay;

        public bool ShowMapUserLocation
        {
            get => showMapUserLocation;
            set => SetProperty(ref showMapUserLocation, value);
        }

        public MapSpan VisibleRegion
        {
            get => _visibleRegion;
            set => SetProperty(ref _visibleRegion, value);
        }

        public ObservableCollection<Pin> Pins
        {
            get => _pins;
            set => SetProperty(ref _pins, value);
        }

        public bool ShowZoneInfoOverlay
        {
            get => showZoneInfoOverlay;
            set => SetProperty(ref showZoneInfoOverlay, value);
        }

        public bool IsAllowedPark
        {
            get => isAllowedPark;
            set => SetProperty(ref isAllowedPark, value);
        }

        public bool IsNavigateToBay
        {
            get => isNavigateToBay;
            set => SetProperty(ref isNavigateToBay, value);
        }

        public string ZoneName
        {
            get => zoneName;
            set => SetProperty(ref zoneName, value);
        }

        public string ZoneStatus
        {
            get => zoneStatus;
            set => SetProperty(ref zoneStatus, value);
        }

        public string ZoneType
        {
            get => zoneType;
            set => SetProperty(ref zoneType, value);
        }

        public string ZoneNotes
        {
            get => zoneNotes;
            set => SetProperty(ref zoneNotes, value);
        }

        public string SensorDistanceKM
        {
            get => sensorDistanceKM;
            set => SetProperty(ref sensorDistanceKM, value);
        }

        public string IconName
        {
            get => iconName;
            set => SetProperty(ref iconName, value);
        }

        public ICommand PinClickedCommand { get; set; }
        public ICommand NavigateParkingPageCommand { get; set; }
        public ICommand MapNavClickedCommand { get; set; }

        /// <summary>
        /// Resolves the REST service from the service container and seeds SensorZonesList from the
        /// stored sensor response, so the list has content before any fetch runs.
        /// </summary>
        public SensorViewModel(Microsoft.Maui.Controls.INavigation navigation) : base(navigation)
        {
            _api = ServiceHelper.GetService<IRestService>();

            SensorZonesList = Settings.DeserializeAndReturnFullSensorResponse().sensorList;

            PinClickedCommand = new Microsoft.Maui.Controls.Command<PinClickedEventArgs>((args) => { PinClicked(args); });
            NavigateParkingPageCommand = new Microsoft.Maui.Controls.Command(async () => { await NavigateToParkingPage(); });
            MapNavClickedCommand = new Microsoft.Maui.Controls.Command(async () => { await PinMapNavClicked(); });
        }

        /// <summary>
        /// Calls the accessible-sensor endpoint directly instead of filtering the city list. A
        /// successful reply with no sensors leaves SensorZonesList and IconName as they were, and a
        /// failed reply shows the server's message.
        /// </summary>
        public async Task GetAccessibleSensorList()
        {
            SensorLocationDataResponse response = new ();
            try
            {
                response = await _api.Sensor_Accessible_List("0");

                if (!response.status.success)
                {
                    ShowTimedPopupError(response.status.response, true);
                    return;
                }

                if (response.sensorList.Count > 0)
                {
                    SensorZonesList = new ();
                    IconName = "\uf193";
                    SensorZonesList.AddRange(response.sensorList!);
                }
            }
            catch (Exception ex)
            {
                CrashError(ex);
            }
        }

        /// <summary>
        /// Returns the stored response when it succeeded and has sensors, and otherwise fetches the
        /// city list. After an exception the result is the freshly constructed empty response.
        /// </summary>
        public async Task<SensorLocationDataResponse> GetSensorList(SensorLocationDataResponse storedList)
        {
            SensorLocationDataResponse listResponse = new ();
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
            catch (Exception ex)
            {
                CrashError(ex);
            }
            return listResponse;
        }

        /// <summary>
        /// Keeps a sensor when its lowercased title contains " ev " with a space on both sides, or
        /// when its sensor type contains "ev" anywhere. Example: the title "Quay St EV Bay"
        /// lowercases to "quay st ev bay" and matches by title, while a title starting with "EV"
        /// has no leading space and matches only if the type does.
        /// </summary>
        public async Task GetEVSensorList()
        {
            SensorLocationDataResponse list = await GetSensorList(Settings.DeserializeAndReturnFullSensorResponse());
            if (!list.status.success)
            {
                ShowTimedPopupError(list.status.response, true);
            }
            else if (list.sensorList.Count > 0)
            {
                SensorZonesList = new ();
                IconName = "\uf5e7";
                List<Sensor> temp = new ();
                foreach (Sensor sensor in list.sensorList)
                {
                    if (sensor.sensorExtraInformation.title.ToLower().Contains(" ev ") || sensor.sensorType.sensorType.ToLower().Contains("ev"))
                    {
                        temp.Add(sensor);
                    }
                }
                SensorZonesList.AddRange(temp);
            }
        }

        /// <summary>
        /// Follows the same flow as GetEVSensorList, with "loading" as a plain substring in either
        /// field. A failed reply or an empty list keeps the current SensorZonesList.
        /// </summary>
        public async Task GetLoadingBayList()
        {
            SensorLocationDataResponse list = await GetSensorList(Settings.DeserializeAndReturnFullSensorResponse());
            if (!list.status.success)
            {
                ShowTimedPopupError(list.status.response, true);
            }
            else if (list.sensorList.Count > 0)
            {
                SensorZonesList = new ();
                IconName = "\uf4de";
                List<Sensor> temp = new ();
                foreach (Sensor sensor in list.sensorList)
                {
                    if (sensor.sensorExtraInformation.title.ToLower().Contains("loading") || sensor.sensorType.sensorType.ToLower().Contains("loading"))
                    {
                        temp.Add(sensor);
                    }
                }
                SensorZonesList.AddRange(temp);
            }
        }
        /// <summary>
        /// Each GetSensorAreaFor method calls its own endpoint and swaps SensorAreaCollection only
        /// for a non-empty reply. Clear first empties the previous list object, so any other holder
        /// of that reference sees it empty. The response is returned in every case, or an empty one
        /// after an exception.
        /// </summary>
        internal async Task<SensorAreaGroupResponse> GetSensorAreaForEVCharging()
        {
            SensorAreaGroupResponse areaResponse = new ();
            try
            {
                areaResponse = await _api.Sensor_EVCharging_Area_List();
                if (areaResponse.areaList.Count > 0)
                {
                    SensorAreaCollection.Clear();
                    SensorAreaCollection = areaResponse.areaList;
                }
            }
            catch (Exception ex)
            {
                CrashError(ex);
            }

            return areaResponse;
        }

        internal async Task<SensorAreaGroupResponse> GetSensorAreaForAccessibleBays()
        {
            SensorAreaGroupResponse areaResponse = new ();
            try
            {
                areaResponse = await _api.Sensor_Accessible_Area_List();
                if (areaResponse.areaList.Count > 0)
                {
                    SensorAreaCollection.Clear();
                    SensorAreaCollection = areaResponse.areaList;
                }
            }
            catch (Exception ex)
            {
                CrashError(ex);
            }

            return areaResponse;
        }

        internal  async Task<SensorAreaGroupResponse> GetSensorAreaForLoadingBays()
        {
            SensorAreaGroupResponse areaResponse = new ();
            try
            {
                areaResponse = await _api.Sensor_LoadingBay_Area_List();
                if (areaResponse.areaList.Count > 0)
                {
                    SensorAreaCollection.Clear();
                    SensorAreaCollection = areaResponse.areaList;
                }
            }
            catch (Exception ex)
            {
                CrashError(ex);
            }

            return areaResponse;
        }

        internal async Task<SensorAreaGroupResponse> GetSensorAreaForBusBays()
        {
            SensorAreaGroupResponse areaResponse = new ();
            try
            {
                areaResponse = await _api.Sensor_BusBay_Area_List();
                if (areaResponse.areaList.Count > 0)
                {
                    SensorAreaCollection.Clear();
                    SensorAreaCollection = areaResponse.areaList;
                }
            }
            catch (Exception ex)
            {
                CrashError(ex);
            }
            return areaResponse;
        }
        /// <summary>
        /// Filters like GetEVSensorList: " bus " must appear as a space-bounded word in the title,
        /// while "bus" is a plain substring test on the type.
        /// </summary>
        public async Task GetBusBayList()
        {
            SensorLocationDataResponse list = await GetSensorList(Settings.DeserializeAndReturnFullSensorResponse());
            if (!list.status.success)
            {
                ShowTimedPopupError(list.status.response, true);
            }
            else if (list.sensorList.Count > 0)
            {
                SensorZonesList = new ();
                IconName = "\uf207";
                List<Sensor> temp = new ();
                foreach (Sensor sensor in list.sensorList)
                {
                    if (sensor.sensorExtraInformation.title.ToLower().Contains(" bus ") || sensor.sensorType.sensorType.ToLower().Contains("bus"))
                    {
                        temp.Add(sensor);
                    }
                }
                SensorZonesList.AddRange(temp);
            }
        }
        /// <summary>
        /// Opens the platform maps app with directions to the sensor behind previousPin, which is
        /// matched by Tag. PinClicked matches by Label, so pins need the sensor ID in both. On a
        /// platform that is neither iOS nor Android nothing is opened.
        /// </summary>
        public async Task PinMapNavClicked()
        {
            selectedZone = SensorZonesList.Where(x => x.sensorID.ToString().Equals(previousPin.Tag.ToString())).FirstOrDefault();

            if (selectedZone is null)
            {
                return;
            }

            // Builds "lat,long" from the sensor's position, e.g. "53.27,-9.05", for the daddr
            // (destination address) query parameter, written with the invariant culture so a comma
            // decimal separator cannot break it.
            string latlong = selectedZone.sensorGPSPosition.latititude.ToString(CultureInfo.InvariantCulture) + "," + selectedZone.sensorGPSPosition.longitude.ToString(CultureInfo.InvariantCulture);

            if (Settings.IsIOS)
            {
                await Launcher.OpenAsync("http://maps.apple.com/?daddr=" + latlong);
            }
            else if (Settings.IsAndroid)
            {
                await Launcher.OpenAsync("http://maps.google.com/?daddr=" + latlong);
            }
        }

        /// <summary>
        /// Runs from PinClickedCommand. It matches the tapped pin's Label to a sensor, then on the
        /// main thread restores the previous pin's status colour, highlights the tapped pin and
        /// fills the overlay's bound strings.
        /// </summary>
        public void PinClicked(PinClickedEventArgs args)
        {
            // Marks the tap as handled so the map's own pin-tap behaviour does not also run.
            args.Handled = true;

            selectedZone = SensorZonesList.Where(x => x.sensorID.ToString().Equals(args.Pin.Label)).FirstOrDefault();

            if (selectedZone is null)
            {
                return;
            }

            MainThread.BeginInvokeOnMainThread(() =>
            {
                // Only a different earlier pin with an Address set has its icon reset, so tapping
                // the same pin twice keeps it highlighted.
                if (previousPin != args.Pin && previousPin is not null && previousPin.Address is not null)
                {
                    Sensor previousSensor = SensorZonesList.Where(x => x.sensorID.ToString().Equals(previousPin.Label)).FirstOrDefault();
                    // If the previous pin's sensor is no longer in the list, its icon is left as
                    // it is and the tapped pin is still selected.
                    if (previousSensor is not null)
                    {
                        previousPin.Icon = ShowPinIcon(previousSensor);
                    }
                }

                if (!ShowZoneInfoOverlay)
                {
                    ShowZoneInfoOverlay = true;
                }

                args.Pin.Icon = BitmapDescriptorFactory.DefaultMarker(K.bluecolor);

                ZoneName = selectedZone.sensorExtraInformation.title;
                ZoneStatus = $"Status: {StatusTxtHelper(selectedZone.sensorStatus.isOnline, selectedZone.sensorStatus.isOccupied)}";
                ZoneNotes = selectedZone.sensorExtraInformation.notes;

                // Without a location the distance is not recalculated, so SensorDistanceKM keeps
                // the value from an earlier tap or stays empty.
                if (CurrentGPSLocation is not null)
                {
                    SensorDistanceKM = $"{CalraRa.Helpers.GpsHelper.CalculateDistanceToRegionHelper(selectedZone.sensorGPSPosition.latititude, selectedZone.sensorGPSPosition.longitude, CurrentGPSLocation.Latitude, CurrentGPSLocation.Longitude)}KM";
                }

                // A positive zoneID enables the park action, and NavigateToParkingPage uses that
                // zoneID. Otherwise navigate-to-bay is enabled, so exactly one of the two flags is
                // true.
                IsAllowedPark = selectedZone.sensorExtraInformation.zoneID > 0;
                IsNavigateToBay = !IsAllowedPark;

                // The distance is appended only when a value exists, e.g. "Type: EV Distance:
                // 1.2KM".
                if (string.IsNullOrEmpty(SensorDistanceKM))
                {
                    ZoneType = $"Type: {selectedZone.sensorType.sensorType}";
                }
                else
                {
                    ZoneType = $"Type: {selectedZone.sensorType.sensorType} Distance: {SensorDistanceKM ?? ""}";
                }

                // Stored last so the next tap's reset at the top of this block sees this pin.
                previousPin = args.Pin;
            });
        }

        /// <summary>
        /// Fetches the zone for selectedZone's zoneID and opens the first parking page with its
        /// details, or shows the server's error.
        /// </summary>
        private async Task NavigateToParkingPage()
        {
            if (selectedZone is null)
            {
                return;
            }

            var zoneResponse = await _api.Parking_GetZoneInformationForSpecificZone(selectedZone.sensorExtraInformation.zoneID.ToString());

            if (zoneResponse.status.success)
            {
                await Navigation.PushAsync(new ParkVehiclePageOne(zoneResponse.details));
            }
            else
            {
                ShowTimedPopupError(zoneResponse.status.response, true);
            }
        }

        /// <summary>
        /// Returns red for an offline or occupied sensor and green only for one that is online and
        /// unoccupied. PinClicked uses it to restore a deselected pin.
        /// </summary>
        public BitmapDescriptor ShowPinIcon(Sensor sensor)
        {
            if (!sensor.sensorStatus.isOnline)
            {
                return BitmapDescriptorFactory.DefaultMarker(K.redcolor);
            }

            if (sensor.sensorStatus.isOccupied)
            {
                return BitmapDescriptorFactory.DefaultMarker(K.redcolor);
            }

            return BitmapDescriptorFactory.DefaultMarker(K.greencolor);
        }

        /// <summary>
        /// Offline is checked first, so an offline sensor reads "Offline" even if it also reports
        /// occupied. This is the same order as ShowPinIcon.
        /// </summary>
        public string StatusTxtHelper(bool isOnline, bool isOccupied)
        {
            if (!isOnline)
            {
                return "Offline";
            }
            if (isOccupied)
            {
                return "Occupied";
            }
            return "Unoccupied";
        }
    }
}
