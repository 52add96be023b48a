#if ANDROID
using CalraRa.Platforms.Android;
#endif
using CalraRa.ViewModels;
using CalraRa.Helpers;
using CalraRa.Service;
using Microsoft.Maui.Devices.Sensors;
using Maui.GoogleMaps;
using Microsoft.Maui.ApplicationModel;
using CalraRa.Models.SpacefinderModels;
using System.Collections.ObjectModel;
using CalraRa.Shared.Models.Map;
using CalraRa.Shared.HubModels;
using CalraRa.Shared.HubModels.Response;
using CommunityToolkit.Mvvm.Messaging;
using System.Globalization;

namespace CalraRa;

public partial class ZoneMapPage : ContentPage
{
    private IDialogService _dialogService;
    public string? curMapLocationACTION { get; set; }
    MapViewModel vm;
	public ObservableCollection<Polygon> Polygons { get; set; }
    public ZoneMapPage()
	{
		InitializeComponent();

        _dialogService = ServiceHelper.GetService<IDialogService>();
        var navigation = this.Navigation;
        vm = new MapViewModel(navigation);
        BindingContext = vm;

        ApplyMapSettings();  
    }

    protected override async void OnAppearing()
    {
        base.OnAppearing();

        vm.ShowLoading("Loading...");

        await GetUserGPSLocationHelper();
        
        await vm.GetParkingZones();

        if (Settings.ShowHubZonesInThisApp())
        {
            await vm.GetParkingZonesForHub(true);
        }
        map.Pins.Clear();
        map.Polygons.Clear();
        CreatePins();
        
        map.PinClicked -= Map_PinClicked;
        map.MapClicked -= Map_ItselfClicked;
        map.PinClicked += Map_PinClicked;
        map.MapClicked += Map_ItselfClicked;
        vm.HideLoading();
    }

    public void CreatePins()
    {
        if (Settings.ShowMapOverlay)
        {
            SetupPinkPolygonOverlay();
            SetupGreenPolygonOverlay();
            SetupBluePolygonOverlay();
            SetupRedPolygonOverlay();
        }

        MainThread.BeginInvokeOnMainThread(() => 
        {

            for (int i = 0; i < vm.Zones.Count; i++)
            {
                Position position = LocationHelper.ValidateLatLng(vm.Zones[i].location.latitude, vm.Zones[i].location.longitude);
                map.Pins.Add(new Pin
                {
                    Type = PinType.Place,
                    Position = position,
                    Label = vm.Zones[i].zone.zoneID.ToString(),
                    Address = vm.Zones[i].zone.zoneName,
                    Tag = string.Empty,
                    Icon = BitmapDescriptorFactory.DefaultMarker(ShowPinColor(vm.Zones[i].zone.zoneName))
                });
            }

            if (vm.HubZones != null)
            {
                for (int i = 0; i < vm.HubZones.Count; i++)
                {
                    if (vm.HubZones[i].zone.locationPointList.Count > 1)
                    {
                        DrawHubPolygonOverlay(vm.HubZones[i].zone);
                    }
                    else if (vm.HubZones[i].zone.locationPointList.Count > 0)
                    {
                        Position position = LocationHelper.ValidateLatLng(vm.HubZones[i].zone.locationPointList[0].latitude.ToString(CultureInfo.InvariantCulture), vm.HubZones[i].zone.locationPointList[0].longitude.ToString(CultureInfo.InvariantCulture));
                        map.Pins.Add(new Pin
                        {
                            Type = PinType.Place,
                            Position = position,
                            Label = vm.HubZones[i].zone.zoneID.ToString(),
                            Address = vm.HubZones[i].zone.zoneName,
                            Tag = string.Empty,
                            Icon = BitmapDescriptorFactory.DefaultMarker(ShowPinColor(vm.HubZones[i].zone.zoneName))
                        });
                    }
                }
            }
        });
    }

