/*
 * Shows accessible parking bay sensors as pins on a Google map and binds the page to a
 * SensorViewModel that it creates with the page's Navigation. Each time the page appears, it
 * locates the user or falls back to a fixed centre, loads the accessible sensor list, redraws the
 * pins and rewires the tap handlers. Tapping a pin finds its sensor by comparing the sensor ID
 * text with the pin label, fills the view model's overlay fields and recolours the earlier
 * selection. Tapping the map hides the overlay. Toolbar actions move the map to the user or a
 * named area and switch the map type, and the back button opens the side menu.
 */
using CalraRa.Controls;
using CalraRa.Helpers;
using CalraRa.Models.SpacefinderModels;
using CalraRa.Service;
using CalraRa.ViewModels;
using Maui.GoogleMaps;
using System.Globalization;

namespace CalraRa;

public partial class MapAccessibleBayPage : ContentPage
{
    IDialogService _dialogService;
    SensorViewModel vm;
    string _title;
    /// <summary>
    /// Holds the lowercased text of the last action-sheet choice that moved the map, and is set to
    /// "my location" when the first choice is made while it is empty.
    /// </summary>
    public string curMapLocationACTION { get; set; }

    public System.Collections.ObjectModel.ObservableCollection<Polygon> Polygons { get; set; }
    public MapAccessibleBayPage()
	{
		InitializeComponent();
        _dialogService = ServiceHelper.GetService<IDialogService>();

        vm = new SensorViewModel(Navigation);
        _title = K.title_AccessibleBays;
        BindingContext = vm;

        ApplyMapSettings();

        Settings.JumpToSelectedSensorArea = false;
    }


    protected override void OnDisappearing()
    {
        base.OnDisappearing();
        // The map is dimmed while the page is hidden; OnAppearing sets it back to full opacity.
        map.Opacity = .5;
    }

    protected async override void OnAppearing()
    {
        base.OnAppearing();

        vm.ShowLoading("Loading...");
        Title = _title;
        map.Opacity = 1;


        // The location is fetched before the sensor list, so the map is already centred when the
        // pins are drawn.
        await GetUserGPSLocationHelper();
        await vm.GetAccessibleSensorList();

        // CreatePins reads SensorZonesList, so it must run after GetAccessibleSensorList has
        // filled it.
        CreatePins();

        // The handlers are removed before they are added, so each tap runs them once however often
        // the page shows.
        map.PinClicked -= Map_PinClicked;
        map.MapClicked -= Map_ItselfClicked;
        map.PinClicked += Map_PinClicked;
        map.MapClicked += Map_ItselfClicked;

        vm.HideLoading();
    }


    public void CreatePins()
    {
        MainThread.BeginInvokeOnMainThread(() =>
        {
            // Pins are cleared first so that each appearance of the page rebuilds the set instead
            // of adding duplicates.
            map.Pins.Clear();
            for (int i = 0; i < vm.SensorZonesList.Count; i++)
            {
                // The coordinates are formatted with the invariant culture so the decimal
                // separator is always a dot, for example "53.35" rather than "53,35" on a comma
                // locale, before ValidateLatLng reads them.
                Position position = GpsHelper.ValidateLatLng(vm.SensorZonesList[i].sensorGPSPosition.latititude.ToString(CultureInfo.InvariantCulture), vm.SensorZonesList[i].sensorGPSPosition.longitude.ToString(CultureInfo.InvariantCulture));
                BitmapDescriptor icons = vm.ShowPinIcon(vm.SensorZonesList[i]);


                    // Label and Tag both carry the sensor ID text, and Map_PinClicked matches
                    // sensors by Label.
                    map.Pins.Add(new Maui.GoogleMaps.Pin()
                    {
                        Type = PinType.Place,
                        Position = position,
                        Label = vm.SensorZonesList[i].sensorID.ToString(),
                        Address = "",
                        Tag = vm.SensorZonesList[i].sensorID.ToString(),
                        Icon = icons
                    });
            }
        });

        // This runs at once, while the pin loop is queued on the main thread. With a title T and
        // 12 sensors, the page reads "T (12)".
        Title = string.Format("{0} ({1})", _title, vm.SensorZonesList.Count);
    }


