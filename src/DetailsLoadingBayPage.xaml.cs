/*
 * Shows the selected sensor's details and its location on a map. The constructor reads the sensor
 * from Settings, builds the view model from it, then sets up the map from the view model's zone.
 * Empty coordinates collapse the map header rows, and a zero in either coordinate leaves the map
 * without a pin.
 */
using CalraRa.ViewModels;
using Maui.GoogleMaps;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Graphics;
using System.Globalization;
using CalraRa.Models.SpacefinderModels;

namespace CalraRa;
public partial class DetailsLoadingBayPage : ContentPage
{
    SensorDetailsViewModel vm;
    Sensor _zone { get; set; }
    public DetailsLoadingBayPage()
    {
        InitializeComponent();
        Settings.JumpToSelectedSensorArea = true;
        _zone = Settings.GetSelectedSensor();
        BindingContext = vm = new SensorDetailsViewModel(Navigation,_zone, Settings.SelectedSensorKey);

        // Must run after vm is assigned, because SetupMap reads vm.Zone.
        SetupMap();
    }

    protected override async void OnAppearing()
    {
        base.OnAppearing();
        HeaderView.Opacity = 1;
        vm.RecordZoneViewedIfRequired.Execute(false);
    }

    protected override void OnDisappearing()
    {
        base.OnDisappearing();
        // Dims the header while the page is hidden; OnAppearing sets it back to 1.
        HeaderView.Opacity = 0.5;
    }
    protected override void OnSizeAllocated(double width, double height)
    {
        base.OnSizeAllocated(width, height);
    }

    /// <summary>
    /// Parses with the invariant culture, so "51.5" reads the same in any locale. Any parse failure
    /// returns the default Position of (0,0), which SetupMap treats as no location.
    /// </summary>
    public static Position ValidateLatLng(string lat, string lng)
    {
        if (!double.TryParse(lat.Trim(), NumberStyles.Any, CultureInfo.InvariantCulture, out double latValue))
        {
            return new Position();
        }

        if (!double.TryParse(lng.Trim(), NumberStyles.Any, CultureInfo.InvariantCulture, out double lngValue))
        {
            return new Position();
        }

        return new Position(latValue, lngValue);
    }

    void SetupMap()
    {
        if ((string.IsNullOrEmpty(vm.Zone.sensorGPSPosition.latititude.ToString())) || (string.IsNullOrEmpty(vm.Zone.sensorGPSPosition.longitude.ToString())))
        {
            HeaderView.IsVisible = false;
            Row1Header.Height = 0;
            Row1Content.Height = 0;

            return;
        }
        Position pinPosition = ValidateLatLng(vm.Zone.sensorGPSPosition.latititude.ToString(CultureInfo.InvariantCulture), vm.Zone.sensorGPSPosition.longitude.ToString(CultureInfo.InvariantCulture));

        // A zero in either coordinate, including the (0,0) returned when parsing fails, skips the
        // pin.
        if ((pinPosition.Latitude != 0) && (pinPosition.Longitude != 0))
        {
            MainThread.BeginInvokeOnMainThread(() =>
            {
                var pin = new Pin()
                {
                    Position = pinPosition,
                    Type = PinType.Place,
                    Label = vm.Zone.sensorExtraInformation.title,
                };

                // 0.003 degrees of latitude is about 333 m.
                MapSpan mapSpan = new MapSpan(pinPosition, 0.003, 0.003);
                map.MoveToRegion(mapSpan, false);
                map.UiSettings.ZoomControlsEnabled = false;
                map.Pins.Add(pin);

            });
        }
    }
}
