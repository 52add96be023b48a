/*
 * Shows details for the sensor currently selected in Settings, with a map header above the
 * content. The constructor loads that sensor, binds a SensorDetailsViewModel built from it, then
 * places a pin for the sensor's GPS position. The header dims to half opacity while the page is
 * off screen and returns to full opacity when it reappears.
 */
using CalraRa.ViewModels;
using Maui.GoogleMaps;
using Microsoft.Maui;
using System.Globalization;


namespace CalraRa;

public partial class DetailsEVChargingBayPage : ContentPage
{
    SensorDetailsViewModel vm;

    private Models.SpacefinderModels.Sensor _zone { get; set; }

    public DetailsEVChargingBayPage()
    {
        InitializeComponent();

        Settings.JumpToSelectedSensorArea = true;
        _zone = Settings.GetSelectedSensor();
        // SetupMap reads vm.Zone, so the view model must be assigned before it runs.
        BindingContext = vm = new SensorDetailsViewModel(Navigation, _zone, Settings.SelectedSensorKey);
        SetupMap();
        
    }

    protected override async void OnAppearing()
    {
        base.OnAppearing();

        HeaderView.Opacity = 1;
    }

    protected override void OnDisappearing()
    {
        base.OnDisappearing();

        HeaderView.Opacity = .5;
    }

    protected override void OnSizeAllocated(double width, double height)
    {
        base.OnSizeAllocated(width, height);

    }

    /// <summary>
    /// Both strings are parsed with the invariant culture. If either fails, the result is
    /// default(Position), which is (0, 0) and which SetupMap treats as having no location.
    /// </summary>
    public static Position ValidateLatLng(string lat, string lng)
    {

        Double getLat;
        var plat = double.TryParse(lat.Trim(), NumberStyles.Any, CultureInfo.InvariantCulture, out getLat);
        if (!plat)
            return default(Position);

        Double getLng;
        var plng = double.TryParse(lng.Trim(), NumberStyles.Any, CultureInfo.InvariantCulture, out getLng);
        if (!plng)
            return default(Position);

        Position selectedPosition = new Position(getLat, getLng);

        return selectedPosition;
    }

    private void SetupMap()
    {
        // When either coordinate is empty, the header is hidden and both map rows collapse to zero
        // height.
        if(string.IsNullOrEmpty(vm.Zone.sensorGPSPosition.latititude.ToString()) || string.IsNullOrEmpty(vm.Zone.sensorGPSPosition.longitude.ToString()))
        {
            HeaderView.IsVisible = false;
            Row1Header.Height = 0;
            Row1Content.Height = 0;
            return;
        }

        // Formatting with the invariant culture matches ValidateLatLng's parse, so 51.5 stays
        // "51.5" rather than "51,5".
        var pinPosition = ValidateLatLng(vm.Zone.sensorGPSPosition.latititude.ToString(CultureInfo.InvariantCulture), vm.Zone.sensorGPSPosition.longitude.ToString(CultureInfo.InvariantCulture));

        // A zero on either axis skips the pin. For example, latitude 0 with longitude 10 also
        // leaves the map unpinned.
        if (pinPosition.Latitude != 0 && pinPosition.Longitude != 0)
        {

            MainThread.BeginInvokeOnMainThread(() =>
            {
                var pin = new Pin()
                {
                    Position = pinPosition,
                    Type = Maui.GoogleMaps.PinType.Place,
                    Label = vm.Zone.sensorExtraInformation.title
                };

                // This centres on the pin and shows 0.003 degrees of latitude and longitude, a
                // view of a few hundred metres.
                var mapSpan = new MapSpan(pinPosition, 0.003, 0.003);
                map.MoveToRegion(mapSpan, false);
                map.UiSettings.ZoomControlsEnabled = false;
                map.Pins.Add(pin);
            });
        }
    }
}
