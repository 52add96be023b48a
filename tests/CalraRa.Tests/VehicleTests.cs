/*
 * Scripted phone sessions on the vehicle pages: adding, editing and deleting additional vehicles,
 * changing a registration that a toll tag or car park access depends on, and the refusals for a
 * parked vehicle. Tests that change the seeded driver's registration or tag run on an ApiServer of
 * their own and dispose it at the end. The rest share the collection's server and check lists
 * through Last, so earlier printings of the same page do not count.
 */
using Xunit;

namespace CalraRa.Tests;

[Collection("phone")]
public class VehicleTests(ApiServer api)
{

    /// <summary>The part of the output after the last time the phone printed this page.</summary>
    static string Last(string screen, string page) => screen[screen.LastIndexOf($"({page}) ==", StringComparison.Ordinal)..];

    [Fact]
    public void AdditionalVehicles_PrimaryFirst_AddTwoEditOneDeleteOne_EmptyRegistrationRefused()
    {
        // The first "tap Add" has an empty registration and must be refused; the typed
        // registrations are expected back in upper case.
        var screen = Phone.Run(api, [.. Phone.LogInNewDriver, "tap Manage Vehicles",
            "tap Add Vehicle", "tap Add",
            "type e.g. 123D4567 08ky4321", "tap Add",
            "tap Add Vehicle", "type e.g. 123D4567 221D555", "tap Add",
            "item 2", "type e.g. Rental Car Mum's car", "tap Update",
            "item 3", "tap Delete", "Yes"]);

        Assert.Contains("Toast: " + AppConfig.warning_VRNRequired, screen);
        Assert.Contains("Toast: 221D555 was removed from your vehicles.", screen);
        // Only the last printing of the list is checked, because earlier printings still hold
        // 221D555 from before it was deleted.
        var list = Last(screen, "AdditionalVehiclePage");
        Assert.Matches(@"1\.[^\n]*221LH987[^\n]*\*Primary Vehicle\*", list);
        Assert.Matches(@"2\.[^\n]*08KY4321[^\n]*Mum's car", list);
        Assert.DoesNotContain("221D555", list);
    }

    [Fact]
    public void ChangeRegistration_AsksAboutTheTollTag_AndTheNewRegistrationShowsEverywhere()
    {
        using var own = new ApiServer(); // the seeded driver's registration changes
        // Answering "No thanks." to the toll tag question must still save the new registration,
        // which then shows both in the vehicle list and on the car park access list.
        var screen = Phone.Run(own, [.. Phone.LogIn, "tap Manage Vehicles", "item 1",
            "type e.g. 123D4567 201mn777", "tap Update", "No thanks.",
            "menu", "go Car Park Access", "tap Continue"]);

        Assert.Contains("alert: " + AppConfig.confirm_TollingVRNMatch_Title, screen);
        Assert.Contains(AppConfig.confirm_TollingVRNMatch_Message, screen);
        Assert.Matches(@"1\.[^\n]*201MN777[^\n]*\*Primary Vehicle\*", Last(screen, "AdditionalVehiclePage"));
        Assert.Matches(@"1\.[^\n]*201MN777[^\n]*Not active", Last(screen, "CarParkAccessANPRPage"));
    }

    [Fact]
    public void EditAdditionalVehicle_OnATollTag_AsksAboutTheTollTag()
    {
        using var own = new ApiServer(); // the seeded tag moves to the new vehicle
        // The seeded tag is first moved to 151-D-333 and that registration is then added as a
        // vehicle, so editing it as item 3 touches a registration that has a toll tag.
        var screen = Phone.Run(own, [.. Phone.LogIn, "menu", "go Manage Toll Tags", "item 1", "type vehicle registration 151-d-333", "tap Update",
            "menu", "go Home", "tap Manage Vehicles", "tap Add Vehicle", "type e.g. 123D4567 151-D-333", "tap Add",
            "item 3", "type e.g. 123D4567 152-D-444", "tap Update", "No thanks."]);

        Assert.Contains("alert: " + AppConfig.confirm_TollingVRNMatch_Title, Phone.After(screen, "tap Update"));
    }

    [Fact]
    public void CarParkAccess_IntroFromAppControls_ActivateShowsQRCodeAddress_ThenDeactivate()
    {
        // Changing a registration is refused while that vehicle has car park access, even with a
        // new registration typed.
        var screen = Phone.Run(api, [.. Phone.LogInNewDriver, "menu", "go Car Park Access", "tap Continue",
            "item 1", "tap Activate Car Park Access",
            "type e.g. 123D4567 221LH988", "tap Update", // refused while it has access
            "back", "item 1", "tap Deactivate Car Park Access", "back"]);

        Assert.Contains("label: Car Park Access by number plate:", screen); // the seed's overwrite, not AppConfig's text
        Assert.Contains("Toast: 221LH987 has car park access; deactivate it before you change its registration.", screen);
        // While access is active, the row ends with a QR code address; after deactivation the last
        // list must have none.
        Assert.Matches(@"1\.[^\n]*221LH987[^\n]*Car Park Access: Active[^\n]*<https://bwipjs-api\.metafloor\.com/\?bcid=qrcode&scale=6&text=CALRARA-ANPR-CR100002>", screen);
        var list = Last(screen, "CarParkAccessANPRPage");
        Assert.Matches(@"1\.[^\n]*221LH987[^\n]*Car Park Access: Not active", list);
        Assert.DoesNotContain("bwipjs", list);
    }

    [Fact]
    public void EditPage_ParkedVehicleKeepsItsRegistrationAndCantBeDeleted_ButCanBeActivated()
    {
        // The parked vehicle (item 2) can still be activated and deactivated, but changing its
        // registration and deleting it are both refused with the parking message.
        var screen = Phone.Run(api, [.. Phone.LogIn, "tap Manage Vehicles", "item 2",
            "tap Activate", "tap Deactivate", "type e.g. 123D4567 12D99999", "tap Update", "tap Delete", "Yes"]);

        Assert.Contains("Toast: 12D34567 is parked in Monaghan Zone A until", screen);
        Assert.Contains("you can change its registration when that parking ends.", screen);
        Assert.Contains("you can remove it when that parking ends.", screen);
        // After Activate, the page must end with the active status and a Deactivate button.
        Assert.Matches(@"label: Car Park Access: Active\s+button: Deactivate\s+== end ==", screen);
        // After Deactivate, a toast is followed by the inactive status, and the page ends with an
        // Activate button.
        Assert.Matches(@"Toast: Car park access is no longer active for 12D34567.\s+[^>]*label: Car Park Access: Not active\s+button: Activate\s+== end ==", screen);
    }
}
