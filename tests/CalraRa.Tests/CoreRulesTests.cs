/*
 * Checks small rules that need no phone screen: encryption that round-trips under a key made from
 * a string, the currency converter's formats, sensor favourites kept per list key, and app control
 * settings that override AppConfig defaults only for the keys their additional-settings JSON
 * carries. SettingsRulesTests installs the phone's device services once, in its static
 * constructor, before its tests touch Settings.
 */
using System.Globalization;
using System.Security.Cryptography;
using CalraRa.Converters;
using Xunit;

namespace CalraRa.Tests;

public class CoreRulesTests
{
    [Fact]
    public void DataSecs_RoundTrips_AndRefusesAnotherKey()
    {
        // Both calls make the key with ToSecureString from the same text; decrypting with a key
        // made from other text must throw a CryptographicException or a type derived from it.
        var cipher = DataSecs.EncryptString("user|secret|2026/12/13 10:00:00", DataSecs.ToSecureString("user"));

        Assert.Equal("user|secret|2026/12/13 10:00:00", DataSecs.DecryptString(cipher, DataSecs.ToSecureString("user")));
        Assert.ThrowsAny<CryptographicException>(() => DataSecs.DecryptString(cipher, DataSecs.ToSecureString("other")));
    }

    [Fact]
    public void CurrencyTextConverter_FormatsNumbersAndKeepsOtherText()
    {
        var c = new CurrencyTextConverter();
        // Numbers, and strings that parse as numbers, get a euro sign and two decimals (5.5
        // becomes €5.50, "12" becomes €12.00); other text passes through unchanged and null
        // becomes empty.
        Assert.Equal("€5.50", c.Convert(5.5m, typeof(string), null, CultureInfo.InvariantCulture));
        Assert.Equal("€12.00", c.Convert("12", typeof(string), null, CultureInfo.InvariantCulture));
        Assert.Equal("free", c.Convert("free", typeof(string), null, CultureInfo.InvariantCulture));
        Assert.Equal("", c.Convert(null, typeof(string), null, CultureInfo.InvariantCulture));
    }
}

/// <summary>Settings' own rules, in this process with the phone's device services installed.</summary>
[Collection("phone")]   // the device services are the process's: one class at a time installs and uses them
public class SettingsRulesTests
{
    static SettingsRulesTests() => PhoneHost.Device.Install(Phone.NewPhone(), null, "CalraRa");

    [Fact]
    public void Favourites_AreKeptPerList_AndRemovedBySensor()
    {
        var bay = new Models.SpacefinderModels.Sensor { sensorID = 7 };
        var key = K.key_SensorType_ListEV;
        // Two sensors, IDs 7 and 8, are stored under the EV key only.
        Settings.SetParticularFavList(Newtonsoft.Json.JsonConvert.SerializeObject(new[] { bay, new Models.SpacefinderModels.Sensor { sensorID = 8 } }), key);

        // A new Sensor with ID 7 is found, so the match is by sensorID, not by reference; the bus
        // bay list, kept under another key, stays empty.
        Assert.True(Settings.IsSensorInList(Settings.GetEVFavList(), new Models.SpacefinderModels.Sensor { sensorID = 7 }));
        Assert.Empty(Settings.GetBusBayFavList());
        // Removing ID 7 reports true and leaves ID 8; a second removal finds nothing and reports
        // false.
        Assert.True(Settings.RemoveSensorFromListAndSaveList(bay, key));
        Assert.False(Settings.IsSensorInList(Settings.GetEVFavList(), bay));
        Assert.Single(Settings.GetEVFavList());
        Assert.False(Settings.RemoveSensorFromListAndSaveList(bay, key));
    }

    [Fact]
    public void AppControlSettings_OverwriteAnAppConfigDefault_OnlyUnderItsKey()
    {
        // An empty stored response falls back to the AppConfig defaults.
        Settings.LastAppControlSettingsResponse = "";
        Assert.Equal(AppConfig.privacyPolicyURL, Settings.PrivacyPolicyURL);
        Assert.False(Settings.ShowCarParkAccessInThisApp());

        // showCarParkAccess is the string "true", yet it reads as true; ParkOnceOffURI has no key
        // here and keeps its default.
        var json = Newtonsoft.Json.JsonConvert.SerializeObject(new { privacyPolicyURL = "http://127.0.0.1/privacy", showCarParkAccess = "true" });
        Settings.LastAppControlSettingsResponse = Newtonsoft.Json.JsonConvert.SerializeObject(new Models.AppControlSettingsResponse
        {
            status = new RCResponse(0, ""),
            appSettings = new Models.AppControlSettings { json_AdditionalSettings = json },
        });
        Assert.Equal("http://127.0.0.1/privacy", Settings.PrivacyPolicyURL);
        Assert.True(Settings.ShowCarParkAccessInThisApp());
        Assert.Equal(AppConfig.parkOnceOffURI, Settings.ParkOnceOffURI);
    }
}