    private void Map_PinClicked(object sender, PinClickedEventArgs args)
    {
        try
        {
            // Marking the tap as handled suppresses the map's own response to a pin tap.
            args.Handled = true;

            // The pin's label is matched against each sensor ID as text. When no sensor matches,
            // nothing on the overlay changes.
            vm.selectedZone = vm.SensorZonesList.Where(x => x.sensorID.ToString().Equals(args.Pin.Label)).FirstOrDefault();
            if (vm.selectedZone == null) { return; }

            MainThread.BeginInvokeOnMainThread(() =>
            {
                // The earlier pin gets its status icon back only when a different pin had been
                // selected. Pins built here have an empty, non-null Address.
                if (vm.previousPin != args.Pin && vm.previousPin != null && vm.previousPin.Address != null)
                {
                    Sensor? newsensor = vm.SensorZonesList.Where(x => x.sensorID.ToString().Equals(vm.previousPin.Label)).FirstOrDefault();
                    // If the previous pin's sensor is gone from the list, its icon is left as it
                    // is and the tapped pin is still selected.
                    if (newsensor != null) { vm.previousPin.Icon = vm.ShowPinIcon(newsensor); }
                }

                if (!vm.ShowZoneInfoOverlay)
                {
                    vm.ShowZoneInfoOverlay = true;
                }

                // The selected pin is shown with a blue default marker until another pin is
                // tapped.
                args.Pin.Icon = BitmapDescriptorFactory.DefaultMarker(K.bluecolor);

                vm.ZoneName = vm.selectedZone.sensorExtraInformation.title;
                vm.ZoneStatus = string.Format("Status: {0}", vm.StatusTxtHelper(vm.selectedZone.sensorStatus.isOnline, vm.selectedZone.sensorStatus.isOccupied));
                vm.ZoneNotes = vm.selectedZone.sensorExtraInformation.notes;


                // Without a known location, SensorDistanceKM keeps the value it held from an
                // earlier tap.
                if (vm.CurrentGPSLocation != null)
                {
                    vm.SensorDistanceKM = GpsHelper.CalculateDistanceToRegionHelper(vm.selectedZone.sensorGPSPosition.latititude, vm.selectedZone.sensorGPSPosition.longitude, vm.CurrentGPSLocation.Latitude, vm.CurrentGPSLocation.Longitude) + "KM";
                }

                // A zone ID above zero means parking is allowed. IsNavigateToBay is always the
                // opposite, so exactly one of the two flags is true.
                vm.IsAllowedPark = (vm.selectedZone.sensorExtraInformation.zoneID > 0);
                vm.IsNavigateToBay = !vm.IsAllowedPark;


                // The type is shown only when no distance text exists; otherwise the distance
                // replaces it.
                if (string.IsNullOrEmpty(vm.SensorDistanceKM))
                {
                    vm.ZoneType = string.Format("Type: {0}", vm.selectedZone.sensorType.sensorType);
                }
                else
                {
                    vm.ZoneType = string.Format("Distance: {0}", vm.SensorDistanceKM ?? "");
                }

                // The pin is remembered so the next tap can restore its icon.
                vm.previousPin = args.Pin;
            });
        }

        catch (Exception ex)
        {
            // Errors are only written to the console, so a failed tap leaves the overlay as it
            // was.
            System.Console.WriteLine("##Error===================================================");
            System.Console.WriteLine(ex.Message);
            System.Console.WriteLine("=========================================================##");
        }

    }



    /// <summary>
    /// When anywhere in map is cliked
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void Map_ItselfClicked(object sender, MapClickedEventArgs e)
    {
        try
        {
            //hide the zone info overlay
            vm.ShowZoneInfoOverlay = false;
        }

        catch (Exception ex)
        {
            System.Console.WriteLine("##Error===================================================");
            System.Console.WriteLine(ex.Message);
            System.Console.WriteLine("=========================================================##");
        }

    }



    /// <summary>
    /// The user is located and the map is centred on them, or on the default location when none is
    /// found.
    /// </summary>
    public async Task<Microsoft.Maui.Devices.Sensors.Location?> GetUserGPSLocationHelper()
    {
        try
        {
            Microsoft.Maui.Devices.Sensors.Location? location = await GpsHelper.GetLastKnownOrCurrentLocation();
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

            // HideLoading runs here and again in finally, so the indicator is hidden on every
            // path.
            vm.HideLoading();
            return location;

        }
        catch (Exception)
        {
            // On an exception, a new Location is returned instead of null, and the map is not
            // moved.
            return new Microsoft.Maui.Devices.Sensors.Location();
        }
        finally
        {
            vm.HideLoading();
        }
    }


