/*
 * Parking tests drive the phone through city and zone lists, the zone map and paying to park now,
 * in the future, for an additional vehicle and at a hub, then check the prices, balances and
 * messages shown. All tests share one ApiServer through IClassFixture, so a vehicle parked by one
 * test stays parked for the next; that is why several command lists answer a Currently Parked
 * question that may or may not appear. The other tests call the app's view models, helpers and
 * converters in this process, using Settings on the device services the static constructor
 * installs once, and reach private members by reflection.
 */
using System.Globalization;
using System.Reflection;
using System.Text.RegularExpressions;
using CalraRa.Helpers;
using CalraRa.Models;
using CalraRa.Shared.HubModels;
using CalraRa.Shared.Models.Map;
using CalraRa.ViewModels;
using Location = Microsoft.Maui.Devices.Sensors.Location;
using Xunit;

namespace CalraRa.Tests;

/// <summary>The parking jobs: city and zone lists, the zone map, parking now, in the future and at the hub, parking status.</summary>
public class ParkingTests(ApiServer api) : IClassFixture<ApiServer>
{
    /// <summary>
    /// Installed once for the class, before any test reads or writes Settings.
    /// </summary>
    static ParkingTests() => PhoneHost.Device.Install(Phone.NewPhone(), null, "CalraRa");



    /// <summary>The balances the home page showed, first and last.</summary>
    static (decimal first, decimal last) Balances(string screen)
    {
        // Every balance label the home page printed is parsed with the invariant culture; a screen
        // showing €50.00 and later €45.90 gives (50.00, 45.90). At least one label must appear, or
        // shown[0] throws.
        var shown = Regex.Matches(screen, @"label: My Balance\s+label: €([\d.]+)").Select(m => decimal.Parse(m.Groups[1].Value, CultureInfo.InvariantCulture)).ToList();
        return (shown[0], shown[^1]);
    }

    [Fact]
    public void Lists_MergeHubMerchantsIntoTheCities_AndEachCityShowsItsZones()
    {
        // item 1 opens the first city's zones, back returns, item 3 opens the third city, and item
        // 2 picks its second zone.
        var screen = Phone.Run(api, [.. Phone.LogIn, "tap Park Now", "item 1", "back", "item 3", "item 2"]);

        var cities = Phone.After(screen, "tap Park Now");
        Assert.Contains("1. Drogheda", cities);
        Assert.Contains("3. Monaghan", cities);
        Assert.DoesNotContain("4.", cities.Split("== end ==")[0]); // the hub merchant "Monaghan" gives way to the city
        // Each zone row carries its colour marker and its opening hours.
        Assert.Contains("1. Drogheda West Street (Red) | Hours (08:00 - 18:00)", Phone.After(screen, "item 1"));
        Assert.Contains("2. Monaghan Zone B Car Park (Blue) | Hours (08:00 - 20:00)", Phone.After(screen, "item 3"));
        var page = Phone.After(screen, "item 2");
        Assert.Contains("(ParkVehiclePageOne)", page);
        // The picker shows the chosen duration in brackets, then every choice; one hour is
        // preselected and priced at €1.00.
        Assert.Contains("picker: Choose duration [1 Hour] : 1 Hour | 2 Hours | 4 Hours | All Day (8 Hours)", page);
        Assert.Contains("label: €1.00", page);
    }

