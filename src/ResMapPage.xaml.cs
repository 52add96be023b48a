/*
 * Shows reservation areas as pins on a Google map, with a detail overlay for the tapped pin. Each
 * time the page appears it finds the user's location or falls back to a fixed centre, loads the
 * area list through the view model, rebuilds the pins and rewires the pin and map tap handlers. A
 * pin tap looks up its area by label, restores the previous pin's icon, marks the tapped pin blue
 * and fills the overlay fields. The view model holds the shared state: the area list, the selected
 * zone, the previous pin and the overlay flag.
 */
using Maui.GoogleMaps;
using CalraRa.Helpers;
using CalraRa.ViewModels;
using System.Collections.ObjectModel;
using System.Globalization;
using static CalraRa.K;

namespace CalraRa;

public partial class ResMapPage : ContentPage
{
    /// <summary>
    /// Created with this page's Navigation and also used as the BindingContext, so the XAML
    /// bindings and these handlers share the same state.
    /// </summary>
    MasterReservationViewModel vm;
    /// <summary>
    /// Base title; CreatePins appends the pin count to it, e.g. five areas give "Reservations (5)"
    /// if the constant reads that way.
    /// </summary>
    string _title;
    public ObservableCollection<Polygon> Polygons { get; set; }

    public ResMapPage()
    {
        InitializeComponent();
        vm = new MasterReservationViewModel(Navigation);
        _title = K.title_Reservations;
        BindingContext = vm;
        // Runs after InitializeComponent because the map control is created by the XAML.
        ApplyMapSettings();
    }

    protected override async void OnAppearing()
    {
        base.OnAppearing();

        vm.ShowLoading("Loading...");
        Title = _title;
        await GetUserGPSLocationHelper();
        await vm.GetReservationAreaList();
        CreatePins();
        // OnAppearing runs on every return to the page, so each handler is removed before being
        // added; without this each visit would add another call per tap.
        map.PinClicked -= Map_PinClicked;
        map.MapClicked -= Map_ItselfClicked;
        map.PinClicked += Map_PinClicked;
        map.MapClicked += Map_ItselfClicked;
        vm.HideLoading();
    }

    public void CreatePins()
    {
        // Pins are replaced on the main thread; the title below uses the list count, so it matches
        // the number of pins added.
        MainThread.BeginInvokeOnMainThread(() =>
        {
            map.Pins.Clear();
            for (int i = 0; i < vm.ReservationLocationList.Count; i++)
            {
                var pinLocation = GpsHelper.ValidateLatLng(vm.ReservationLocationList[i].coordinates.latitude.ToString(), vm.ReservationLocationList[i].coordinates.longitude.ToString());

                map.Pins.Add(new Pin
                {
                    Type = PinType.Place,
                    Position = new Position(pinLocation.Latitude, pinLocation.Longitude),
                    Label = vm.ReservationLocationList[i].area.areaName.ToString(),
                    Address = "",
                    Tag = vm.ReservationLocationList[i].area.areaName.ToString(),
                    Icon = vm.ShowPinIcon(vm.ReservationLocationList[i])
                });
            }
        });

        Title = $"{_title} ({vm.ReservationLocationList.Count})";
    }

