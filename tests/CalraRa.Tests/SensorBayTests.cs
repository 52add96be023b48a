using System.Text.Json.Nodes;
using System.Text.RegularExpressions;
using CalraRa.Models.SpacefinderModels;
using CalraRa.Service;
using CalraRa.ViewModels;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Devices;
using Xunit;

namespace CalraRa.Tests;

[Collection("phone")]
public class SensorBayTests(ApiServer api)
{
    // ---- the jobs, on the phone ----

    [Fact]
    public void Map_ShowsPinsByState_AnOverlayPerPin_MovesToAnArea_AndParksInTheBaysZone()
    {
        // s[5] is after choosing 3 from the tbMapLocation list, and s[8] is after pin 5007. s[9]
        // and s[10] come after Park Here and the empty line that follows it.
        var s = Steps(Phone.Run(api, [.. Phone.LogIn, "go Accessible Parking", "pin 6006", "go Bus Bays", "tap tbMapLocation", "3",
            "go Loading Bays", "go EV Charging Bays", "pin 5007", "tap Park Here", "", "go Accessible Parking"]));

        Assert.Contains("pin: 5001 (54.2486, -6.9686) #00FF00", s[1]);   // free
        Assert.Contains("pin: 5002 (54.2478, -6.9671) #FF0000", s[1]);   // occupied
        Assert.Contains("pin: 5003 (54.2497, -6.9662) #FF0000", s[1]);   // offline
        Assert.Contains("label: Accessible Bay - Louth Hospital\nlabel: Status: Unoccupied", s[2]);
        Assert.Contains("button: Get Directions", s[2]);                 // a bay in no parking zone
        Assert.Contains("pin: 6010 (54.0041, -6.4045) #FF0000", s[3]);
        Assert.Contains("map: centre (54.0037, -6.405), radius 0.72 km", s[5]);   // Dundalk Town Centre
        Assert.Contains("pin: 6005 (54.0048, -6.4041) #00FF00", s[6]);
        Assert.Contains("pin: 5007 (54.2481, -6.9695) #0000FF", s[8]);   // the tapped pin
        Assert.Contains("label: Status: Occupied", s[8]);
        Assert.Contains("(ParkVehiclePageOne)", s[9] + s[10]);
        Assert.Contains("Monaghan Zone A", s[9] + s[10]);
        // Each element of s starts with its own command, because Steps splits on the prompt.
        // Showing the page again must not add pin 5001 a second time.
        Assert.Single(Regex.Matches(s.Last(x => x.StartsWith("go Accessible Parking")), "pin: 5001 "));   // shown again: no pin twice
    }

    [Fact]
    public void Areas_ListTheBaysOfAnArea_AndOpenOneInDetail()
    {
        // Areas lists the chosen kind's areas. Item 2 there lists that area's bays, and item 2
        // again opens one bay's detail page.
        var s = Steps(Phone.Run(api, [.. Phone.LogIn, "go Accessible Parking", "go Areas", "item 2", "item 2", "tap Navigate to Location",
            "go EV Charging Bays", "go Areas", "item 3", "go Loading Bays", "go Areas", "item 2"]));   // bus bays: below

        Assert.Contains("== Accessible Parking Areas (3) (ListAccessibleBayPage) ==", s[2]);
        Assert.Equal("Accessible Bay - Clanbrassil Street,Accessible Bay - Market Square,Accessible Bay - Park Street", Items(s[3]));
        Assert.Contains("== Accessible Bay - Market Square (DetailsAccessibleBayPage) ==", s[4]);
        // The navigate button opens Google Maps directions to the bay's coordinates.
        Assert.Contains("launcher: http://maps.google.com/?daddr=54.0037,-6.405", s[5]);
        Assert.Equal("EV Charger - Louth Hospital", Items(s[8]));
        Assert.Equal("Loading Bay - Earl Street,Loading Bay - Park Street", Items(s[11]));
    }

    [Fact]
    public void Favourites_MarkedBaysListInTheChosenOrder_AndGoWhenRemoved()
    {
        // Every run gets a new preferences file, so favourites start empty. Two bus bays are
        // marked, then the tbZoneType choices 2, 3 and 1 reorder the list before the first bay is
        // removed.
        var s = Steps(Phone.Run(api, [.. Phone.LogIn, "go Bus Bays", "go Favourites", "go Areas", "item 1",
            "item 1", "tap Mark as Favourite", "back", "item 2", "tap Mark as Favourite", "go Favourites",
            "tap tbZoneType", "2", "tap tbZoneType", "3", "tap tbZoneType", "1", "item 1", "tap Remove from Favourites", "go Favourites"]));

        Assert.Contains(K.sNothingInFavList, s[2]);
        const string northFirst = "Bus Bay - North Road Station,Bus Bay - Church Square", churchFirst = "Bus Bay - Church Square,Bus Bay - North Road Station";
        Assert.Equal(northFirst, Items(s[10]));    // as marked (both online)
        Assert.Equal(churchFirst, Items(s[12]));   // nearest: 0.1 km before 0.3 km
        Assert.Equal(northFirst, Items(s[14]));    // available before occupied
        Assert.Equal(churchFirst, Items(s[16]));   // street name
        // After the street-name order Church Square is item 1, so removing it leaves North Road
        // Station alone.
        Assert.Equal("Bus Bay - North Road Station", Items(s[19]));
    }