    [Fact]
    public void ZoneMap_PinsZonesAndHubPolygons_APinOpensItsOverlay_ParkHereGoesOn()
    {
        // tbMapLocation opens the list of map places, pin 102 taps that zone's pin, and Park Here
        // leaves the overlay for that zone's parking page.
        var screen = Phone.Run(api, [.. Phone.LogIn, "tap Park Now", "go Map", "tap tbMapLocation", "", "pin 102", "tap Park Here"]);

        var map = Phone.After(screen, "go Map");
        // Zone pins are labelled by ID, name and coordinates; hub car parks and polygon zones get
        // pins as well.
        Assert.Contains("pin: 101 - Monaghan Zone A (Red) (54.2486, -6.9686)", map);
        Assert.Contains("pin: 9002 - Drogheda Scotch Hall Car Park (Blue)", map);
        Assert.Contains("pin: 9001 - Drogheda West Street (Red) (53.7151, -6.3517)", map); // the polygon's centred pin
        Assert.Contains("buttons: My Location | Monaghan Town Centre | Dundalk Town Centre | Dundalk, Louth Hospital | Close", Phone.After(screen, "tap tbMapLocation"));
        var overlay = Phone.After(screen, "pin 102");
        Assert.Contains("label: Hours: 08:00-20:00", overlay);
        Assert.Contains("label: Durations: 1 Hour/2 Hours/4 Hours/All Day (8 Hours)", overlay);
        // Park Here must land on the parking page of the pinned zone, 102, shown by its name.
        Assert.Contains("label: Monaghan Zone B Car Park (Blue)", Phone.After(screen, "tap Park Here"));
    }

    [Fact]
    public void ParkNow_StoredCreditPaysRateAndSms_AParkedVehicleIsAskedAbout_ANewCardStaysUnpaid()
    {
        // The second "Confirm" answers "Currently Parked" when another test has parked the vehicle (else it is an unknown command).
        var screen = Phone.Run(api, [.. Phone.LogIn, "tap Park Now", "item 3", "item 1", "pick Choose duration 2 Hours", "check Sms Expiry Reminder",
            "tap Next", "tap Pay - Account Credit", "Confirm", "Confirm", "tap Home",
            "tap Park Now", "item 3", "item 1", "tap Next", "tap Pay - New Card", "Confirm", "Confirm", "tap Home"]);

        // With the SMS reminder ticked, two hours must cost €4.10.
        Assert.Contains("label: €4.10", Phone.After(screen, "check Sms Expiry Reminder"));
        Assert.Contains("191MN1234 is parked in Monaghan Zone A (Red) until", screen);
        // Parking the same vehicle again in the same zone is met by the Currently Parked question,
        // and the new card, which the server leaves unpaid, ends with the cancelled-payment
        // message.
        Assert.Contains("alert: Currently Parked", Phone.After(screen, "tap Pay - New Card"));
        Assert.Contains(K.status_PaymentCancelledMessage, Phone.After(screen, "tap Pay - New Card"));
        // Only the stored-credit payment may move the balance: if the first balance shown is
        // €50.00, the last must be €45.90.
        var (first, last) = Balances(screen);
        Assert.Equal(first - 4.10m, last);
    }

    [Fact]
    public void ParkNow_TheSmsReminderStaysInThePriceOfAnotherDuration()
    {
        // Here the reminder is ticked before the duration is changed, and the new price must still
        // include it.
        var screen = Phone.Run(api, [.. Phone.LogIn, "tap Park Now", "item 3", "item 1", "check Sms Expiry Reminder", "pick Choose duration 2 Hours"]);

        Assert.Contains("label: €4.10", Phone.After(screen, "pick Choose duration 2 Hours"));
    }

    [Fact]
    public void ParkNow_ADeclinedStoredCardIsSaid()
    {
        // The second "Confirm" answers "Currently Parked" when another test has parked the vehicle.
        var screen = Phone.Run(api, [.. Phone.LogIn, "tap Park Now", "item 3", "item 1", "tap Next", "tap Pay Stored Card", "Confirm", "Confirm", "OK"]);

        // The server declines the stored card, so the page must say so and nothing is paid.
        Assert.Contains("Your stored card was declined; the parking was not paid.", screen);
    }

    [Fact]
    public void ParkNow_RefusesCreditTheAccountLacks()
    {
        // The new driver's account has no credit, so the €1.50 parking is refused and no status
        // page follows.
        var screen = Phone.Run(api, [.. Phone.LogInNewDriver, "tap Park Now", "item 2", "item 2", "tap Next", "tap Pay - Account Credit", "Confirm", "OK"]);

        Assert.Contains("Your balance of €0.00 is not enough for this parking (€1.50); please top up.", Phone.After(screen, "tap Pay - Account Credit"));
        Assert.DoesNotContain("(StatusPage)", screen);
    }

