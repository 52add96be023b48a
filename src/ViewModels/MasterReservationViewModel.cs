/*
 * Backs a map page of reservation areas and an info overlay for a chosen area. The constructor
 * seeds ReservationLocationList from the reservation response kept in Settings, and
 * GetReservationAreaList can rebuild the list later: it reuses that stored response when it
 * succeeded with items and otherwise asks the REST service. PinMapNavClicked matches previousPin's
 * Tag against area names to set selectedZone and passes that area's coordinates to the device maps
 * app. NavigateToParkingPage then opens ResSelectPage for whatever selectedZone holds, so the two
 * commands share that field. The bindable properties raise change notifications through
 * SetProperty.
 */
using Acr.UserDialogs;
using Maui.GoogleMaps;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Devices.Sensors;
using CalraRa.Models.Reservation;
using CalraRa.Service;
using CalraRa.Helpers;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;


namespace CalraRa.ViewModels
{
    public class MasterReservationViewModel : ViewModelBase
    {
        /// <summary>
        /// Resolved from the service locator in the constructor and used only by GetAreaList when
        /// the stored response cannot be reused.
        /// </summary>
        readonly IRestService _api;

        bool showMapUserLocation;
        public Location CurrentGPSLocation { get; set; }

        MapSpan _visibleRegion;
        ObservableCollection<Pin> _pins;

        bool showReservationInfoOverlay;
        bool isAllowedPark;
        bool isNavigateToBay;

        string zoneName = "";
        string zoneStatus = "";
        string zoneType = "";
        string zoneNotes = "";
        string sensorDistanceKM = "";
        string iconName = "";
        /// <summary>
        /// Its Tag is turned into a string and compared with each area's areaName to find the zone
        /// to navigate to.
        /// </summary>
        public Pin previousPin = new Pin();
        public List<AreaCoordinates> ReservationLocationList { get; set; } = new List<AreaCoordinates>();
        /// <summary>
        /// Starts as an empty AreaCoordinates rather than null; PinMapNavClicked overwrites it, and
        /// sets it to null when no area matches.
        /// </summary>
        public AreaCoordinates selectedZone = new AreaCoordinates();
        public MasterReservationViewModel(INavigation navigation) : base(navigation)
        {
            _api = ServiceHelper.GetService<IRestService>();

            //Get the reservation list and store it before every navigate to map page
            ReservationLocationList = Settings.DeserializeAndReturnFullReservationResponse().areaCoordinates;

            NavigateParkingPageCommand = new Command(async () => await NavigateToParkingPage());
            MapNavClickedCommand = new Command(async () => await PinMapNavClicked());
           
        }

        internal void HandleBackButtonClick()
        {
            ProgrammaticallyOpenFlyoutSideMenu();
        }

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
        public bool ShowReservationInfoOverlay
        {
            get => showReservationInfoOverlay;
            set => SetProperty(ref showReservationInfoOverlay, value);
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

        public async Task GetReservationAreaList()
        {
            // The stored response is passed in so GetAreaList can skip the network call. For
            // example, a stored success with 4 areas is returned as is, and the list below is
            // rebuilt from those same 4.
            AreaCoordinatesResponse response = await GetAreaList(Settings.DeserializeAndReturnFullReservationResponse());

            if (!response.status.success)
            {
                // The alert task is discarded, so it is shown without waiting for dismissal, and
                // the list keeps its current items.
                _ = UserDialogs.Instance.Alert(response.status.response);
            }
            else
            {
                //this is important because in incase there is an api error doesnt crash app as this 
                //could be the only list available
                if (response.areaCoordinates.Count > 0)
                {
                    // A new list replaces the old one rather than being appended to, so repeated
                    // calls never duplicate areas.
                    ReservationLocationList = new List<AreaCoordinates>();

                    IconName = "\uf274";
                    ReservationLocationList.AddRange(response.areaCoordinates);
                }
            }

        }
        /// <summary>
        /// Both conditions must hold. A stored failure, or a stored success with zero areas, falls
        /// through to Reservation_GetAreaCoordinatesForProvider(0).
        /// </summary>
        public async Task<AreaCoordinatesResponse> GetAreaList(AreaCoordinatesResponse storedList)
        {
            //if the stored list has items, we return that
            if (storedList.status.success && storedList.areaCoordinates.Count > 0)
            {
                return storedList;
            }

            //otherwise we get all areas
            return await _api.Reservation_GetAreaCoordinatesForProvider(0);
        }

        public async Task PinMapNavClicked()
        {
            // Matching uses exact, case-sensitive string equality; if names repeat, the first
            // matching area wins.
            selectedZone = ReservationLocationList.Where(x => x.area.areaName.ToString().Equals(previousPin.Tag.ToString()))
                .FirstOrDefault();
            if (null == selectedZone) { return; }

            // Latitude and longitude are joined with a comma to form the destination parameter of
            // the maps address.
            string tempLatLng = selectedZone.coordinates.latitude + "," + selectedZone.coordinates.longitude;

            // Apple Maps is used on iOS and Google Maps on Android; on any other platform no app
            // opens, though selectedZone has still been updated.
            if (Settings.IsIOS)
            {
                await Launcher.OpenAsync("http://maps.apple.com/?daddr=" + tempLatLng);
            }
            else if (Settings.IsAndroid)
            {
                await Launcher.OpenAsync("http://maps.google.com/?daddr=" + tempLatLng);
            }

        }

        private async Task NavigateToParkingPage()
        {
            // selectedZone is null only after PinMapNavClicked found no matching area, and in that
            // case nothing is pushed.
            if (null == selectedZone) { return; }
            await Navigation.PushAsync(new ResSelectPage(selectedZone.area));
        }

        /// <summary>
        /// Returns the default marker tinted with K.redcolor.
        /// </summary>
        public BitmapDescriptor ShowPinIcon(AreaCoordinates area)
        {
            return BitmapDescriptorFactory.DefaultMarker(K.redcolor);
        }
    }
}
