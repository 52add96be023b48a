using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Maui.GoogleMaps;
using Microsoft.Maui.Devices.Sensors;
using CalraRa.Models;
using CalraRa.Service;
using CalraRa.Service.Interfaces;
using CalraRa.HubModels;
using Location = Microsoft.Maui.Devices.Sensors.Location;
using CalraRa.Shared.HubModels;
using System.Collections.ObjectModel;
using Microsoft.Maui;
using CalraRa.Models.SpacefinderModels;

namespace CalraRa.ViewModels
{
    public class MapViewModel : ViewModelBase
    {
        public Location CurrentGPSLocation { get; set; }
        public bool showMapUserLocation = false;
        public bool ShowMapUserLocation
        {
            get => showMapUserLocation;
            set => SetProperty(ref showMapUserLocation, value);
        }
        public List<SensorArea> SensorAreaCollection = new List<SensorArea>();

        private ObservableCollection<Pin> _pins;
        public ObservableCollection<Pin> Pins
        {
            get => _pins;
            set => SetProperty(ref _pins, value);
        }

        public ObservableCollection<Polygon> Polygons { get; set; }


        public List<ZoneExtendedDetails> Zones { get; set; } = new List<ZoneExtendedDetails>();
        public List<HubZoneDetail> HubZones { get; set; } = new List<HubZoneDetail>();

        private bool showZoneInfoOverlay;
        public bool ShowZoneInfoOverlay
        {
            get => showZoneInfoOverlay;
            set => SetProperty(ref showZoneInfoOverlay, value);
        }

        private string zoneName = "";
        public string ZoneName
        {
            get => zoneName;
            set => SetProperty(ref zoneName, value);
        }

        private string openingHours = "";
        public string OpeningHours
        {
            get => openingHours;
            set => SetProperty(ref openingHours, value);
        }

        private string durations = "";
        public string Durations
        {
            get => durations;
            set => SetProperty(ref durations, value);
        }

        public ICommand PinClickedCommand { get; set; }
        public ICommand NavigateParkingPageCommand { get; set; }


        public Pin previousPin = new Pin();
        public ZoneExtendedDetails selectedZone = new ZoneExtendedDetails();
        public HubZoneDetail selectedHubZone = new HubZoneDetail();

        IRestService _api;
        IHubService _hub;

        public MapViewModel(INavigation navigation) : base(navigation)
        {
            _api = ServiceHelper.GetService<IRestService>();
            _hub = ServiceHelper.GetService<IHubService>();

            NavigateParkingPageCommand = new Command(async () => await NavigateToParkingPage());
        }

        public async Task<Location> GetCurrentLocation()
        {
            Location location = null;
            try
            {
                location = await Geolocation.GetLocationAsync(new GeolocationRequest
                {
                    DesiredAccuracy = GeolocationAccuracy.Medium,
                    Timeout = TimeSpan.FromSeconds(10)
                });
                if (location == null)
                {
                    ShowTimedPopupError("Could not find GPS location");
                }
            }
            catch (FeatureNotEnabledException ex)
            {
                ShowTimedPopupError("Enable GPS to zoom to your location");
            }

            return location;
        }

        public async Task<Location> GetLastKnownLocation()
        {
            Location location = null;

            location = await Geolocation.GetLastKnownLocationAsync();
            if (location == null)
            {
                location = await GetCurrentLocation(); // fallback
            }
            else
            {
                var diff = DateTime.UtcNow - location.Timestamp.UtcDateTime;

                if (diff.TotalSeconds >= 15) // if the location is more than 15 seconds old, update it
                {
                    location = await GetCurrentLocation();
                }
            }
            return location;

        }

        //HUBMERCHANTS:

        public async Task<Shared.HubModels.Response.PolygonZoneSettingsResponse> GetPolygonZoneSettings(int hubZoneID)
        {
            var errResponse = new Shared.HubModels.Response.PolygonZoneSettingsResponse();
            Shared.HubModels.Response.PolygonZoneSettingsResponse response;

            try
            {
                response = await _hub.PolygonZoneSettings(hubZoneID);
            }
            catch (Exception ex)
            {
                CrashError(ex);
                response = errResponse;
            }

            return response;
        }