    [Fact]
    public async Task BusAndLoadingBays_ShowOnlyWithThePermission_AndViewingThemIsRegistered()
    {
        var phone = Phone.NewPhone();
        // RunOn is given a known preferences file, so the login token can be read from it
        // afterwards.
        var s = Steps(Phone.RunOn(api, phone, [.. Phone.LogIn, "menu", "go Bus Bays", "go Areas", "item 1", "item 2", "go Loading Bays"]));
        Assert.Contains("menu: Bus Bays", s[1]);
        Assert.Contains("menu: Loading Bays", s[1]);
        Assert.Equal("Bus Bay - North Road Station,Bus Bay - Church Square", Items(s[4]));
        Assert.Contains("== Bus Bay - Church Square (DetailsBusBayPage) ==", s[5]);
        Assert.Contains("label: Occupied Space", s[5]);

        var token = (string)JsonNode.Parse(File.ReadAllText(phone))["|UserAuthenticationToken"];
        using var http = new HttpClient();
        var bus = await http.GetStringAsync(api.Address + "Sensor/BusBay/Views/" + token);
        // Opening the bus bay list is logged as Full List, and opening a bay is logged under its
        // title.
        Assert.Contains("\"sensorReference\":\"Full List\"", bus);
        Assert.Contains("\"sensorReference\":\"Bus Bay - Church Square\"", bus);
        Assert.Contains("\"kind\":\"LoadingBay\"", await http.GetStringAsync(api.Address + "Sensor/LoadingBay/Views/" + token));

        // The account without the permission still sees EV bays in its menu but neither restricted
        // kind.
        var other = Phone.Run(api, [.. Phone.LogInNewDriver, "menu"]);
        Assert.Contains("menu: EV Charging Bays", other);
        Assert.DoesNotContain("Bus Bays", other);
        Assert.DoesNotContain("Loading Bays", other);
    }

    // ---- the rules, in this process ----

    [Fact]
    public async Task PinColourAndStatus_FollowTheBaysState_AndDirectionsOpenThePlatformsMaps()
    {
        // Installs the device services once per process and points the app at this server.
        InProcess.Start(api);
        var vm = new SensorViewModel(null);
        Sensor Bay(bool online, bool occupied) => new() { sensorID = 5009, sensorStatus = new() { isOnline = online, isOccupied = occupied },
            sensorGPSPosition = new() { latititude = 54.2484, longitude = -6.9682 } };

        Assert.Equal(K.greencolor, vm.ShowPinIcon(Bay(true, false)).Color);
        Assert.Equal(K.redcolor, vm.ShowPinIcon(Bay(true, true)).Color);
        Assert.Equal(K.redcolor, vm.ShowPinIcon(Bay(false, false)).Color);
        // An offline bay reads Offline even when it is flagged occupied.
        Assert.Equal(("Unoccupied", "Occupied", "Offline"), (vm.StatusTxtHelper(true, false), vm.StatusTxtHelper(true, true), vm.StatusTxtHelper(false, true)));

        vm.SensorZonesList = [Bay(true, true)];
        // The previous pin is set with the listed bay's ID, 5009, and the addresses expected below
        // carry that bay's coordinates.
        vm.previousPin = new Maui.GoogleMaps.Pin { Label = "5009", Tag = "5009" };
        var opened = new List<Uri>();
        PhoneHost.Device.Hook(typeof(Launcher), "SetDefault", new Opens(opened));
        // Android opens Google Maps and iOS opens Apple Maps. The PhoneHost platform opens
        // nothing, which is why only two addresses are expected.
        foreach (var platform in new[] { DevicePlatform.Android, DevicePlatform.iOS, DevicePlatform.Create("PhoneHost") })
        {
            PhoneHost.Device.Hook(typeof(DeviceInfo), "SetCurrent", new Handset(platform));
            await vm.PinMapNavClicked();
        }
        // DeviceInfo is process-wide, so it is put back to the host's platform for the tests that
        // follow.
        PhoneHost.Device.Hook(typeof(DeviceInfo), "SetCurrent", new Handset(DevicePlatform.Create("PhoneHost")));
        Assert.Equal(new[] { "http://maps.google.com/?daddr=54.2484,-6.9682", "http://maps.apple.com/?daddr=54.2484,-6.9682" }, opened.Select(u => u.ToString()));
    }

