/*
 * Shows EV charging sensors as pins on a Google map, with an info overlay for the tapped pin. On
 * each appearance it centres the map on the user's GPS position or a fixed default. It then loads
 * the EV sensor list through the view model, refreshes city sensor data through the REST service
 * when the last check is a minute old, rebuilds the pins and attaches the map handlers. A pin tap
 * finds its sensor by the pin label, which holds the sensor ID, restores the previously
 * highlighted pin's icon and fills the view model's overlay fields. Toolbar handlers switch the
 * map type and move the map to a chosen area.
 */
using System;
using System.Collections.ObjectModel;

using Maui.GoogleMaps;

using CalraRa.Controls;
using CalraRa.Helpers;
using CalraRa.Models.SpacefinderModels;
using CalraRa.Service;
using CalraRa.ViewModels;
using System.Globalization;

namespace CalraRa;

public partial class MapEVChargingPage : ContentPage
{
    /// <summary>
    /// Shared state for every handler: the sensor list, selected zone, previous pin and overlay
    /// fields, and also the page's BindingContext.
    /// </summary>
    SensorViewModel vm;
    string _title;
    /// <summary>
    /// Lower-cased text of the last chosen map destination, defaulting to "my location".
    /// </summary>
    public string curMapLocationACTION { set; get; }
    IRestService _api;
    IDialogService _dialogService;
    public ObservableCollection<Polygon> Polygons { get; set; }

    public MapEVChargingPage()
	{
		InitializeComponent();
        _dialogService = ServiceHelper.GetService<IDialogService>();
        _api = ServiceHelper.GetService<IRestService>();
        vm = new SensorViewModel(Navigation);
        _title = K.title_EVChargingBays;
		BindingContext = vm;
        // Must follow InitializeComponent, which creates the named map control.
        ApplyMapSettings();
        Settings.JumpToSelectedSensorArea = false;
    }

    protected async override void OnAppearing()
    {
        base.OnAppearing();
        vm.ShowLoading("Loading...");
        Title = _title;
        // Runs first so vm.CurrentGPSLocation is set before pins can be tapped and distances
        // computed.
        await GetUserGPSLocationHelper();
        await vm.GetEVSensorList();
        // If the last check was at 10:00:00, the refresh runs on any appearance from 10:01:00
        // onward.
        if (Settings.LastDateTimeCheckOnSensors.AddMinutes(1) <= DateTime.Now)
        {
            await _api.Sensor_LocationDataForCity("0");
        }
        CreatePins();

        // These handlers are removed before they are attached, so returning to the page does not
        // add them again.
        map.PinClicked -= Map_PinClicked;
        map.MapClicked -= Map_ItselfClicked;
        map.PinClicked += Map_PinClicked;
        map.MapClicked += Map_ItselfClicked;

        vm.HideLoading();
    }

    public void CreatePins()
    {
        // Pin changes are queued to the main thread, so Title below may update before the pins
        // appear; both read the same list count.
        MainThread.BeginInvokeOnMainThread(() =>
        {
            map.Pins.Clear();
            for (var i = 0; i < vm.SensorZonesList.Count; i++)
            {
                // Invariant culture keeps '.' as the decimal separator whatever the device locale,
                // so 53.35 is not passed as "53,35".
                var position = GpsHelper.ValidateLatLng(vm.SensorZonesList[i].sensorGPSPosition.latititude.ToString(CultureInfo.InvariantCulture), vm.SensorZonesList[i].sensorGPSPosition.longitude.ToString(CultureInfo.InvariantCulture));
                // Label and Tag both carry the sensor ID; Map_PinClicked matches sensors on Label.
                map.Pins.Add(new Pin()
                {
                    Type = PinType.Place,
                    Position = position,
                    Label = vm.SensorZonesList[i].sensorID.ToString(),
                    Address = "",
                    Tag = vm.SensorZonesList[i].sensorID.ToString(),
                    Icon = vm.ShowPinIcon(vm.SensorZonesList[i])
                });
            }
        });
        // With 12 sensors the title becomes the base title followed by " (12)".
        Title = string.Format("{0} ({1})", _title, vm.SensorZonesList.Count);
    }