    private void MoveMapToUserGPSLocation()
    {
        // The radius comes from a fixed setting and the move is not animated.
        MapSpan span = MapSpan.FromCenterAndRadius(new Maui.GoogleMaps.Position(vm.CurrentGPSLocation.Latitude, vm.CurrentGPSLocation.Longitude), Distance.FromMiles(K.MapZoomOutFromInitialLocationInMiles));
        this.map.MoveToRegion(span, false);
    }


    private void MoveMapToDefaultLocation()
    {
        // Used when the device gives no location.
        Microsoft.Maui.Devices.Sensors.Location location = K.CenterOfIreland;
        MapSpan span = MapSpan.FromCenterAndRadius(new Position(location.Latitude, location.Longitude), Distance.FromMiles(K.MapZoomOutFromInitialLocationInMiles));
        this.map.MoveToRegion(span, false);
    }


    private void ApplyMapSettings()
    {
        map.UiSettings.RotateGesturesEnabled = false;
        map.UiSettings.MapToolbarEnabled = false;
        map.UiSettings.ZoomControlsEnabled = true;
    }

    private async void tbMapLocation_Clicked(object sender, EventArgs e)
    {
        try
        {

            vm.ShowLoading("Loading...");

            // The area list is fetched again on every toolbar tap.
            SensorAreaGroupResponse details = await vm.GetSensorAreaForAccessibleBays();

            //Show Sheet
            List<string> buttons = new List<string>();
            // "My Location" is always the first option, followed by one entry per area title.
            buttons.Add("My Location");

            foreach (var item in details.areaList)
            {
                buttons.Add(item.title);
            }

            string btnclicked = null;

            btnclicked = await _dialogService.DisplayActionSheet("Move Map To", "Close", null, buttons.ToArray());
            if (btnclicked != null)
            {
                // The first choice made initialises the stored action.
                if (string.IsNullOrEmpty(curMapLocationACTION)) { curMapLocationACTION = "my location"; }

                // Matching is case-insensitive and by containment, so any choice whose text
                // contains "my location" recentres the map.
                if ((btnclicked.ToLowerInvariant().Contains("my location")))
                {
                    if (vm.CurrentGPSLocation != null) { MoveMapToUserGPSLocation(); }
                    else { MoveMapToDefaultLocation(); }
                    curMapLocationACTION = btnclicked.ToLowerInvariant();
                }


                // Every choice, "My Location" included, is also compared with the area titles. The
                // first title that contains the chosen text wins, and the loop stops there.
                foreach (var item in details.areaList)
                {
                    if ((item.title.ToLowerInvariant().Contains(btnclicked.ToLowerInvariant())))
                    {
                        // The area's mapZoom value is used as the radius in miles.
                        MoveMapToSelectedLocation(item.areaGPS.latititude, item.areaGPS.longitude, item.mapZoom);
                        curMapLocationACTION = btnclicked.ToLowerInvariant();
                        break;
                    }
                }
            }
        }
        catch (Exception ex)
        {
            vm.CrashError(ex);
        }
        finally
        {
            vm.HideLoading();
        }
    }


    /// <summary>
    /// Unlike the other moves, this one is animated. The radius defaults to a quarter mile.
    /// </summary>
    private void MoveMapToSelectedLocation(double latitude, double longitude, double miles = .25)
    {
        MapSpan span = MapSpan.FromCenterAndRadius(new Maui.GoogleMaps.Position(latitude, longitude), Distance.FromMiles(miles));
        this.map.MoveToRegion(span, true);
    }

    private async void tbMapType_Clicked(object sender, EventArgs e)
    {
        string btnclicked = null;

        btnclicked = await this.DisplayActionSheet("Choose Map Type", "Cancel", null, "Hybrid", "Satellite", "Street");
        if (btnclicked != null)
        {
            // Any other non-null answer sets the street map.
            if (btnclicked.ToLowerInvariant().Equals("hybrid")) { map.MapType = MapType.Hybrid; }
            else if (btnclicked.ToLowerInvariant().Equals("satellite")) { map.MapType = MapType.Satellite; }
            else { map.MapType = MapType.Street; }
        }
    }


    protected override bool OnBackButtonPressed()
    {
        // The menu is opened through the dispatcher rather than inside the back-button call.
        this.Dispatcher.Dispatch(() =>
        {
            vm.ProgrammaticallyOpenFlyoutSideMenu();
        });
        // Returning true consumes the back press, so the page is never popped from here.
        return true;
    }
}
