/*
 * Shows bus bays as pins on a Google map and fills an info overlay when a pin is tapped. When the
 * page appears it gets a GPS fix and centres the map, loads the bay list into the SensorViewModel,
 * builds one pin per bay, reports the view and attaches the click handlers. A pin tap uses the
 * pin's label to find its sensor, then fills the overlay fields and swaps pin icons. The view
 * model is the shared state: it holds the bay list, the selected zone, the last highlighted pin
 * and the user's location. Toolbar handlers change the map type or move the map to a chosen area.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using CalraRa.Helpers;
using CalraRa.Models;
using CalraRa.Models.SpacefinderModels;
using CalraRa.Service;
using CalraRa.ViewModels;

using Map = Maui.GoogleMaps.Map;
using MapSpan = Maui.GoogleMaps.MapSpan;
using MapType = Maui.GoogleMaps.MapType;
using Polygon = Maui.GoogleMaps.Polygon;
using Pin = Maui.GoogleMaps.Pin;
using Position = Maui.GoogleMaps.Position;
using PinClickedEventArgs = Maui.GoogleMaps.PinClickedEventArgs;
using BitmapDescriptorFactory = Maui.GoogleMaps.BitmapDescriptorFactory;
using PinType = Maui.GoogleMaps.PinType;
using MapClickedEventArgs = Maui.GoogleMaps.MapClickedEventArgs;
using Location = Microsoft.Maui.Devices.Sensors.Location;
using Microsoft.Maui.Devices.Sensors;
using System.Globalization;

namespace CalraRa;

public partial class MapBusBayPage : ContentPage
{
    SensorViewModel vm;
    string _title;
    IRestService _api;
    IDialogService _dialogService;

    public string curMapLocationACTION { get; set; }

    public ObservableCollection<Polygon> Polygons { get; set; }

    public MapBusBayPage()
    {
        InitializeComponent();

        _dialogService = ServiceHelper.GetService<IDialogService>();
        _api = ServiceHelper.GetService<IRestService>();

        // The view model is also the BindingContext, so the overlay fields set in Map_PinClicked
        // (ZoneName, ZoneStatus and the rest) reach the XAML through bindings.
        vm = new CalraRa.ViewModels.SensorViewModel(Navigation);
        _title = K.title_BusBays;
        BindingContext = vm;

        // Runs after InitializeComponent, because the map control only exists once the XAML has
        // been loaded.
        ApplyMapSettings();

        Settings.JumpToSelectedSensorArea = false;
    }

    /// <summary>
    /// Order matters here: the GPS fix is needed first so the centring and the distances use it,
    /// then the bay list has to be loaded before pins are built from it. The click handlers are
    /// removed before being attached, so each stays subscribed only once.
    /// </summary>
    protected async override void OnAppearing()
    {
        base.OnAppearing();
        vm.ShowLoading("Loading...");

        //this is a just in case, because sometimes shell title not being set by a child inheriting
        Title = _title;

        await GetUserGPSLocationHelper();

        await vm.GetBusBayList();

        // Refreshes sensor data only when the last check is at least a minute old. For example, a
        // last check at 10:00:00 is skipped at 10:00:59 and refreshed at 10:01:00.
        if (Settings.LastDateTimeCheckOnSensors.AddMinutes(1) <= DateTime.Now)
        {
            await _api.Sensor_LocationDataForCity("0");
        }

        CreatePins();

        RecordThatBusBaysWereViewed();

        map.PinClicked -= Map_PinClicked;
        map.MapClicked -= Map_ItselfClicked;
        map.PinClicked += Map_PinClicked;
        map.MapClicked += Map_ItselfClicked;
        vm.HideLoading();
    }

    /// <summary>
    /// Fire-and-forget: the page never waits for the report. The catch only sees errors raised
    /// while the task is being scheduled, not errors from inside it. CurrentGPSLocation is read
    /// when the task runs; when no location was found 0, 0 is sent, as the bay details page does.
    /// </summary>
    private void RecordThatBusBaysWereViewed(string viewedDescription = "Full List")
    {
        try
        {
            Task.Run(async () =>
            {
                _api.RegisterBusBayListViewed(new BusBayViewRequest(
                    Settings.UserAuthenticationToken,
                    viewedDescription ?? "unknown",
                    vm.CurrentGPSLocation?.Latitude ?? 0,
                    vm.CurrentGPSLocation?.Longitude ?? 0));
            });
        }
        catch (Exception e)
        {
        }
    }

    public void CreatePins()
    {
        MainThread.BeginInvokeOnMainThread(() =>
        {
            // Clearing first means that each OnAppearing rebuilds the pins instead of adding a
            // second copy of every bay.
            map.Pins.Clear();
            for (int x = 0; x < vm.SensorZonesList.Count; x++)
            {
                // Invariant culture makes the coordinate strings use '.' as the decimal separator
                // whatever the device culture is, so 53.35 never becomes "53,35".
                Position pos = GpsHelper.ValidateLatLng(vm.SensorZonesList[x].sensorGPSPosition.latititude.ToString(CultureInfo.InvariantCulture), vm.SensorZonesList[x].sensorGPSPosition.longitude.ToString(CultureInfo.InvariantCulture));
                Pin pin = new Pin()
                {
                    Type = PinType.Place,
                    Position = pos,
                    Label = vm.SensorZonesList[x].sensorID.ToString(),
                    Address = "",
                    Tag = vm.SensorZonesList[x].sensorID.ToString(),
                    Icon = vm.ShowPinIcon(vm.SensorZonesList[x])
                };

                map.Pins.Add(pin);
            }
        });

        // Appends the bay count in brackets, so with 12 bays the title becomes "<title> (12)". The
        // count is read on the calling thread, while the pins are built later on the main thread.
        Title = string.Format("{0} ({1})", _title, vm.SensorZonesList.Count);
    }

    private void Map_PinClicked(object sender, PinClickedEventArgs args)
    {
        // Marking the click as handled stops the map library from running its own default
        // pin-click behaviour.
        args.Handled = true;
        // Takes the first sensor whose ID text equals the pin label, or null if none matches.
        vm.selectedZone = vm.SensorZonesList.Where(x => x.sensorID.ToString().Equals(args.Pin.Label)).FirstOrDefault();

        // The view is reported with the pin label before the null check, so it is sent even when
        // no sensor matched.
        RecordThatBusBaysWereViewed(args.Pin.Label);

        if (vm.selectedZone == null)
            return;

        MainThread.BeginInvokeOnMainThread(() =>
        {
            // Tapping a different pin first restores the old pin's status icon, so only one pin is
            // shown in blue at a time. Tapping the same pin again skips this.
            if (vm.previousPin != args.Pin)
            {
                if (vm.previousPin != null && vm.previousPin.Address != null)
                {
                    Sensor previousZone = vm.SensorZonesList.Where(x => x.sensorID.ToString().Equals(vm.previousPin.Label)).FirstOrDefault();
                    if (previousZone != null) vm.previousPin.Icon = vm.ShowPinIcon(previousZone);
                }
            }

            if (!vm.ShowZoneInfoOverlay)
                vm.ShowZoneInfoOverlay = true;

            args.Pin.Icon = BitmapDescriptorFactory.DefaultMarker(K.bluecolor);

            vm.ZoneName = vm.selectedZone.sensorExtraInformation.title;
            vm.ZoneStatus = $"Status: {vm.StatusTxtHelper(vm.selectedZone.sensorStatus.isOnline, vm.selectedZone.sensorStatus.isOccupied)}";

            vm.ZoneNotes = vm.selectedZone.sensorExtraInformation.notes;

            // The distance is only recalculated when a location is known; otherwise
            // SensorDistanceKM keeps whatever value it already had.
            if (vm.CurrentGPSLocation != null)
            {
                vm.SensorDistanceKM = GpsHelper.CalculateDistanceToRegionHelper(vm.selectedZone.sensorGPSPosition.latititude, vm.selectedZone.sensorGPSPosition.longitude, vm.CurrentGPSLocation.Latitude, vm.CurrentGPSLocation.Longitude) + "KM";
            }

            // A zoneID above zero allows parking. IsNavigateToBay is always the opposite, so the
            // overlay shows exactly one of the two options.
            vm.IsAllowedPark = vm.selectedZone.sensorExtraInformation.zoneID > 0;
            vm.IsNavigateToBay = !vm.IsAllowedPark;

            // Shows the sensor type when there is no distance text, and otherwise the distance,
            // for example "Distance: 1.2KM".
            if (string.IsNullOrEmpty(vm.SensorDistanceKM))
            {
                vm.ZoneType = $"Type: {vm.selectedZone.sensorType.sensorType}";
            }
            else
            {
                vm.ZoneType = $"Distance: {vm.SensorDistanceKM ?? ""}";
            }

            vm.previousPin = args.Pin;
        });
    }



    private void Map_ItselfClicked(object sender, MapClickedEventArgs e)
    {
        vm.ShowZoneInfoOverlay = false;
    }

    /// <summary>
    /// On success the fix is stored in the view model and the map centres on it. With no fix the
    /// map centres on the fixed default position and CurrentGPSLocation is left unchanged. If the
    /// lookup throws, an empty Location is returned and the map is not moved.
    /// </summary>
    public async Task<Location> GetUserGPSLocationHelper()
    {
        try
        {
            Location location = await GpsHelper.GetLastKnownOrCurrentLocation();

            if (location != null)
            {
                vm.CurrentGPSLocation = location;
                vm.ShowMapUserLocation = true;
                MoveMapToUserGPSLocation();
            }
            else
            {
                MoveMapToDefaultLocation();
            }

            vm.HideLoading();
            return location;
        }
        catch (Exception x)
        {
            return new Location();
        }
        finally
        {
            vm.HideLoading();
        }
    }

    private void MoveMapToUserGPSLocation()
    {
        // CurrentGPSLocation must be non-null here; both callers check for that. The move is not
        // animated, unlike MoveMapToSelectedLocation.
        MapSpan mapSpan = MapSpan.FromCenterAndRadius(new Position(vm.CurrentGPSLocation.Latitude, vm.CurrentGPSLocation.Longitude), Maui.GoogleMaps.Distance.FromMiles(K.MapZoomOutFromInitialLocationInMiles));
        map.MoveToRegion(mapSpan, false);
    }

    private void MoveMapToDefaultLocation()
    {
        Location defaultLocation = K.CenterOfIreland;
        MapSpan mapSpan = MapSpan.FromCenterAndRadius(new Position(defaultLocation.Latitude, defaultLocation.Longitude), Maui.GoogleMaps.Distance.FromMiles(K.MapZoomOutFromInitialLocationInMiles));
        map.MoveToRegion(mapSpan, false);
    }

    private void ApplyMapSettings()
    {
        map.UiSettings.RotateGesturesEnabled = false;
        map.UiSettings.MapToolbarEnabled = false;

        map.UiSettings.ZoomControlsEnabled = true;
    }

    private async void tbMapType_Clicked(object sender, EventArgs e)
    {
        // The comparison ignores case. Any other non-null answer selects Street.
        string selectedMapFilter = await DisplayActionSheet("Choose Map Type", "Cancel", null, new string[] { "Hybrid", "Satellite", "Street" });

        if (selectedMapFilter != null)
        {
            if (selectedMapFilter.ToLowerInvariant().Equals("hybrid"))
                map.MapType = MapType.Hybrid;
            else if (selectedMapFilter.ToLowerInvariant().Equals("satellite"))
                map.MapType = MapType.Satellite;
            else
                map.MapType = MapType.Street;
        }

    }

    private async void tbMapLocation_Clicked(object sender, EventArgs e)
    {
        try
        {
            vm.ShowLoading("Loading...");
            SensorAreaGroupResponse list = await vm.GetSensorAreaForBusBays();

            List<string> listOptions = new List<string>();
            // "My Location" always comes first, followed by the area titles in the order the
            // service returned them.
            listOptions.Add("My Location");

            foreach (SensorArea area in list.areaList)
            {
                listOptions.Add(area.title);
            }

            string selectedMapFilter = await _dialogService.DisplayActionSheet("Move Map To", "Close", null, listOptions.ToArray());

            if (selectedMapFilter != null)
            {

                // Gives the stored choice a default of "my location" before the selection below
                // replaces it. The stored value is always lower case.
                if (string.IsNullOrEmpty(curMapLocationACTION))
                {
                    curMapLocationACTION = "my location";
                }

                if (selectedMapFilter.ToLowerInvariant().Contains("my location"))
                {
                    if (vm.CurrentGPSLocation != null) { MoveMapToUserGPSLocation(); }
                    else { MoveMapToDefaultLocation(); }
                    curMapLocationACTION = selectedMapFilter.ToLowerInvariant();
                }

                // The first area whose lower-cased title contains the selection wins. For example,
                // choosing "Cork" matches an earlier "Cork City" if that one is listed first.
                foreach (SensorArea area in list.areaList)
                {
                    if (area.title.ToLowerInvariant().Contains(selectedMapFilter.ToLowerInvariant()))
                    {
                        // The area's mapZoom is passed as the radius in miles for the map span.
                        MoveMapToSelectedLocation(area.areaGPS.latititude, area.areaGPS.longitude, area.mapZoom);
                        curMapLocationACTION = selectedMapFilter.ToLowerInvariant();
                        break;
                    }
                }
            }
        }
        catch (Exception x)
        {
            vm.CrashError(x);
        }
        finally
        {
            vm.HideLoading();
        }
    }

    /// <summary>
    /// The move is animated. With no radius given, the span has a 0.25-mile radius around the
    /// point.
    /// </summary>
    private void MoveMapToSelectedLocation(double latitude, double longitude, double miles = 0.25)
    {
        MapSpan mapSpan = MapSpan.FromCenterAndRadius(new Position(latitude, longitude), Maui.GoogleMaps.Distance.FromMiles(miles));
        map.MoveToRegion(mapSpan, true);
    }


    protected override bool OnBackButtonPressed()
    {
        // Returning true consumes the back press so the page is not popped; the flyout menu is
        // opened through the dispatcher instead.
        Dispatcher.Dispatch(() => vm.ProgrammaticallyOpenFlyoutSideMenu());
        return true;
    }


}