    [Fact]
    public void ParkInFuture_IsQueuedAtThatDaysRate_AndAnAdditionalVehicleParksNow()
    {
        // A day a year ahead keeps the start in the future whenever the test runs.
        var day = DateTime.Today.AddYears(1);
        var screen = Phone.Run(api, [.. Phone.LogIn, "tap Park Now", "item 2", "item 1", "check Park at a future date", $"type Date {day:yyyy-MM-dd}", "type Time 10:30",
            "pick Choose duration 3 Hours", "tap Next", "tap Pay - Account Credit", "Confirm", "Confirm", "tap Home",
            "tap Park Now", "item 3", "item 2", "tap Change VRN", "item 2", "tap Next", "tap Pay - Account Credit", "Confirm"]);

        Assert.Contains("label: €6.60", Phone.After(screen, "pick Choose duration 3 Hours")); // €2.20 an hour from February 2027
        // The booking ends at 13:30, the 10:30 start plus the three hours chosen.
        Assert.Contains($"191MN1234 is booked to park in Dundalk Zone A (Red) from {day:dd/MM} 10:30 until 13:30.", screen);
        // Change VRN lists the account's vehicles; item 2 is the additional van, which is then
        // paid for from credit.
        Assert.Contains("label: 12D34567 - Work van", Phone.After(screen, "item 2"));
        Assert.Contains("12D34567 is parked in Monaghan Zone B Car Park (Blue) until", Phone.After(screen, "tap Pay - Account Credit"));
    }

    [Fact]
    public void ParkNow_AnAdditionalVehiclePaidByANewCard_IsTheOneParked()
    {
        // The shared server is set to report new-card payments as paid, and is set back in finally
        // so the other tests on it still see them unpaid.
        api.SetBillingPaid(true);
        try
        {
            // The second "Confirm" answers "Currently Parked": the seeded work van is parked in Monaghan Zone A.
            var screen = Phone.Run(api, [.. Phone.LogIn, "tap Park Now", "item 3", "item 2", "tap Change VRN", "item 2", "tap Next",
                "tap Pay - New Card", "Confirm", "Confirm", "tap Home", "tap Parking Status"]);

            var status = Phone.After(screen, "tap Parking Status");
            // The van, not the default vehicle, must be the one parked in Zone B Car Park.
            Assert.Matches(@"12D34567 [^\n]*Monaghan Zone B Car Park", status);
            Assert.DoesNotMatch(@"191MN1234 [^\n]*Monaghan Zone B Car Park", status);
        }
        finally { api.SetBillingPaid(false); }
    }

    [Fact]
    public void HubParking_TheHubPricesTheDuration_AndStoredCreditPaysIt()
    {
        // In a hub zone the duration list and the price come from the hub, and Pay asks for
        // confirmation before the credit is taken.
        var screen = Phone.Run(api, [.. Phone.LogIn, "tap Park Now", "item 1", "item 1", "pick Choose duration 2 hours",
            "tap Next", "tap Pay", "Confirm", "tap Home"]);

        Assert.Contains("label: €4.80", Phone.After(screen, "pick Choose duration 2 hours"));
        Assert.Contains("alert: Confirm Payment", Phone.After(screen, "tap Pay"));
        Assert.Contains("191MN1234 is parked in Drogheda West Street (Red) until", screen);
        var (first, last) = Balances(screen);
        // The balance must drop by exactly the hub's price, €4.80.
        Assert.Equal(first - 4.80m, last);
    }

    /// <summary>The app's services in this process, against the API stand-in.</summary>
    IRestService Services() => InProcess.UseApi(api);

