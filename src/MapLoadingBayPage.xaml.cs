/*
 * Shows loading bays as pins on a map, plus a detail overlay for the tapped bay, all through a
 * SensorViewModel that holds the bay list, the selected bay, the last tapped pin and the user's
 * location. Each appearance finds the user's position and centres the map, reloads the bay list,
 * rebuilds the pins and logs a list view in the background. Tapping a pin fills the overlay fields
 * from the matching bay and resets the previous pin's icon, while tapping the map hides the
 * overlay. Toolbar handlers switch the map type or move the map to a chosen area.
 */
using CalraRa.Controls;
using CalraRa.Extensions;
using CalraRa.Helpers;
using CalraRa.Models.SpacefinderModels;
using Maui.GoogleMaps;
using CalraRa.ViewModels;
using static CalraRa.K;
using CalraRa.Service;
using static CalraRa.Service.ServiceHelper;
using System.Collections.ObjectModel;
using System.Globalization;

namespace CalraRa;

public partial class MapLoadingBayPage : ContentPage
{
    /// <summary>
    /// Also set as BindingContext, so the overlay values that the click handlers assign show up
    /// through the page's bindings.
    /// </summary>
    private SensorViewModel vm;
    /// <summary>
    /// Base page title; CreatePins appends the bay count, so 12 bays give this title followed by
    /// "(12)".
    /// </summary>
    private string _title;
    private IRestService _api;
    private IDialogService _dialogService;
    /// <summary>
    /// Last place picked from the location menu, lower-cased; it becomes "my location" when it is
    /// still empty at the first pick.
    /// </summary>
    public string curMapLocationACTION { get; set; }
    public ObservableCollection<Polygon> Polygons { get; set; }

    public MapLoadingBayPage()
    {
        InitializeComponent();

        _api = GetService<IRestService>();
        _dialogService = GetService<IDialogService>();


        vm = new SensorViewModel(Navigation);
        _title = K.title_LoadingBays;
        BindingContext = vm;

        //apply map settings
        ApplyMapSettings();

        Settings.JumpToSelectedSensorArea = false;
    }

    /// <summary>
    /// The handlers are detached before being added on every appearance, so a page shown twice raises
    /// each pin click once. Pins are cleared before they are added again.
    /// </summary>
    protected async override void OnAppearing()
    {
        base.OnAppearing();

        // GetUserGPSLocationHelper hides the indicator again when it returns, so the list fetch
        // and pin creation below run without it.
        vm.ShowLoading("Loading...");
        // The location is looked up first, so CurrentGPSLocation is set before the view is
        // recorded and before a pin tap computes a distance.
        await GetUserGPSLocationHelper();
        Title = _title;

        // The bay list must load before CreatePins, which reads SensorZonesList. Sensor locations
        // are then refreshed only when the last check is at least a minute old, e.g. a last check
        // at 10:00 allows a refresh from 10:01.
        await vm.GetLoadingBayList();

        //refresh the sensor locations, so that the map is update to-date
        if (Settings.LastDateTimeCheckOnSensors.AddMinutes(1) <= DateTime.Now)
            await _api.Sensor_LocationDataForCity("0");

        CreatePins();

        //Register this page is shown
        RecordThatLoadingBaysWereViewed();

        //setup handlers for clicks
        map.PinClicked -= Map_PinClicked;
        map.MapClicked -= Map_ItselfClicked;
        map.PinClicked += Map_PinClicked;
        map.MapClicked += Map_ItselfClicked;

        vm.HideLoading();
    }


    /// <summary>
    /// The request runs on a background task and is not awaited, so a failure inside it never
    /// reaches this catch. CurrentGPSLocation is read inside the task; when no location was found
    /// 0, 0 is sent, as the bay details page does.
    /// </summary>
    private void RecordThatLoadingBaysWereViewed(string viewedDescription = "Full List")
    {
        try
        {
            Task.Run(async () =>
            {
                // OnAppearing sends the default "Full List" and Map_PinClicked sends the tapped
                // pin's label; a null description goes out as "unknown".
                _api.RegisterLoadingBayListViewed(new LoadingBayViewRequest(Settings.UserAuthenticationToken, viewedDescription ?? "unknown", vm.CurrentGPSLocation?.Latitude ?? 0, vm.CurrentGPSLocation?.Longitude ?? 0));
            });
        }
        catch (Exception) { }

    }