        //SPACEFINDER STUFF:
        internal async Task<SensorAreaGroupResponse> GetSensorAreaForPaidParking()
        {
            SensorAreaGroupResponse response = new SensorAreaGroupResponse();
            try
            {
                response = await _api.Sensor_Parking_Area_List();
                if (response.areaList.Count > 0)
                {
                    SensorAreaCollection.Clear();
                    SensorAreaCollection = response.areaList;
                }
            }
            catch (Exception ex)
            {
                CrashError(ex);
            }
            response.areaList = SensorAreaCollection;
            return response;

        }

        public async Task GetParkingZones()
        {
            try
            {
                var response = await _api.Parking_GetParkingZonesForCity("0");

                if (response.status.success)
                {
                    if (response.zones.Count > 0)
                    {
                        Zones.AddRange(response.zones);
                    }
                }
                else
                {
                    ShowTimedPopupError(response.status.response);
                }
            }
            catch (Exception ex)
            {
                CrashError(ex);
            }
        }

        public async Task GetParkingZonesForHub(bool showAllZonesOnTheMap = false)
        {
            try
            {
                Shared.HubModels.Response.HubZoneDetailResponse response = new Shared.HubModels.Response.HubZoneDetailResponse();

                //JSON values yield better EventHandler performance in the event that Hub goes down
                if (Settings.ReadHubZonesFromJSON())
                {
#if DEBUG
                    CrashError(new Exception($"***JSON Based HubZones Called [{DateTime.Now}]."));
#endif
                    List<HubMerchantZoneList> hubZoneListFromJson = _hub.LoadHubZonesFromJsonFile(); //Each dynamic Item expected to have format of Shared.HubModels.Response.HubZoneDetailResponse
                    if (hubZoneListFromJson != null && hubZoneListFromJson.Count > 0)
                    {
                        foreach (var item in hubZoneListFromJson)
                        {
                            if (Settings.SelectedCityID > 0 && showAllZonesOnTheMap == false) //Settings.SelectedCityID == 0 is always all HUB zones
                            {
                                if (item.merchantID == Settings.SelectedCityID)
                                {
                                    response = item.zoneList;
                                    break;
                                }
                            }
                            else
                            {
                                //Single combined list:
                                if (response.status.success == false) { response.status = new RCResponse(true); }
                                response.zoneDetails.AddRange(item.zoneList.zoneDetails);
                            }
                        }
                    }
                }

                if (response.status.success == false)
                {
#if DEBUG
                    CrashError(new Exception($"Remote HubZones Called [{DateTime.Now}]."));
#endif
                    if (Settings.SelectedCityID <= 0)
                        response = await _hub.ZoneDetailsAll();
                    else
                        response = await _hub.ZoneDetailsMerchant(Settings.SelectedCityID);
                }

                if (response.status.success && response.zoneDetails.Count > 0)
                {
                    HubZones.AddRange(response.zoneDetails.OrderByDescending(x => x.zone.zoneID.Equals(Settings.ZoneID)).ToList());
                    HubZones.ToList().ForEach(cc => cc.zoneHours = cc.ReturnZoneHourDisplay(cc));
                }
            }
            catch (Exception ex)
            {
                ShowTimedPopupError(K.warning_GenericIssueNotice);
            }
        }


        async Task NavigateToParkingPage()
        {
            if (selectedZone == null)
            {
                if (Settings.ShowHubZonesInThisApp())
                {
                    if (selectedHubZone == null) { return; }
                    else { await Navigation.PushAsync(new HubParkVehiclePageOne(selectedHubZone)); }
                }
                else
                {
                    return;
                }
            }
            else
            {
                await Navigation.PushAsync(new ParkVehiclePageOne(selectedZone));
            }
        }
    }
}