    [Fact]
    public async Task ParkingStatus_ListsTheVehiclesParkedNow_OrTheServersMessage()
    {
        // Services points the app's services in this process at the shared server.
        var rest = Services();
        // LogIn stores the token and its whole response in Settings, so the view model's later
        // calls act for that user.
        async Task LogIn(string email, string password)
        {
            var r = await rest.Customer_Token_Login(new LoginRequest { loginName = email, loginPass = password });
            Settings.UserAuthenticationToken = r.tokenResponse.token;
            Settings.ManagementUserTokenClass = Newtonsoft.Json.JsonConvert.SerializeObject(r.tokenResponse);
        }
        var vm = new ParkingStatusViewModel();

        // The new driver has nothing parked, so the page must show the not-parked message.
        await LogIn("new.driver@example.com", "Parking2!");
        await vm.OnPageLoad();
        Assert.True(vm.IsNotParked);
        Assert.Equal("You have no vehicles parked at the moment.", vm.NotParkedMessage);

        await LogIn("driver@example.com", "Parking1!");
        // Parking in zone 202 for four hours, paid straight from stored credit, gives the page
        // something to list.
        Assert.True((await rest.Parking_ParkCustomerStoredCredit(new RequestModels.ParkUserStoredCreditRequest { zoneID = 202, duration = 4 })).status.success);
        await vm.OnPageLoad();
        var parked = Assert.Single(vm.ParkingStatusCollection, p => p.zoneName == "Dundalk Zone B (Blue)");
        Assert.Equal("191MN1234", parked.userReference);
        // The expiry is printed to the minute, so it can sit up to a minute under now plus four
        // hours, and the test's own running time adds a little more; the range allows two minutes
        // below and none above.
        Assert.InRange(DateTime.ParseExact(parked.expiryTime, "yyyy-MM-dd HH:mm", CultureInfo.InvariantCulture), DateTime.Now.AddHours(4).AddMinutes(-2), DateTime.Now.AddHours(4));
        Assert.True(vm.IsParked);
    }

    [Fact]
    public async Task PreHubCityList_PutsTheSelectedCityFirst_AndCountsThemInTheTitle()
    {
        // Called for its side effect of pointing the services at the server.
        Services();
        // City ID 2 is stored as the selected city, so it must come first: Dundalk before
        // Monaghan.
        Settings.SelectedCityID = 2;
        var vm = new CityListViewModel(null, null);

        // The command is not awaited here, so the loop polls every 100 ms, for up to about ten
        // seconds, until the cities arrive.
        vm.GetCitiesCommand.Execute(null);
        for (var i = 0; i < 100 && vm.Cities.Count == 0; i++) await Task.Delay(100);

        Assert.Equal(new[] { "Dundalk", "Monaghan" }, vm.Cities.Select(c => c.city));
        // The title ends with the number of cities in brackets, here (2).
        Assert.Equal(K.title_CitiesPage + " (2)", vm.Title);
    }

    // ---- the rules the jobs rest on ----

    [Fact]
    public void MapPolygonOverlay_EachOutlineIsAFreshPolygonOnTheMayoMap()
    {
        // Each public static method of MapPolygonOverlay is one outline, and there must be more
        // than 40.
        var outlines = typeof(MapPolygonOverlay).GetMethods(BindingFlags.Public | BindingFlags.Static).ToList();
        Assert.True(outlines.Count > 40);
        foreach (var m in outlines)
        {
            var points = (List<Maui.GoogleMaps.Position>)m.Invoke(null, null);
            // An outline needs at least three distinct points to enclose an area.
            Assert.True(points.Distinct().Count() >= 3, m.Name);
            // Every point must lie inside the latitude and longitude box given here.
            Assert.All(points, p => Assert.True(p.Latitude is > 53.5 and < 54.2 && p.Longitude is > -9.8 and < -8.8, $"{m.Name}: {p.Latitude}, {p.Longitude}"));
            // Clearing the returned list and calling again must still give points, so each call
            // builds a fresh list instead of handing out one shared list.
            points.Clear();
            Assert.NotEmpty((List<Maui.GoogleMaps.Position>)m.Invoke(null, null));
        }
    }