    private void Map_PinClicked(object sender, PinClickedEventArgs args)
    {
        // Marks the tap as handled so the map's default pin-click behaviour does not also run.
        args.Handled = true;

        // No matching area leaves the overlay and icons untouched.
        vm.selectedZone = vm.ReservationLocationList.Where(x => x.area.areaName.ToString().Equals(args.Pin.Label)).FirstOrDefault();

        if (vm.selectedZone == null)
            return;


        //If previous pin is a different one, change its icon back
        if (vm.previousPin != args.Pin && vm.previousPin != null && vm.previousPin.Address != null)
        {
            // The previous pin's normal icon is rebuilt from its zone. If that zone is no longer
            // in the list, its icon is left as it is and the tapped pin is still selected.
            var prevZone = vm.ReservationLocationList.Where(x => x.area.areaName.ToString().Equals(vm.previousPin.Label)).FirstOrDefault();
            if (prevZone != null)
                vm.previousPin.Icon = vm.ShowPinIcon(prevZone); ;
        }


        //check the overlay state
        if (!vm.ShowReservationInfoOverlay)
            vm.ShowReservationInfoOverlay = true; //open overlay

        //set selection icon
        args.Pin.Icon = BitmapDescriptorFactory.DefaultMarker(K.bluecolor);

        //Display pin info
        vm.ZoneName = vm.selectedZone.area.areaName;
        // Status and notes are cleared on every tap; nothing here sets them.
        vm.ZoneStatus = "";
        vm.ZoneNotes = "";

        // Without a GPS fix the distance keeps the value from an earlier tap, or stays null and
        // shows as "Distance: ".
        if (vm.CurrentGPSLocation != null)
        {
            // Trimmed coordinates are parsed with the invariant culture, so "53.35" reads the same
            // on comma-decimal devices; a non-numeric value throws out of this handler. A result
            // of 2.5 becomes "2.5KM" and then "Distance: 2.5KM".
            vm.SensorDistanceKM = GpsHelper.CalculateDistanceToRegionHelper(double.Parse(vm.selectedZone.coordinates.latitude.Trim(), CultureInfo.InvariantCulture), double.Parse(vm.selectedZone.coordinates.longitude.Trim(), CultureInfo.InvariantCulture), vm.CurrentGPSLocation.Latitude, vm.CurrentGPSLocation.Longitude).ToString() + "KM";
        }
        //if we are here, user has allowed parking
        vm.IsAllowedPark = true;

        //All press shows Directions
        vm.IsNavigateToBay = true;

        vm.ZoneType = $"Distance: {vm.SensorDistanceKM ?? ""}";

        //set current selected pin the previous pin
        vm.previousPin = args.Pin;
    }


    /// <summary>
    /// A tap on the map itself, not on a pin, closes the overlay.
    /// </summary>
    private void Map_ItselfClicked(object sender, MapClickedEventArgs e)
    {
        //map pressed, close overlay
        vm.ShowReservationInfoOverlay = false;
    }

    /// <summary>
    /// Returns null when no location is found; if an exception is thrown it returns a new Location
    /// and leaves the map where it was. The finally block hides the loading indicator on every
    /// path.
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
        var _center = new Position(vm.CurrentGPSLocation.Latitude, vm.CurrentGPSLocation.Longitude);
        // The radius comes from a constant in K, which is imported statically.
        MapSpan mapSpan = MapSpan.FromCenterAndRadius(_center, Distance.FromMiles(MapZoomOutFromInitialLocationInMiles));
        map.MoveToRegion(mapSpan, false);
    }

    private void MoveMapToDefaultLocation()
    {
        // Used when no location is available.
        var _irelandMapCenter = K.CenterOfIreland;
        var _center = new Position(_irelandMapCenter.Latitude, _irelandMapCenter.Longitude);
        MapSpan mapSpan = MapSpan.FromCenterAndRadius(_center, Distance.FromMiles(MapZoomOutFromInitialLocationInMiles));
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
        var action = await DisplayActionSheet("Choose Map Type", "Cancel", null, "Hybrid", "Satellite", "Street");
        if (action != null)
        {
            // Lower-cases the choice before comparing; any other non-null choice falls through to
            // Street.
            if (action.ToLowerInvariant().Equals("hybrid"))
                map.MapType = MapType.Hybrid;
            else if (action.ToLowerInvariant().Equals("satellite"))
                map.MapType = MapType.Satellite;
            else
                map.MapType = MapType.Street;
        }
    }

    private async void btnMapParkHere_Clicked(object sender, EventArgs e)
    {
        vm.NavigateParkingPageCommand.Execute(false);
    }

    protected override bool OnBackButtonPressed()
    {
        // Opens the flyout menu instead of navigating back; returning true tells MAUI the press
        // was handled.
        Dispatcher.Dispatch(() =>
        {
            vm.ProgrammaticallyOpenFlyoutSideMenu();
        });

        return true;
    }
}
