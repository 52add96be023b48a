/*
 * Code-behind for a parking page for one zone: the constructor makes a ParkingViewModel the
 * binding context, links the scroll's parallax to the header, and pins the zone on the map or
 * collapses the header rows. Each time the page appears it refreshes the parallax and loads a
 * registration if none is selected.
 */
using System;
using CalraRa.Controls;
using CalraRa.Helpers;
using CalraRa.Models;
using CalraRa.Services;
using CalraRa.ViewModels;
using Maui.GoogleMaps;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Xaml;
using Microsoft.Maui.Devices;
using Microsoft.Maui.Graphics;
using CalraRa.Converters;
using Position = Maui.GoogleMaps.Position;
using FontAwesome;

namespace CalraRa;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class ParkVehiclePageOne : ContentPage
{
    private ParkingViewModel vm;

    public ParkVehiclePageOne(ZoneExtendedDetails zone)
    {
        InitializeComponent();

        MainScroll.ParallaxView = HeaderView;

        BindingContext = vm = new ParkingViewModel(Navigation, zone);

        SetupMap();
    }

    private void Arrow_OnTapped(object? sender, EventArgs e)
    {
        // Unfocusing first lets Focus take effect again when the picker already has focus, so
        // every arrow tap triggers it.
        ddlDuration.Unfocus();
        ddlDuration.Focus();
    }

    protected override async void OnAppearing()
    {
        base.OnAppearing();
        MainScroll.Parallax();

        // A registration already chosen is kept when the page reappears.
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
        // Both coordinates are needed; otherwise both header rows collapse to zero height.
        if (string.IsNullOrEmpty(vm.Zone.location.latitude) || string.IsNullOrEmpty(vm.Zone.location.longitude))
        {
            HeaderView.IsVisible = false;
            Row1Header.Height = 0;
            Row1Content.Height = 0;
            return;
        }

        var pinPosition = LocationHelper.ValidateLatLng(vm.Zone.location.latitude, vm.Zone.location.longitude);

        // A zero latitude or longitude from ValidateLatLng counts as invalid: no pin is added, but
        // the header stays visible.
        if (pinPosition.Latitude != 0 && pinPosition.Longitude != 0)
        {
            MainThread.BeginInvokeOnMainThread(() =>
            {
                var pinItem = new Pin()
                {
                    Position = pinPosition,
                    Type = PinType.Place,
                    Label = vm.Zone.zone.zoneName
                };

                // A span of 0.003 degrees each way gives a close view centred on the pin.
                var mapSpan = new MapSpan(pinPosition, 0.003, 0.003);
                map.MoveToRegion(mapSpan, false);
                map.UiSettings.ZoomControlsEnabled = false;

                map.Pins.Add(pinItem);
            });
        }
    }

    private  void TapGestureRecognizer_Tapped(object sender, TappedEventArgs e)
    {
    }
}