    void Map_PinClicked(object sender, PinClickedEventArgs e)
    {
        e.Handled = true;

        vm.selectedZone = vm.Zones.Where(x => x.zone.zoneID.ToString().Equals(e.Pin.Label))
                              .FirstOrDefault();

        if (vm.selectedZone == null && Settings.ShowHubZonesInThisApp())
        {
            vm.selectedHubZone = vm.HubZones.Where(x => x.zone.zoneID.ToString().Equals(e.Pin.Label))
                                     .FirstOrDefault();
            if (vm.selectedHubZone == null) { return; }

            vm.selectedZone = null;
        }
        else 
        {
            if (vm.selectedZone == null) { return; }

            vm.selectedHubZone = null;
        }

        if (vm.previousPin != e.Pin && vm.previousPin != null)
        {
            if (vm.previousPin.Address != null)
            {
                vm.previousPin.Icon = BitmapDescriptorFactory.DefaultMarker(ShowPinColor(vm.previousPin.Address));
            }
        }

        vm.ShowZoneInfoOverlay = true;
        var sc2 = new StringToColourConverter();
        e.Pin.Icon = BitmapDescriptorFactory.DefaultMarker(sc2.ReturnColourForZone("_return_default_colour_"));

        if(vm.selectedHubZone != null && vm.selectedHubZone.zone != null && vm.selectedHubZone.zone.zoneID > 0)
        {
            vm.ZoneName = vm.selectedHubZone.zone.zoneName;

            vm.OpeningHours = vm.selectedHubZone.ReturnZoneHourDisplay(vm.selectedHubZone);
            string AfterFix = K.seeLocalSignage;
            vm.Durations = AfterFix;
        }
        else
        {
            vm.ZoneName = vm.selectedZone.zone.zoneName;

            vm.OpeningHours = string.Format("Hours: {0}-{1}{2}",
                    vm.selectedZone.availability.access.opening.TrimEnd(),
                    vm.selectedZone.availability.access.closing.TrimStart().TrimEnd(),
                    vm.selectedZone.availability.access.displayMessage);

            string Durations = "Durations: ";
            if (vm.selectedZone.availability.durations.Count > 0)
            {
                for (int j = 0; j < vm.selectedZone.availability.durations.Count; j++)
                {
                    Durations += vm.selectedZone.availability.durations[j].description;
                    if (j < vm.selectedZone.availability.durations.Count - 1)
                    {
                        Durations += "/";
                    }
                }
            }
            else
            {
                Durations = K.seeLocalSignage;
            }
            vm.Durations = Durations;
        }

        vm.previousPin = e.Pin;
    }

    void Map_ItselfClicked(object sender, MapClickedEventArgs e)
    {
        vm.ShowZoneInfoOverlay = false;
    }

    private Microsoft.Maui.Graphics.Color ShowPinColor(string zoneName)
    {
        var sc = new StringToColourConverter();
        return sc.ReturnColourForZone(zoneName);
    }

    private void DrawPolygonOverlay(List<Position> coordinates, Microsoft.Maui.Graphics.Color color)
    {
        if (coordinates.Count > 0)
        {
            Polygon polygon = new Polygon();
            polygon.FillColor = color;
            polygon.StrokeColor = color;
            polygon.StrokeWidth = 3F;
            polygon.Tag = "Polygon";

            foreach (var polyPos in coordinates)
            {
                polygon.Positions.Add(polyPos);
            }

            try
            {
                MainThread.BeginInvokeOnMainThread(() =>
                {
                    map.Polygons.Add(polygon);
                });
            }
            catch (Exception e)
            {
                vm.CrashError(e);
            }
        }
    }