    private void Map_PinClicked(object sender, PinClickedEventArgs args)
    {
        // Marks the tap as handled so the map's default pin-tap behaviour does not also run.
        args.Handled = true;
        // With no matching sensor the handler returns with selectedZone left null and the overlay
        // unchanged.
        vm.selectedZone = vm.SensorZonesList.Where(x => x.sensorID.ToString().Equals(args.Pin.Label)).FirstOrDefault();
        if (vm.selectedZone == null)
        {
            return;
        }
        MainThread.BeginInvokeOnMainThread(() =>
        {
            // Only a different, earlier pin gets its status icon back; tapping the same pin again
            // keeps it blue.
            if (vm.previousPin != args.Pin && vm.previousPin != null && vm.previousPin.Address != null)
            {
                var previousSensor = vm.SensorZonesList.Where(x => x.sensorID.ToString().Equals(vm.previousPin.Label)).FirstOrDefault();
                if (previousSensor != null)
                {
                    vm.previousPin.Icon = vm.ShowPinIcon(previousSensor);
                }
            }

            if (vm.ShowZoneInfoOverlay == false)
            {
                vm.ShowZoneInfoOverlay = true;
            }

            args.Pin.Icon = BitmapDescriptorFactory.DefaultMarker(K.bluecolor);

            vm.ZoneName = vm.selectedZone.sensorExtraInformation.title;
            vm.ZoneStatus = $"Status: {vm.StatusTxtHelper(vm.selectedZone.sensorStatus.isOnline, vm.selectedZone.sensorStatus.isOccupied)}";
            vm.ZoneNotes = vm.selectedZone.sensorExtraInformation.notes;

            // Without a GPS fix the distance is not recomputed, so SensorDistanceKM keeps any
            // earlier value, which decides the Type versus Distance text below.
            if (vm.CurrentGPSLocation != null)
            {
                vm.SensorDistanceKM = GpsHelper.CalculateDistanceToRegionHelper(vm.selectedZone.sensorGPSPosition.latititude,
                                                                                                    vm.selectedZone.sensorGPSPosition.longitude,
                                                                                                    vm.CurrentGPSLocation.Latitude,
                                                                                                    vm.CurrentGPSLocation.Longitude).ToString() + "KM";
            }
            // A zone ID above zero offers parking, otherwise navigation; the two flags are always
            // opposites.
            vm.IsAllowedPark = vm.selectedZone.sensorExtraInformation.zoneID > 0;
            vm.IsNavigateToBay = !vm.IsAllowedPark;
            if (string.IsNullOrEmpty(vm.SensorDistanceKM))
            {
                vm.ZoneType = $"Type: {vm.selectedZone.sensorType.sensorType}";
            }
            else
            {
                vm.ZoneType = $"Distance: {vm.SensorDistanceKM ?? ""}";
            }
            // Kept so the next tap on another pin can restore this pin's icon.
            vm.previousPin = args.Pin;
        });
    }

    /// <summary>
    /// Tapping empty map only hides the overlay; the highlighted pin keeps its blue icon.
    /// </summary>
    private void Map_ItselfClicked(object sender, MapClickedEventArgs e)
    {
        vm.ShowZoneInfoOverlay = false;
    }