    [Fact]
    public void LocationAndGps_ParseCoordinates_MeasureDistanceAndBearing()
    {
        // Surrounding spaces are trimmed before parsing.
        var p = LocationHelper.ValidateLatLng(" 54.2486 ", "-6.9686");
        Assert.Equal((54.2486, -6.9686), (p.Latitude, p.Longitude));
        // If either part is not a number, the coordinate checked comes back as 0.
        Assert.Equal((0d, 0d), (LocationHelper.ValidateLatLng("54.2486", "west").Latitude, LocationHelper.ValidateLatLng("north", "-6.9").Longitude));

        // Identical points are 0 km apart.
        Assert.Equal(0, GpsHelper.CalculateDistanceToRegionHelper(54.249, -6.968, 54.249, -6.968));
        // The two points lie 44 to 46 km apart, the result is already rounded to one decimal, and
        // the Location overload must give the same figure.
        var km = GpsHelper.CalculateDistanceToRegionHelper(54.249, -6.968, 54.0037, -6.405);
        Assert.InRange(km, 44, 46);
        Assert.Equal(Math.Round(km, 1), km);
        Assert.Equal(km, GpsHelper.GetDistanceBetweenTwoLocations(new Location(54.249, -6.968), new Location(54.0037, -6.405)));

        // Due north is 0° and due east 90°; the comparisons hold to six decimal places.
        Assert.Equal(0, GpsHelper.DegreeBearing(54, -7, 55, -7), 6);
        Assert.Equal(90, GpsHelper.DegreeBearing(54, -7, 54, -6), 6);
        Assert.Equal(90, GpsHelper.DegreeBearing(0, 179, 0, -179), 6); // east across the date line, not west
        // From 179° W to 179° E is 2° of longitude westward, so the bearing is 270.
        Assert.Equal(270, GpsHelper.DegreeBearing(0, -179, 0, 179), 6);
    }

    [Fact]
    public void ZoneColours_OccupancyFirst_ThenTheNamesColourMarkerWithTheOverlay_ElseCarParksBlue()
    {
        // Overlay rewrites the stored app control settings so that the map overlay flag is on or
        // off for the calls that follow.
        var c = new StringToColourConverter();
        void Overlay(bool on) => Settings.LastAppControlSettingsResponse = Newtonsoft.Json.JsonConvert.SerializeObject(
            new AppControlSettingsResponse { status = new RCResponse(0, ""), appSettings = new AppControlSettings { on_MapOverlay = on } });

        Overlay(true);
        // Occupancy words decide first: Available gives green and Occupied gives red.
        Assert.Equal(AppConfig.greencolor, c.ReturnColourForZone("Bay 4 Available"));
        Assert.Equal(AppConfig.redcolor, c.ReturnColourForZone("Occupied Space"));
        // Otherwise the bracketed colour in the name decides, with surrounding spaces ignored;
        // Pink maps to light pink and Amber to orange.
        Assert.Equal(AppConfig.lightpinkcolor, c.ReturnColourForZone(" Church Street (Pink) "));
        Assert.Equal(AppConfig.orangecolor, c.ReturnColourForZone("Quay (Amber)"));
        Assert.Equal(AppConfig.bluecolor, c.ReturnColourForZone("Zone B Car Park (Blue)"));
        // A name with no colour marker is black, and the default-colour token is red.
        Assert.Equal(AppConfig.blackcolor, c.ReturnColourForZone("Zone without a marker"));
        Assert.Equal(AppConfig.redcolor, c.ReturnColourForZone("_return_default_colour_"));
        // Convert ignores letter case and turns null into red.
        Assert.Equal(AppConfig.lightpinkcolor, c.Convert("CHURCH STREET (PINK)", typeof(object), null, CultureInfo.InvariantCulture));
        Assert.Equal(AppConfig.redcolor, c.Convert(null, typeof(object), null, CultureInfo.InvariantCulture));

        Overlay(false);
        // With the overlay off, the name's (Red) is ignored and a car park is blue.
        Assert.Equal(AppConfig.bluecolor, c.ReturnColourForZone("Scotch Hall Carpark (Red)"));
        Assert.Equal(AppConfig.redcolor, c.ReturnColourForZone("_return_default_colour_"));
    }