    private async void DrawHubPolygonOverlay(HubZone z)
    {
        if (z.locationPointList.Count > 0)
        {
            Polygon polygon = new Polygon();

            var color = K.bluecolor;

            polygon.FillColor = color;
            polygon.StrokeColor = color;
            polygon.StrokeWidth = 3F;
            polygon.Tag = "Polygon";

            foreach (var latlng in z.locationPointList)
            {
                polygon.Positions.Add(new Position(latlng.latitude, latlng.longitude));
            }

            try
            {
                var r = await vm.GetPolygonZoneSettings(z.zoneID);

                MainThread.BeginInvokeOnMainThread(() =>
                {
                    map.Polygons.Add(polygon);
                    AddPolygonCenteredPin(z, r);
                });
            }
            catch (Exception e)
            {
                vm.CrashError(e);
            }
        }
    }

    private void AddPolygonCenteredPin(HubZone zone, PolygonZoneSettingsResponse r)
    {
        string Latitude = zone.locationPointList.FirstOrDefault().latitude.ToString();
        string Longitude = zone.locationPointList.FirstOrDefault().longitude.ToString();


        if (r.status.success)
        {
            if (!string.IsNullOrEmpty(r.polygonZone.centeredPinLocation.latitude) && !string.IsNullOrEmpty(r.polygonZone.centeredPinLocation.longitude))
            {
                Latitude = r.polygonZone.centeredPinLocation.latitude;
                Longitude = r.polygonZone.centeredPinLocation.longitude;
            }
        }

        Position position = LocationHelper.ValidateLatLng(
            Latitude, 
            Longitude);

        if (position.Latitude == 0 || position.Longitude == 0) { return; }

        map.Pins.Add(new Pin
        {
            Type = PinType.Place,
            Position = position,
            Label = zone.zoneID.ToString(),
            Address = zone.zoneName,
            Tag = string.Empty,
            Icon = BitmapDescriptorFactory.DefaultMarker(ShowPinColor(zone.zoneName))
        });

    }

    private void SetupPinkPolygonOverlay()
    {
        var lightcolor = K.lightpinkcolor;
        var color = K.pinkcolor;

        DrawPolygonOverlay(MapPolygonOverlay.ChurchStreetPink(), lightcolor);
        DrawPolygonOverlay(MapPolygonOverlay.OctagoneStreetPink(), lightcolor);
        DrawPolygonOverlay(MapPolygonOverlay.JamesStreetPink(), lightcolor);
        DrawPolygonOverlay(MapPolygonOverlay.StMarysCresPink(), lightcolor);
        DrawPolygonOverlay(MapPolygonOverlay.ShopStreetPink(), lightcolor);
        DrawPolygonOverlay(MapPolygonOverlay.BridgeStreetPink(), lightcolor);
        DrawPolygonOverlay(MapPolygonOverlay.SouthMallPink(), lightcolor);
        DrawPolygonOverlay(MapPolygonOverlay.MillStreetFairgreenPink(), lightcolor);
        DrawPolygonOverlay(MapPolygonOverlay.FairgreenUpperPink(), lightcolor);
        DrawPolygonOverlay(MapPolygonOverlay.NorthMallPink(), lightcolor);
        DrawPolygonOverlay(MapPolygonOverlay.CastlebarRoadPink(), lightcolor);
    }

    private void SetupGreenPolygonOverlay()
    {
        var lightcolor = K.lightgreencolor;
        var color = K.greencolor;

        DrawPolygonOverlay(MapPolygonOverlay.LeisureCarParkGreen(), lightcolor);
        DrawPolygonOverlay(MapPolygonOverlay.JamesStCarParkGreen(), lightcolor);
        DrawPolygonOverlay(MapPolygonOverlay.MillStCarParkGreen(), lightcolor);
        DrawPolygonOverlay(MapPolygonOverlay.HighSttCarParkGreen(), lightcolor);
    }

