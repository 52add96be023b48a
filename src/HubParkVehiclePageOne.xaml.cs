/*
 * Shows a parking page for one hub zone, backed by a HubParkingViewModel built in the constructor
 * from the page's navigation and the zone. The constructor places a pin for the zone's first
 * location point on the map, or collapses the header rows when that point is missing or has a zero
 * coordinate. Each time the page appears, the scroll parallax is applied, and the vehicle
 * registration is loaded if the current selection has none. Tapping the arrow refocuses the
 * duration dropdown.
 */
using CalraRa.Controls;
using CalraRa.Helpers;
using CalraRa.ViewModels;
using CalraRa.Shared.HubModels;
using Maui.GoogleMaps;
using MvvmHelpers.Commands;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Xaml;
using Microsoft.Maui.Platform;
using System.Globalization;

namespace CalraRa;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class HubParkVehiclePageOne : ContentPage
{
    private HubParkingViewModel vm;

    public HubParkVehiclePageOne(HubZoneDetail zone)
    {
        InitializeComponent();
        // vm must be set here before SetupMap runs, because SetupMap reads vm.Zone.
        BindingContext = vm = new HubParkingViewModel(Navigation, zone);

        SetupMap();
    }

    void Arrow_OnTapped(object sender, EventArgs e)
    {
        ddlDuration.Unfocus();
        ddlDuration.Focus();
    }

    protected override async void OnAppearing()
    {
        base.OnAppearing();
        
        MainScroll.Parallax();
        if (string.IsNullOrEmpty(vm.vehicleSelection.vrn))
        {
            await vm.GetVehicleRegistration();
        }
    }

    protected override void OnSizeAllocated(double width, double height)
    {
        base.OnSizeAllocated(width, height);
        MainScroll.Parallax();
    }

    void SetupMap()
    {
        Position pinPosition;

        if (vm.Zone.zone.locationPointList != null && vm.Zone.zone.locationPointList.Any() && vm.Zone.zone.locationPointList[0].latitude != 0 && vm.Zone.zone.locationPointList[0].longitude != 0)
        {
            // Invariant culture keeps the dot as the decimal separator, so a device locale that
            // uses commas doesn't change the strings handed to ValidateLatLng.
            pinPosition = LocationHelper.ValidateLatLng(vm.Zone.zone.locationPointList[0].latitude.ToString(CultureInfo.InvariantCulture), vm.Zone.zone.locationPointList[0].longitude.ToString(CultureInfo.InvariantCulture));

            if (pinPosition.Latitude != 0 && pinPosition.Longitude != 0)
            {
                MainThread.BeginInvokeOnMainThread(() =>
                {
                    var pin = new Pin
                    {
                        Position = pinPosition,
                        Type = PinType.SearchResult,
                        Label = vm.Zone.zone.zoneName
                    };

                    // Spans 0.003 degrees of latitude and longitude around the pin.
                    var mapSpan = new MapSpan(pinPosition, 0.003, 0.003);

                    map.MoveToRegion(mapSpan, false);
                    map.UiSettings.ZoomControlsEnabled = false;
                    map.Pins.Add(pin);
                });
            }
        }
        else
        {
            HeaderView.IsVisible = false;
            Row1Header.Height = new GridLength(0);
            Row1Content.Height = new GridLength(0);
        }
    }
    private void TapGestureRecognizer_Tapped(object sender, TappedEventArgs e)
    {
    }
}