    [Fact]
    public void HubDurations_StepByTheMinimumUpToTheMaximum_OneDurationIsChosenForYou()
    {
        // Minimum 30 and maximum 100 minutes: steps of 30 give 30, 60 and 90, and the maximum,
        // 100, closes the list although it is not a multiple of 30.
        var zone = new HubZoneDetail { minUnitDuration = 30, maxUnitDuration = 100, timeUnit = new HubTimeUnit { unitName = "minute" } };
        var steps = zone.ReturnListOfDurations(zone);
        Assert.Equal(new[] { 30m, 60m, 90m, 100m }, steps.Select(d => d.duration));
        // Descriptions turn minutes into hours and minutes: 90 reads as 1 hour 30 minutes and 100
        // as 1 hour 40 minutes.
        Assert.Equal(new[] { "30 minutes", "1 hour", "1 hour 30 minutes", "1 hour 40 minutes" }, steps.Select(d => d.description));

        // A service provider is set up only if none exists, leaving one made earlier in place.
        if (Service.ServiceHelper.Services == null)
            Service.ServiceHelper.Initialize(new ServiceCollection().BuildServiceProvider());
        // With minimum and maximum both 2 hours there is a single duration, which is chosen for
        // the user as the default.
        var one = new HubParkingViewModel(null, new HubZoneDetail { minUnitDuration = 2, maxUnitDuration = 2, timeUnit = new HubTimeUnit { unitName = "hour" } });
        Assert.Single(one.Durations);
        Assert.True(one.HasOnlyOneDuration && !one.HasDurations);
        Assert.Equal("2 hours", one.DefaultDuration);

        // The minute zone's four steps give a list to choose from.
        var many = new HubParkingViewModel(null, zone);
        Assert.Equal(4, many.Durations.Count);
        Assert.True(many.HasDurations && !many.HasOnlyOneDuration);
    }

    [Fact]
    public void ParkingPrice_TheSmsReminderIsAddedAndTakenOff_AFutureStartDropsSeconds_AndMayNotBePast()
    {
        // An empty service provider replaces any earlier one before the view model is built.
        Service.ServiceHelper.Initialize(new ServiceCollection().BuildServiceProvider());
        var zone = new ZoneExtendedDetails { smsReminderAvailable = true, smsCost = 0.10 };
        zone.availability.durations.Add(new Duration { description = "1 Hour", duration = "1" });
        // The base rate is set to €2.00, and the zone's SMS cost is €0.10.
        var vm = new ParkingViewModel(null, zone) { ParkingRate = 2.00m };

        // Ticking the reminder adds the SMS cost, 2.00 + 0.10 = 2.10, and unticking it takes the
        // cost off again.
        vm.SMSExpiryReminder = true;
        Assert.Equal(2.10m, vm.ParkingRate);
        vm.SMSExpiryReminder = false;
        Assert.Equal(2.00m, vm.ParkingRate);

        // Both members are private, so they are reached by reflection.
        var at = typeof(ParkingViewModel).GetMethod("SelectedFutureParkingDatetime", BindingFlags.NonPublic | BindingFlags.Instance);
        var valid = typeof(ParkingViewModel).GetMethod("isValid", BindingFlags.NonPublic | BindingFlags.Instance);
        vm.SelectedDate = new DateTime(2027, 6, 5);
        vm.SelectedTime = new TimeSpan(14, 30, 45);
        // Seconds are dropped: 14:30:45 becomes 14:30:00.
        Assert.Equal(new DateTime(2027, 6, 5, 14, 30, 0), at.Invoke(vm, null));

        vm.ParkInFutureSelected = true;
        // ValidAt splits a start time into the date and time the page would hold, then calls
        // isValid with a future start selected.
        bool ValidAt(DateTime start) { vm.SelectedDate = start.Date; vm.SelectedTime = start.TimeOfDay; return (bool)valid.Invoke(vm, null); }
        Assert.True(ValidAt(DateTime.Now.AddMinutes(-3))); // five minutes' grace
        Assert.False(ValidAt(DateTime.Now.AddMinutes(-6)));
    }
}