    private void SetupBluePolygonOverlay()
    {

        var lightcolor = K.cornflowerbluecolor;
        var color = K.bluecolor;

        DrawPolygonOverlay(MapPolygonOverlay.NewPortRoadBlue(), lightcolor);
        DrawPolygonOverlay(MapPolygonOverlay.NewRoadBlue(), lightcolor);
        DrawPolygonOverlay(MapPolygonOverlay.OzanamPlaceBlue(), lightcolor);
        DrawPolygonOverlay(MapPolygonOverlay.StMarysCresBlue(), lightcolor);
        DrawPolygonOverlay(MapPolygonOverlay.StMarysCresRoundBlue(), lightcolor);
        DrawPolygonOverlay(MapPolygonOverlay.CastlebarRoadBlue(), lightcolor);
        DrawPolygonOverlay(MapPolygonOverlay.DistelleryRoadBlue(), lightcolor);
        DrawPolygonOverlay(MapPolygonOverlay.MillRoadBlue(), lightcolor);
        DrawPolygonOverlay(MapPolygonOverlay.HighStBlue(), lightcolor);
        DrawPolygonOverlay(MapPolygonOverlay.JohnsRowBlue(), lightcolor);
        DrawPolygonOverlay(MapPolygonOverlay.ProspectAveBlue(), lightcolor);
        DrawPolygonOverlay(MapPolygonOverlay.QuayStreetBlue(), lightcolor);
        DrawPolygonOverlay(MapPolygonOverlay.HillSideBlue(), lightcolor);
        DrawPolygonOverlay(MapPolygonOverlay.PeterStreetBlue(), lightcolor);
        DrawPolygonOverlay(MapPolygonOverlay.ToberHillBlue(), lightcolor);



        DrawPolygonOverlay(MapPolygonOverlay.QuayRoad1(), lightcolor);
        DrawPolygonOverlay(MapPolygonOverlay.QuayRoad2(), lightcolor);
        DrawPolygonOverlay(MapPolygonOverlay.QuayRoad3(), lightcolor);
        DrawPolygonOverlay(MapPolygonOverlay.QuayRoad4(), lightcolor);

        DrawPolygonOverlay(MapPolygonOverlay.AltamontStreetBlue(), lightcolor);

        DrawPolygonOverlay(MapPolygonOverlay.BallinrobeBluePoly1(), lightcolor);
        DrawPolygonOverlay(MapPolygonOverlay.BallinrobeBluePoly2(), lightcolor);

        DrawPolygonOverlay(MapPolygonOverlay.ClaremorrisBluePoly1(), lightcolor);
        DrawPolygonOverlay(MapPolygonOverlay.ClaremorrisBluePoly2(), lightcolor);
    }

    private void SetupRedPolygonOverlay()
    {
        var lightcolor = K.redcolor;
        var color = K.darkredcolor;

        DrawPolygonOverlay(MapPolygonOverlay.BallinrobeRedPoly1(), lightcolor);
        DrawPolygonOverlay(MapPolygonOverlay.BallinrobeRedPoly2(), lightcolor);
        DrawPolygonOverlay(MapPolygonOverlay.BallinrobeRedPoly3(), lightcolor);
        DrawPolygonOverlay(MapPolygonOverlay.BallinrobeRedPoly4(), lightcolor);

        DrawPolygonOverlay(MapPolygonOverlay.ClaremorrisRedPoly1(), lightcolor);
        DrawPolygonOverlay(MapPolygonOverlay.ClaremorrisRedPoly2(), lightcolor);
        DrawPolygonOverlay(MapPolygonOverlay.ClaremorrisRedPoly3(), lightcolor);
        DrawPolygonOverlay(MapPolygonOverlay.ClaremorrisRedPoly4(), lightcolor);

    }

    public async Task<Location> GetUserGPSLocationHelper()
    {
        try
        {
            vm.ShowLoading("Loading...");

            Location currentLocation = await vm.GetLastKnownLocation();

            if (currentLocation != null)
            {
                vm.CurrentGPSLocation = currentLocation;
                vm.ShowMapUserLocation = true;

                MoveMapToUserGPSLocation();
            } 
            else
            {
                MoveMapToDefaultLocation();
            }

            vm.HideLoading();
            return currentLocation;
        }
        catch (Exception)
        {
            return new Location();
        }
        finally
        {
            vm.HideLoading();
        }
    }