    /// <summary>
    /// Returns the found location, or null when none is available; on an exception it returns an
    /// empty Location. The loading indicator is hidden on every path.
    /// </summary>
    public async Task<Microsoft.Maui.Devices.Sensors.Location> GetUserGPSLocationHelper()
    {
        try
        {
            var location = await GpsHelper.GetLastKnownOrCurrentLocation();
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
        catch (Exception)
        {
            return new Microsoft.Maui.Devices.Sensors.Location();
        }
        finally
        {
            vm.HideLoading();
        }
    }

    private void MoveMapToUserGPSLocation()
    {
        // Radius comes from K.MapZoomOutFromInitialLocationInMiles and the move is not animated.
        MapSpan mapSpan = MapSpan.FromCenterAndRadius(new Position(vm.CurrentGPSLocation.Latitude, vm.CurrentGPSLocation.Longitude), Distance.FromMiles(K.MapZoomOutFromInitialLocationInMiles));
        map.MoveToRegion(mapSpan, false);
    }

    private void MoveMapToDefaultLocation()
    {
        var defaultLocation = K.CenterOfIreland;
        var position = new Position(defaultLocation.Latitude, defaultLocation.Longitude); // Latitude, Longitude
        MapSpan mapSpan = MapSpan.FromCenterAndRadius(new Position(position.Latitude, position.Longitude), Distance.FromMiles(K.MapZoomOutFromInitialLocationInMiles));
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
        string action = await DisplayActionSheet("Choose Map Type", "Cancel", null, "Hybrid", "Satellite", "Street");
        if (action != null)
        {
            // Hybrid and Satellite are matched case-insensitively; every other non-null answer
            // sets Street.
            if (action.ToLowerInvariant().Equals("hybrid"))
            {
                map.MapType = Maui.GoogleMaps.MapType.Hybrid;
            }
            else if (action.ToLowerInvariant().Equals("satellite"))
            {
                map.MapType = Maui.GoogleMaps.MapType.Satellite;
            }
            else
            {
                map.MapType = Maui.GoogleMaps.MapType.Street;
            }
        }
    }

    private async void tbMapLocation_Clicked(object sender, EventArgs e)
    {
        try
        {
            vm.ShowLoading("Loading...");
            var list = await vm.GetSensorAreaForEVCharging();
            var actionSheetList = new List<string>();
            // "My Location" comes first, followed by the area titles in list order.
            actionSheetList.Add("My Location");
            foreach (var area in list.areaList)
            {
                actionSheetList.Add(area.title);
            }
            var action = await _dialogService.DisplayActionSheet("Move Map To", "Close", null, actionSheetList.ToArray());
            if (action != null)
            {
                if (string.IsNullOrEmpty(curMapLocationACTION))
                {
                    curMapLocationACTION = "my location";
                }
                // After a "My Location" move, the area loop below still runs with the same text.
                if (action.ToLowerInvariant().Contains("my location"))
                {
                    if (vm.CurrentGPSLocation != null) { MoveMapToUserGPSLocation(); }
                    else { MoveMapToDefaultLocation(); }
                    curMapLocationACTION = action.ToLowerInvariant();
                }
                foreach (var area in list.areaList)
                {
                    // The match is a substring test, so with areas "Dublin North" then "Dublin",
                    // choosing "Dublin" moves to "Dublin North", the first title containing it.
                    if (area.title.ToLowerInvariant().Contains(action.ToLowerInvariant()))
                    {
                        // Uses the area's own mapZoom as the radius in miles, with animation.
                        MoveMapToSelectedLocation(area.areaGPS.latititude, area.areaGPS.longitude, area.mapZoom);
                        curMapLocationACTION = action.ToLowerInvariant();
                        break;
                    }
                }
            }
        }
        catch (Exception ex)
        {
            // Any failure while loading areas or moving the map goes to vm.CrashError, and the
            // finally block still hides the loading indicator.
            vm.CrashError(ex);
        }
        finally
        {
            vm.HideLoading();
        }
    }

    /// <summary>
    /// The radius defaults to 0.25 miles when none is given, and the move is animated.
    /// </summary>
    private void MoveMapToSelectedLocation(double latitude, double longitude, double miles = .25)
    {
        MapSpan mapSpan = MapSpan.FromCenterAndRadius(new Position(latitude, longitude), Distance.FromMiles(miles));
        map.MoveToRegion(mapSpan, true);
    }

    protected override bool OnBackButtonPressed()
    {
        // Opens the side menu through the dispatcher; returning true keeps this page instead of
        // navigating back.
        Dispatcher.Dispatch(() =>
        {
            vm.ProgrammaticallyOpenFlyoutSideMenu();
        });

        return true;
    }
}