    [Fact]
    public void Favourites_AreKeptPerKind_BySensorID_AndRemovedByASecondTap()
    {
        InProcess.Start(api);
        // Both lists live in the shared Settings, so they are set first, whatever earlier tests
        // stored.
        Settings.SetParticularFavList("", K.key_SensorType_ListEV);
        Settings.SetParticularFavList("", K.key_SensorType_ListLoadingBay);
        Sensor Bay() => new() { sensorID = 5004, sensorExtraInformation = new() { title = "EV Charger - Market Road" } };

        var details = new SensorDetailsViewModel(null, Bay(), K.key_SensorType_ListEV);
        details.SensorFav();
        // Favouriting from the EV details changes only the EV list.
        Assert.Equal(new[] { 5004 }, Settings.GetEVFavList().Select(b => b.sensorID));
        Assert.Empty(Settings.GetLoadingBayFavList());
        Assert.Equal((K.sRemoveFromFav, K.goldcolor), (details.Zone.FavouriteButtonText, details.Zone.StarColor));

        // The same bay read again (another object) opens as a favourite; a tap removes it.
        var again = new SensorDetailsViewModel(null, Bay(), K.key_SensorType_ListEV);
        // A new Sensor object with the same ID is recognised, so favourites are matched by
        // sensorID, not by reference.
        Assert.True(again.Zone.Favourited);
        again.SensorFav();
        Assert.Empty(Settings.GetEVFavList());
        Assert.Equal((K.sMarkAsFav, K.lightgreycolor, false), (again.Zone.FavouriteButtonText, again.Zone.StarColor, again.Zone.Favourited));
    }

    [Fact]
    public async Task AccessibleAreas_AreReusedForTenMinutes_ThenFetchedAgain()
    {
        InProcess.Start(api);
        var rest = ServiceHelper.GetService<IRestService>();
        // MinValue makes any stored copy too old, so the first call goes to the server, which
        // lists three areas.
        Settings.LastSensorAreaListChecked = DateTime.MinValue;
        Assert.Equal(3, (await rest.Sensor_Accessible_Area_List()).areaList.Count);

        // A copy kept nine minutes ago is used as it is; one kept eleven minutes ago is fetched again.
        Settings.LastSensorAreaList = "{\"status\":{\"rc\":0,\"success\":true},\"areaList\":[{\"sensorAreaID\":9,\"title\":\"Kept\"}]}";
        Settings.LastSensorAreaListChecked = DateTime.UtcNow.AddMinutes(-9);
        Assert.Equal("Kept", (await rest.Sensor_Accessible_Area_List()).areaList.Single().title);
        // Nine minutes is reused and eleven is fetched again, which puts the limit between them;
        // both stamps are set from UtcNow.
        Settings.LastSensorAreaListChecked = DateTime.UtcNow.AddMinutes(-11);
        Assert.Equal(3, (await rest.Sensor_Accessible_Area_List()).areaList.Count);
    }

    // ---- helpers ----

    /// <summary>What the phone showed after each command: [1] after the first command after logging in.</summary>
    static string[] Steps(string output) => output.Split("\n> ")[Phone.LogIn.Length..];

    /// <summary>The numbered list items on a screen, by their first text, comma separated.</summary>
    static string Items(string screen) => string.Join(",",
        Regex.Matches(screen, @"^  \d+\. ([^|\n]+?)(?: \||\n|$)", RegexOptions.Multiline).Select(m => m.Groups[1].Value));

    /// <summary>
    /// A fixed device whose only varying member is Platform. Hooked in through DeviceInfo's
    /// SetCurrent, it lets the directions code see each platform in turn.
    /// </summary>
    sealed class Handset(DevicePlatform platform) : IDeviceInfo
    {
        public string Model => "Handset";
        public string Manufacturer => "Test";
        public string Name => "Handset";
        public string VersionString => "1.0";
        public Version Version => new(1, 0);
        public DevicePlatform Platform => platform;
        public DeviceIdiom Idiom => DeviceIdiom.Phone;
        public DeviceType DeviceType => DeviceType.Virtual;
    }

    /// <summary>
    /// Records every URI the app asks to open instead of launching it; CanOpenAsync always answers
    /// yes.
    /// </summary>
    sealed class Opens(List<Uri> opened) : ILauncher
    {
        public Task<bool> CanOpenAsync(Uri uri) => Task.FromResult(true);
        public Task<bool> OpenAsync(Uri uri) { opened.Add(uri); return Task.FromResult(true); }
        /// <summary>
        /// File requests are refused and not recorded.
        /// </summary>
        public Task<bool> OpenAsync(OpenFileRequest request) => Task.FromResult(false);
        /// <summary>
        /// Goes through OpenAsync, so TryOpenAsync calls are recorded too.
        /// </summary>
        public Task<bool> TryOpenAsync(Uri uri) => OpenAsync(uri);
    }
}