    private void MoveMapToUserGPSLocation()
    {
        var mapSpan = MapSpan.FromCenterAndRadius(
                        new Position(vm.CurrentGPSLocation.Latitude, vm.CurrentGPSLocation.Longitude), Distance.FromMiles(K.MapZoomOutFromInitialLocationInMiles));

        map.MoveToRegion(mapSpan, animated: false);
    }

    private void MoveMapToDefaultLocation()
    {
        Location defaultLocation = K.CenterOfIreland;
        var mapSpan = MapSpan.FromCenterAndRadius(
                         new Position(defaultLocation.Latitude, defaultLocation.Longitude), Distance.FromMiles(K.MapZoomOutFromInitialLocationInMiles));

        map.MoveToRegion(mapSpan, animated: false);
    }

    void ApplyMapSettings()
    {
        map.UiSettings.RotateGesturesEnabled = false;
        map.UiSettings.MapToolbarEnabled = false;
        map.UiSettings.ZoomControlsEnabled = true;
    }

    async void tbMapType_Clicked(object sender, EventArgs e)
    {
        string result = await this.DisplayActionSheet("Choose Map Type", "Cancel", null, "Hybrid", "Satellite", "Street");
        if (result != null)
        {
            if (result.ToLowerInvariant().Equals("hybrid"))
            {
                map.MapType = MapType.Hybrid;
            }
            else if (result.ToLowerInvariant().Equals("satellite"))
            {
                map.MapType = MapType.Satellite;
            }
            else
            {   
                map.MapType = MapType.Street;
            }
        }
    }

    async void tbShowList_Clicked(object sender, EventArgs e)
    {
        string strRoute = "zonelist";
        string strShellRoute = "../zonelist";
        if (Settings.ThereIsMoreThanOneCity)
        {
            strRoute = "citylist";
            strShellRoute = "../citylist";
        }


        if (Shell.Current.CurrentState.Location.OriginalString.ToLower().Contains("shell"))
        {
            await Shell.Current.GoToAsync($"{strShellRoute}");
        }
        else
        {
            await Shell.Current.GoToAsync($"{strRoute}");
        }
    }

    async void tbMapLocation_Clicked(object sender, EventArgs e)
    {
        try
        {
            vm.ShowLoading("Loading...");

            SensorAreaGroupResponse GroupResponse = await vm.GetSensorAreaForPaidParking();

            List<string> _rowList = new List<string>();
            _rowList.Add("My Location");

            foreach (SensorArea s in GroupResponse.areaList)
            {
                _rowList.Add(s.title);
            }

            var action = await _dialogService.DisplayActionSheet("Move Map To", "Close", null, _rowList.ToArray());

            if (action != null)
            {
                if (String.IsNullOrEmpty(curMapLocationACTION)) { curMapLocationACTION = "my location"; }

                if (action.ToLowerInvariant().Contains("my location"))
                {
                    if (vm.CurrentGPSLocation != null) { MoveMapToUserGPSLocation(); }
                    else { MoveMapToDefaultLocation(); }
                    curMapLocationACTION = action.ToLowerInvariant();
                }

                foreach (var area in GroupResponse.areaList)
                {
                    if (area.title.ToLowerInvariant().Contains(action.ToLowerInvariant())) 
                    {
                        MoveMapToSelectedLocation(area.areaGPS.latititude, area.areaGPS.longitude, area.mapZoom);
                        curMapLocationACTION = action.ToLowerInvariant();
                        return; 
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

    private void MoveMapToSelectedLocation(double latitude, double longitude, double miles = 0.25)
    {
        var mapSpan = MapSpan.FromCenterAndRadius(
                                new Position(latitude, longitude), Distance.FromMiles(miles));

        map.MoveToRegion(mapSpan, animated: true);
    }

    protected override bool OnBackButtonPressed()
    {
        Dispatcher.Dispatch(() =>
        {
            vm.ProgrammaticallyOpenFlyoutSideMenu();
        });
        return true;
    }
}
