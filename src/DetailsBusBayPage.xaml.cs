/*
 * Shows the details page for the sensor currently selected in Settings, with a Google map pinned
 * at its GPS position. The constructor reads that sensor, wraps it in a SensorDetailsViewModel
 * that becomes the binding context, and then builds the map from the view model's Zone. The header
 * is fully opaque while the page is showing and dimmed to half opacity once it leaves.
 */
using Maui.GoogleMaps;

namespace CalraRa;

public partial class DetailsBusBayPage : ContentPage
{
    CalraRa.ViewModels.SensorDetailsViewModel vm;

    Models.SpacefinderModels.Sensor _zone { get; set; }

    public DetailsBusBayPage()
    {
        InitializeComponent();

        //Initialise
        Settings.JumpToSelectedSensorArea = true;
        // The sensor has to be read before the view model is built, because SetupMap later reads
        // vm.Zone rather than _zone.
        this._zone = Settings.GetSelectedSensor();
        this.BindingContext = vm = new CalraRa.ViewModels.SensorDetailsViewModel(Navigation, _zone, Settings.SelectedSensorKey);

        SetupMap();

    }

    protected override async void OnAppearing()
    {
        base.OnAppearing();

        HeaderView.Opacity = 1;

        // The view model's command runs on every appearance with false as its parameter, so repeat
        // visits reach it as well.
        vm.RecordZoneViewedIfRequired.Execute(false);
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
    /// Parses with the invariant culture, so "51.5" and "-0.12" give Position(51.5, -0.12), while a
    /// comma-decimal text such as "51,5" does not give 51.5. If either value fails to parse, it
    /// returns new Position().
    /// </summary>
    public static Position ValidateLatLng(string lat, string lng)
    {
        double valueLat;
        bool isValidLat = double.TryParse(lat.Trim(),
                                      System.Globalization.NumberStyles.Any,
                                      System.Globalization.CultureInfo.InvariantCulture,
                                      out valueLat);
        if (!isValidLat)
        {
            return new Position();
        }

        double valueLng;
        bool isValidLng = double.TryParse(lng.Trim(),
                                     System.Globalization.NumberStyles.Any,
                                     System.Globalization.CultureInfo.InvariantCulture,
                                     out valueLng);
        if (!isValidLng)
        {
            return new Position();
        }

        return new Position(valueLat, valueLng);
    }

    private void SetupMap()
    {
        // If a coordinate's text is empty, the header and both row heights collapse to zero, so
        // the hidden map takes no layout space.
        if (string.IsNullOrEmpty(vm.Zone.sensorGPSPosition.latititude.ToString()) || string.IsNullOrEmpty(vm.Zone.sensorGPSPosition.longitude.ToString()))
        {
            // HIDE the Google Map
            HeaderView.IsVisible = false;
            Row1Header.Height = 0;
            Row1Content.Height = 0;
            return;
        }

        var pinPosition = ValidateLatLng(vm.Zone.sensorGPSPosition.latititude.ToString(System.Globalization.CultureInfo.InvariantCulture), vm.Zone.sensorGPSPosition.longitude.ToString(System.Globalization.CultureInfo.InvariantCulture));

        // A parse failure or a coordinate of exactly 0 returns before any pin or region is set.
        if (pinPosition.Latitude == 0 || pinPosition.Longitude == 0)
        {
            return;
        }


        // SHOW the Google Map
        MainThread.BeginInvokeOnMainThread(() =>
        {


            var pin = new Pin
            {
                Position = pinPosition,
                Type = PinType.Place,
                Label = vm.Zone.sensorExtraInformation.title
            };

            // Centres on the pin with a span of 0.003 degrees of latitude and of longitude, and
            // moves there without animation.
            MapSpan mapSpan = new MapSpan(pinPosition, 0.003, 0.003);


            map.MoveToRegion(mapSpan, false);
            map.UiSettings.ZoomControlsEnabled = false;

            map.Pins.Add(pin);
        });
    }



}
