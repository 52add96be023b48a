/*
 * Tests the car screen's list of bays in two ways: once through phone commands after opening
 * accessible parking, and once by building the place-list template straight from a stored location
 * and a stored sensor response, where an empty response must give a placeholder row.
 */
using AndroidX.Car.App;
using AndroidX.Car.App.Model;
using CalraRa.Models.SpacefinderModels;
using CalraRa.Platforms.Android.AndroidAuto.Screens;
using Newtonsoft.Json;
using Xunit;

namespace CalraRa.Tests;

[Collection("phone")]
public class AndroidAutoTests(ApiServer api)
{
    [Fact]
    public void Car_ListsBaysNearestFirst_TapNavigates_ExitFinishes()
    {
        // car shows the car screen for the map page opened on the phone; car tap picks a row or an
        // action by its text.
        var screen = Phone.Run(api, [.. Phone.LogIn, "tap Accessible Parking", "car", "car tap Church", "car tap Exit"]);

        Assert.Contains("== car: Accessible Spaces ==", screen);
        Assert.Contains("anchor: 54.2486,-6.9686 (marker Red)", screen);
        Assert.Contains("row 1: Accessible Bay - Church Square | 0.1km - Available space | marker Green", screen);
        Assert.Contains("Accessible Bay - Dublin Street | 0.1km - Currently unavailable. | marker Red", screen);
        Assert.Contains("actions: Exit", screen);
        // Tapping a row starts a navigation intent whose geo query holds that bay's coordinates.
        Assert.Contains("car: starts Intent { act=androidx.car.app.action.NAVIGATE dat=geo:0,0?q=54.2486,-6.9686 }", screen);
        Assert.Contains("car: the car app finished", screen);
    }

    /// <summary>
    /// Every bay shares longitude -6.4 with the stored location, so distance depends only on
    /// latitude: 0.01° is about 1.1 km, 0.02° about 2.2 km, 0.0003° about 0.03 km, and 10° over a
    /// thousand.
    /// </summary>
    static Sensor Bay(string title, double lat, bool online, bool occupied) => new()
    {
        sensorExtraInformation = { title = title },
        sensorGPSPosition = { latititude = lat, longitude = -6.4 },
        sensorStatus = { isOnline = online, isOccupied = occupied },
    };

    [Fact]
    public void Template_RoundsDistances_ColoursFreeAndTaken_AndWithNoBaysShowsThePlaceholderAndItsToast()
    {
        // The phone's own device services (preferences in a file of its own).
        PhoneHost.Device.Install(Phone.NewPhone(), null, "CalraRa");
        Settings.UserLocation = JsonConvert.SerializeObject(new Location(54.0, -6.4));
        Settings.LastSensorResponse = JsonConvert.SerializeObject(new SensorLocationDataResponse
        {
            sensorList = [Bay("Far", 64.0, true, false), Bay("Offline", 54.02, false, false), Bay("Taken", 54.01, true, true), Bay("Here", 54.0003, true, false)],
        });
        var context = new CarContext();

        // Rows come out nearest first and the anchor is the nearest bay; online free bays are
        // green, while taken or offline ones are red.
        var t = (PlaceListMapTemplate)new AAPlaceListMapTemplate(context).OnGetTemplate();
        var rows = t.ItemList.Items.Cast<Row>().Select(r => $"{r.Title}: {string.Join("/", r.Texts)} {r.Metadata.Place.Marker.Color}");
        // Under 0.05 km and from 1000 km the distance is left out.
        Assert.Equal(["Here: Available space Green", "Taken: 1.1km - Currently unavailable. Red",
            "Offline: 2.2km - Currently unavailable. Red", "Far: Available space Green"], rows);
        Assert.Equal(54.0003, t.Anchor.Location.Latitude);

        // An empty stored response leaves no bays, so the template holds a single placeholder row
        // whose click shows the toast, caught by the handler added before the click.
        Settings.LastSensorResponse = "";
        string toast = null;
        context.ToastShown += (_, x) => toast = x.Text;
        var placeholder = (Row)((PlaceListMapTemplate)new AAPlaceListMapTemplate(context).OnGetTemplate()).ItemList.Items.Single();
        placeholder.OnClickListener.OnClick();
        Assert.Equal("Loading....", placeholder.Title);
        Assert.Equal("No parking zones found...", toast);
    }
}
