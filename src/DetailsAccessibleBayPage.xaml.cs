/*
 * Shows the details of the sensor currently selected in Settings and places a map pin at its GPS
 * position. The constructor reads that sensor, wraps it in a view model that also serves as the
 * binding context, then builds the map from the view model's zone. The header is dimmed while the
 * page is hidden and shown at full opacity when it reappears.
 */
using CalraRa.Controls;
using CalraRa.Models.SpacefinderModels;
using CalraRa.ViewModels;
using System.Globalization;
using Maui.GoogleMaps;
using Microsoft.Maui.Layouts;


namespace CalraRa;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class DetailsAccessibleBayPage : ContentPage
{
    private SensorDetailsViewModel vm;
    private Sensor _zone { get; set; }
    public DetailsAccessibleBayPage()
    {
        InitializeComponent();
        Settings.JumpToSelectedSensorArea = true;
        _zone= Settings.GetSelectedSensor();
        // The view model must exist before SetupMap runs, because SetupMap reads its coordinates
        // from vm.Zone.
        BindingContext = vm = new SensorDetailsViewModel(Navigation,_zone, Settings.SelectedSensorKey);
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
        HeaderView.Opacity = 0.5;
    }

    protected override void OnSizeAllocated(double width, double height)
    {
        base.OnSizeAllocated(width, height);
    }
    /// <summary>
    /// Both inputs are trimmed before parsing, so neither may be null. If either fails to parse,
    /// the default Position (0, 0) is returned. For example, " -37.81" and "144.96" give (-37.81,
    /// 144.96).
    /// </summary>
    public static Maui.GoogleMaps.Position ValidateLatLng(string lat, string lng)
    {
        Position iconPosition = new Position();
        lat = lat.Trim();
        bool lat_OK = double.TryParse(lat, NumberStyles.Any, CultureInfo.InvariantCulture, out double lat_valid);
        if (!(lat_OK)) return iconPosition;
        lng = lng.Trim();
        bool lng_OK = double.TryParse(lng, NumberStyles.Any, CultureInfo.InvariantCulture, out double lng_valid);
        if (!(lng_OK)) return iconPosition;
        return new Position(lat_valid, lng_valid);
    }

    private void SetupMap()
    {
        //just in case...
        if (string.IsNullOrEmpty(vm.Zone.sensorGPSPosition.latititude.ToString()) ||
            string.IsNullOrEmpty(vm.Zone.sensorGPSPosition.longitude.ToString()))
        {
            // Hiding the header and setting both rows to zero height means the map area takes up
            // no space.
            HeaderView.IsVisible = false;
            Row1Header.Height = 0.0;
            Row1Content.Height = 0.0;
            return;
        }

        Position _pinPosition = ValidateLatLng(vm.Zone.sensorGPSPosition.latititude.ToString(CultureInfo.InvariantCulture), vm.Zone.sensorGPSPosition.longitude.ToString(CultureInfo.InvariantCulture));
        // A failed parse yields 0, so this check also skips those cases. A real coordinate of
        // exactly 0 on either axis gets no pin either.
        if (_pinPosition.Latitude != 0.0 && _pinPosition.Longitude != 0.0)
        {
            MainThread.BeginInvokeOnMainThread(() =>
            {
                Maui.GoogleMaps.Pin pin = new Maui.GoogleMaps.Pin
                {
                    Position = _pinPosition,
                    Type = Maui.GoogleMaps.PinType.Place,
                    Label = vm.Zone.sensorExtraInformation.title
                };
                // The view spans 0.003 degrees of latitude and of longitude, centred on the pin.
                var mapSpan = new Maui.GoogleMaps.MapSpan(_pinPosition, 0.003, 0.003);
                map.MoveToRegion(mapSpan, false);
                map.UiSettings.ZoomControlsEnabled = false;
                map.Pins.Add(pin);
            });
        }
    }
}