    public void CreatePins()
    {
        // Pins change on the main thread, but the title below is set without waiting for this
        // block.
        MainThread.BeginInvokeOnMainThread(() =>
        {
            map.Pins.Clear();
            for (int i = 0; i < vm.SensorZonesList.Count; i++)
            {
                // Coordinates pass through invariant-culture strings, so a device culture with a
                // comma decimal separator does not alter the text ValidateLatLng receives.
                var position = GpsHelper.ValidateLatLng(vm.SensorZonesList[i].sensorGPSPosition.latititude.ToString(CultureInfo.InvariantCulture), vm.SensorZonesList[i].sensorGPSPosition.longitude.ToString(CultureInfo.InvariantCulture));

                // Label and Tag both hold the sensor ID, and Map_PinClicked finds bays by Label,
                // so changing it breaks selection. Address is an empty string, which the
                // previous-pin check needs to be non-null.
                map.Pins.Add(new Pin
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

        Title = $"{_title} ({vm.SensorZonesList.Count})";
    }

    private void Map_PinClicked(object sender, PinClickedEventArgs args)
    {
        // Marking the click handled stops the map's default pin handling.
        args.Handled = true;

        // The bay is found by comparing its sensor ID text with the pin label; when none matches,
        // the view is still recorded but nothing else changes.
        vm.selectedZone = vm.SensorZonesList.Where(x => x.sensorID.ToString().Equals(args.Pin.Label)).FirstOrDefault();

        //Register this page is shown
        RecordThatLoadingBaysWereViewed(args.Pin.Label);

        if (vm.selectedZone == null)
            return;

        MainThread.BeginInvokeOnMainThread(() =>
        {
            // Deselect the previous pin
            if (vm.previousPin != args.Pin && vm.previousPin != null && vm.previousPin.Address != null)
            {
                // The previously tapped pin gets its normal icon back from its own bay, looked up
                // by label; tapping the same pin again skips this.
                var selectedPin = vm.SensorZonesList.Where(x => x.sensorID.ToString().Equals(vm.previousPin.Label)).FirstOrDefault();
                if (selectedPin != null) vm.previousPin.Icon = vm.ShowPinIcon(selectedPin);
            }

            if (vm.ShowZoneInfoOverlay == false) vm.ShowZoneInfoOverlay = true;

            // The tapped pin stays blue until another pin is tapped.
            args.Pin.Icon = BitmapDescriptorFactory.DefaultMarker(K.bluecolor);
            vm.ZoneName = vm.selectedZone.sensorExtraInformation.title;
            vm.ZoneStatus = $"Status: {vm.StatusTxtHelper(vm.selectedZone.sensorStatus.isOnline, vm.selectedZone.sensorStatus.isOccupied)}";
            vm.ZoneNotes = vm.selectedZone.sensorExtraInformation.notes;
            // The distance is set only when a location is known and is not cleared otherwise, so
            // it can keep the value from an earlier tap.
            if (vm.CurrentGPSLocation != null)
            {
                vm.SensorDistanceKM = GpsHelper.CalculateDistanceToRegionHelper(vm.selectedZone.sensorGPSPosition.latititude, vm.selectedZone.sensorGPSPosition.longitude, vm.CurrentGPSLocation.Latitude, vm.CurrentGPSLocation.Longitude).ToString() + $"KM";
            }

            // IsAllowedPark and IsNavigateToBay are always opposites: zone ID 5 gives true and
            // false, zone ID 0 gives false and true.
            vm.IsAllowedPark = vm.selectedZone.sensorExtraInformation.zoneID > 0;
            vm.IsNavigateToBay = !vm.IsAllowedPark;
            // The type line shows the distance when one is known, else the sensor type; a distance
            // of 2.3 gives "Distance: 2.3KM".
            if (string.IsNullOrEmpty(vm.SensorDistanceKM)) vm.ZoneType = $"Type: {vm.selectedZone.sensorType.sensorType}";
            else vm.ZoneType = $"Distance: {vm.SensorDistanceKM ?? ""}";


            // Kept so the next tap can reset this pin's icon.
            vm.previousPin = args.Pin;
        });
    }

    private void Map_ItselfClicked(object sender, MapClickedEventArgs e)
    {
        vm.ShowZoneInfoOverlay = false;
    }

    public async Task<Microsoft.Maui.Devices.Sensors.Location> GetUserGPSLocationHelper()
    {
        try
        {
            // A found location is stored and centres the map; with none, the map centres on the
            // default location from K.
            var gpsLocation = await GpsHelper.GetLastKnownOrCurrentLocation();
            if (gpsLocation != null)
            {
                //set global location
                vm.CurrentGPSLocation = gpsLocation;
                vm.ShowMapUserLocation = true;

                //Move Map to users GPS position
                MoveMapToUserGPSLocation();
            }
            else
            {
                //move map to default location (center of ireland)
                MoveMapToDefaultLocation();
            }

            vm.HideLoading();
            return gpsLocation;
        }
        catch (Exception)
        {
            // On an exception an empty Location is returned, not null, the map is not moved, and
            // CurrentGPSLocation keeps its previous value.
            return new Microsoft.Maui.Devices.Sensors.Location();
        }
        finally { vm.HideLoading(); }
    }

    private void MoveMapToUserGPSLocation()
    {
        if (vm.CurrentGPSLocation == null)
        {
            MoveMapToDefaultLocation();
            return;
        }
        // Shows a radius of K.MapZoomOutFromInitialLocationInMiles around the user, moved without
        // animation.
        var VirtualDrivingRange = MapSpan.FromCenterAndRadius(new Position(vm.CurrentGPSLocation.Latitude, vm.CurrentGPSLocation.Longitude), Distance.FromMiles(K.MapZoomOutFromInitialLocationInMiles));
        map.MoveToRegion(VirtualDrivingRange, false);
    }

    private void MoveMapToDefaultLocation()
    {
        var CenterOfIreland = K.CenterOfIreland;
        var VirtualDrivingRange = MapSpan.FromCenterAndRadius(new Position(CenterOfIreland.Latitude, CenterOfIreland.Longitude), Distance.FromMiles(K.MapZoomOutFromInitialLocationInMiles));
        map.MoveToRegion(VirtualDrivingRange, false);
    }

    #region [Settings]
    private void ApplyMapSettings()
    {
        map.UiSettings.RotateGesturesEnabled = false;
        map.UiSettings.MapToolbarEnabled = false;
        map.UiSettings.ZoomControlsEnabled = true;
    }

    #endregion

    #region [Map Options]
    private async void tbMapType_Clicked(object sender, EventArgs e)
    {
        var json = await DisplayActionSheet(
                                   "Choose Map Type",
                                   "Cancel",
                                   null,
                                   "Hybrid",
                                   "Satellite",
                                   "Street"
                                   );

        // Null leaves the map type unchanged; the text is compared case-insensitively, and
        // anything other than hybrid or satellite sets Street.
        if (json != null)
        {
            if (json.ToLowerInvariant().Equals("hybrid"))
                map.MapType = MapType.Hybrid;
            else if (json.ToLowerInvariant().Equals("satellite"))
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

            // The area list is fetched each time the menu opens; ConfigureAwait(true) keeps the
            // rest of the handler on the UI context.
            var list = await vm.GetSensorAreaForLoadingBays().ConfigureAwait(true);

            var arr = new List<string>();
            // "My Location" is always the first choice, followed by area titles in list order.
            arr.Add("My Location");
            foreach (var item in list.areaList)
            {
                arr.Add(item.title);
            }

            string result = await _dialogService.DisplayActionSheet("Move Map To", "Close", null, arr.ToArray());

            if (result != null)
            {
                if (string.IsNullOrEmpty(curMapLocationACTION))
                    curMapLocationACTION = "my location";

                //Set default location
                if (result.ToLowerInvariant().Contains("my location"))
                {
                    // After recentring on the user, the loop below still runs, so an area whose
                    // title contains "my location" also moves the map.
                    MoveMapToUserGPSLocation();
                    curMapLocationACTION = result.ToLowerInvariant();
                }

                foreach (var item in list.areaList)
                {
                    // An area matches when its title contains the chosen text, ignoring case; the
                    // first match moves the map with its own zoom radius and ends the handler.
                    if (item.title.ToLowerInvariant().Contains(result.ToLowerInvariant()))
                    {
                        MoveMapToSelectedLocation(item.areaGPS.latititude, item.areaGPS.longitude, item.mapZoom);
                        curMapLocationACTION = result.ToLowerInvariant();
                        return;
                    }

                }
            }
        }
        catch (Exception error_ex)
        {
            // Failures go to the view model, and finally hides the indicator on every path.
            vm.CrashError(error_ex);
        }
        finally
        {
            vm.HideLoading();
        }
    }

    private void MoveMapToSelectedLocation(double latitude, double longitude, double miles = 0.25)
    {
        // Unlike the start-up moves, this one animates; the radius is a quarter mile unless a zoom
        // is given.
        var VirtualDrivingRange = MapSpan.FromCenterAndRadius(new Position(latitude, longitude), Distance.FromMiles(miles));
        map.MoveToRegion(VirtualDrivingRange, true);
    }
    #endregion

    protected override bool OnBackButtonPressed()
    {
        // Returning true consumes the back press, so the page stays and the flyout menu is opened
        // through the dispatcher instead.
        Dispatcher.Dispatch(() =>
        {
            vm.ProgrammaticallyOpenFlyoutSideMenu();
        });

        return true;
    }
}
