/*
 * Runs scripted phone sessions for the toll tag pages (activating, editing and ordering tags, tag
 * holders, car park access) and checks the printed screen text. It then tests the rules behind
 * those pages directly on the app's models and view models, with no phone involved. The session
 * tests log in first through Then and share one TollingApi for the whole class, so tags, fees and
 * balances changed by one test carry over to the others. The rules tests build view models with a
 * null argument and set ServiceHelper up once in a static constructor.
 */
using System.Text.RegularExpressions;
using CalraRa.Models;
using CalraRa.Service;
using CalraRa.ViewModels;
using Microsoft.Extensions.DependencyInjection;
using Xunit;

namespace CalraRa.Tests;

/// <summary>A server of the toll tag tests' own: their orders and fees do not change the seeded balance other tests see.</summary>
public sealed class TollingApi : IDisposable
{
    /// <summary>
    /// Created once per test class through IClassFixture and disposed by xUnit after that class's
    /// last test.
    /// </summary>
    public ApiServer Api { get; } = new();
    public void Dispose() => Api.Dispose();
}

/// <summary>
/// The "phone" collection keeps these tests from running in parallel with the other phone tests;
/// the class fixture gives them their own server, separate from the collection's.
/// </summary>
[Collection("phone")]
public class TollTagTests(TollingApi own) : IClassFixture<TollingApi>
{
    readonly ApiServer api = own.Api;

    /// <summary>
    /// Prepends the login commands, so every session starts on Home as the seeded driver.
    /// </summary>
    static string[] Then(params string[] commands) => [.. Phone.LogIn, .. commands];

    [Fact]
    public void ActivateTag_ThenItIsListed()
    {
        // The registration is typed in lower case; the assertions expect it upper-cased on both
        // the confirmation and the list.
        var screen = Phone.Run(api, Then("go Activate Toll Tag", "type serial number 31000077777", "type vehicle registration 12-d-4321", "tap Activate", "go Manage Toll Tags"));

        Assert.Contains("TollTag 31000077777 is now active for 12-D-4321.", screen);
        // [^=]* keeps the match inside the same printing of the Manage Toll Tags page: the
        // registration, one column, then the serial.
        Assert.Matches(@"\(ManageTollTagsPage\) ==[^=]*12-D-4321 \|[^|]*\| 31000077777", screen);
    }

    [Fact]
    public void ManageTag_ChangesRegistrationAndClass_DeclaresEV_AndAddsDeactivatesReactivatesAccess()
    {
        // Each "item 1" reopens the first tag's detail page after the previous action returns to
        // the list, and each "Yes" answers the confirmation for Add, Deactivate or Activate in
        // turn.
        var screen = Phone.Run(api, Then("go Manage Toll Tags", "item 1", "type vehicle registration 242-lh-9", "pick Choose Vehicle Class Bus", "tap Update",
            "item 1", "pick Choose EV Class Plug-in", "tap Update #2", "item 1", "tap Add", "Yes", "item 1", "tap Deactivate", "Yes", "item 1", "tap Activate", "Yes"));

        Assert.Matches(@"\(ManageTollTagsPage\) ==[^=]*242-LH-9 \|[^|]*\| 31000012345", screen);
        Assert.Contains("picker: Choose Vehicle Class [Class 3 - Bus or Coach]", screen);
        Assert.Contains("Toast: 242-LH-9 is declared as an electric vehicle.", screen);
        Assert.Contains("label: Approved", screen);
        Assert.Contains("Toast: Premium Car Park Access added for TollTag 31000012345; the €1.50 service fee", screen);
        Assert.Contains("Toast: Premium Car Park Access deactivated for TollTag 31000012345.", screen);
        Assert.Contains("Toast: Premium Car Park Access activated for TollTag 31000012345.", screen); // this month's fee is already paid
    }

    [Fact]
    public void PremiumCarParkAccess_ShowsTheMonthlyFeeNotice_ThenTheTagsWithTheirStatus()
    {
        var screen = Phone.Run(api, Then("go Car Park Access", "go Toll Tag", "tap Continue"));

        Assert.Contains("service fee of €1.50 (incl VAT) per month", screen);
        // The status may be either value because other tests sharing this class's server can add
        // access to the seeded tag, and xUnit does not fix the order of tests.
        Assert.Matches(@"\(CarParkAccessTagPage\) ==[^=]*\| Premium Car Park Access: (Not a|A)ctive \|", screen);
    }

    [Fact]
    public void OrderTag_StoredCreditPaysAndReducesTheBalance_CardsStayUnpaid()
    {
        // Tapping a payment option before the terms box is checked gives the terms toast; after
        // that, the second option is declined, the first pays from credit, and the third is
        // cancelled.
        var screen = Phone.Run(api, Then("go Order Toll Tag", "tap Next", "type vehicle registration 231-mn-55", "check I want to declare", "tap Next",
            "item 1", "check I accept the Terms and Conditions", "item 2", "Yes", "item 1", "Yes", "back", "item 3", "Yes", "tap Home"));

        Assert.Contains("label: EV Vehicle\nlabel: Yes", screen);
        Assert.Contains("Toast: You must agree to the tolling Terms and Conditions to proceed.", screen);
        Assert.Contains("Toast: Your card payment was declined; the order was not placed.", screen);
        Assert.Matches(@"Your TollTag order TT-\d+ was placed and €10.00 was taken from your credit", screen);
        Assert.Contains(AppConfig.status_PaymentCancelledMessage, screen);
        // Every My Balance label printed in the run is collected; the first is the balance at
        // login in this run, so fees charged by earlier tests on the shared server do not matter.
        var balances = Regex.Matches(screen, @"label: My Balance\nlabel: €([\d.]+)").Select(m => decimal.Parse(m.Groups[1].Value)).ToList();
        // Only the €10.00 credit payment may lower the balance: for example, 50.00 at login must
        // read 40.00 at the last Home, so the declined and cancelled card payments charged
        // nothing.
        Assert.Equal(balances[0] - 10m, balances[^1]);
    }

    [Fact]
    public void OrderTagHolder_NeedsATag_ThenPaysItemPriceFromCredit()
    {
        // The first "tap Next" comes before any tag is picked, which gives the toast checked
        // below.
        var screen = Phone.Run(api, Then("go Order Tag Holder", "tap Next", "pick Choose a Type Motorcycle", "pick Tap to select tolltag 31000012345", "tap Next",
            "type address 4 Dublin Street", "tap Pay Stored Credit"));

        Assert.Contains("Toast: Please select the tag the holder is for.", screen);
        Assert.Contains("label: €6.50", screen);
        Assert.Matches(@"Your order OR-\d+ was placed and €6.50 was taken from your credit. It will be posted to 4 Dublin Street.", screen);
    }
}

/// <summary>The rules the toll tag pages rest on, in the app's own models and view models.</summary>
public class TollTagRulesTests
{
    static TollTagRulesTests()
    {
        // Only sets a provider when none exists, so one already set in the test process is kept;
        // the empty provider resolves no services.
        if (ServiceHelper.Services == null) ServiceHelper.Initialize(new ServiceCollection().BuildServiceProvider());
    }

    [Fact]
    public void TollTagDetails_ShowsSerialAndPlate_NeverSendsIt_AndItsCopyLeavesTheNoteOut()
    {
        var d = new TollTagDetails("31000012345", 2, "191MN1234", "Family car");

        // customStr joins serial and registration with " - ", yet it must not appear in the JSON
        // sent to the API.
        Assert.Equal("31000012345 - 191MN1234", d.customStr);
        Assert.DoesNotContain("customStr", Newtonsoft.Json.JsonConvert.SerializeObject(d));
        // The copy constructor keeps serial, class and registration but not the third-party note.
        var copy = new TollTagDetails(d);
        Assert.Equal(("31000012345", 2, "191MN1234"), (copy.serialNumber, copy.vehicleClassID, copy.vrn));
        Assert.Null(copy.thirdPartyReference);
    }

    [Fact]
    public void ActivateTag_NeedsSerialAndRegistration()
    {
        // Validity needs both the serial number and the registration; the checks set them one at a
        // time.
        var vm = new ActivateTollTagViewModel(null);
        Assert.False(vm.IsValid());
        vm.SerialNumber = "31000077777";
        Assert.False(vm.IsValid());
        vm.VehicleRegistration = "12-D-4321";
        Assert.True(vm.IsValid());
    }

    [Fact]
    public void OrderSteps_PageTwoNeedsRegistrationNameAddressAndClass_PageThreeTheTerms()
    {
        var two = new OrderTollTagViewModel(null)
        {
            VehicleRegistration = "231-mn-55", VehicleClassID = 2,
            ContactDetails = new ContactDetails { firstName = "Dana", lastName = "Driver", addressLine1 = "12 Church Square" },
        };
        Assert.True(two.IsValid());
        // Each action blanks exactly one required field; a class ID of 0 counts as no class
        // chosen.
        foreach (var blank in new Action<OrderTollTagViewModel>[] { v => v.VehicleRegistration = "", v => v.ContactDetails.firstName = "",
                     v => v.ContactDetails.lastName = "", v => v.ContactDetails.addressLine1 = "", v => v.VehicleClassID = 0 })
        {
            // A new model for each action, so only one field is missing at a time and the failure
            // points at that field.
            var v = new OrderTollTagViewModel(null) { VehicleRegistration = two.VehicleRegistration, VehicleClassID = 2,
                ContactDetails = new ContactDetails { firstName = "Dana", lastName = "Driver", addressLine1 = "12 Church Square" } };
            blank(v);
            Assert.False(v.IsValid());
        }

        // The registration is passed with spaces and in lower case, and AgreeTerms starts false,
        // so page three is invalid until the terms are accepted.
        var three = new OrderTollTagPageThreeViewModel(null, "Prepaid", 1, two.ContactDetails, " 231-mn-55 ", 2, "Class 2 - Car", true, false, 7);
        Assert.False(three.IsValid());
        three.AgreeTerms = true;
        Assert.True(three.IsValid());
        var order = three.GetOrderRequestClassHelper();
        // The built request holds one tag whose registration is trimmed and upper-cased to
        // "231-MN-55", and whose third-party reference is "|accesstag".
        Assert.Equal((1, 1, "231-MN-55", 2, "|accesstag"), (order.numberOfTollTags, order.accountTypeID, order.tollTagVehicleInformation.Single().vrn,
            order.tollTagVehicleInformation[0].vehicleClassID, order.tollTagVehicleInformation[0].thirdPartyReference));
    }

    [Fact]
    public void OrderPaymentOptions_WalletOnlyForPrepaidAccounts_AndItPaysFromStoredCredit()
    {
        // The two models differ only in their last argument: with 7, stored credit is offered
        // before a new card; with 2, only a new card. The order matters because Assert.Equal
        // compares sequences.
        var prepaid = new OrderTollTagPageThreeViewModel(null, "Prepaid", 1, new ContactDetails(), "X", 2, "Car", false, false, 7);
        prepaid.PopulatePaymentOptions();
        Assert.Equal([CustomPaymentOptionType.StoredCredit, CustomPaymentOptionType.NewCard], prepaid.CustomPaymentOptionsCollection.Select(o => o.type));

        var invoiced = new OrderTollTagPageThreeViewModel(null, "Prepaid", 1, new ContactDetails(), "X", 2, "Car", false, false, 2);
        invoiced.PopulatePaymentOptions();
        Assert.Equal([CustomPaymentOptionType.NewCard], invoiced.CustomPaymentOptionsCollection.Select(o => o.type));
    }

    [Fact]
    public void TagHolderSteps_PageOneNeedsATag_PageTwoNameAndAddress()
    {
        var one = new OrderTagHolderViewModel(null);
        Assert.False(one.IsValidPageOne());
        // Index 0 already counts as a chosen tag, so a new model must start with some other value.
        one.SelectedTollTagIndex = 0;
        Assert.True(one.IsValidPageOne());

        var two = new OrderTagHolderViewModel(null, new ContactDetails { firstName = "Dana", lastName = "Driver" }, 1, "31000012345 - 191MN1234");
        Assert.False(two.IsValidPageTwo());
        two.ContactDetails.addressLine1 = "4 Dublin Street";
        Assert.True(two.IsValidPageTwo());
    }

    [Fact]
    public void TagDetail_OffersAddForANewTag_DeactivateForAnActiveOne_ActivateForADeactivatedOne()
    {
        (string, bool, bool, bool) Shown(bool isAccessTag, bool active)
        {
            // Shown builds a detail view model from a tag with only the two access flags set and
            // reads its status text and its three button flags.
            var vm = new ManageTollTagsDetailViewModel(null, new CustomTollTagView { isAccessTag = isAccessTag, accessTagActive = active });
            return (vm.TagAccessStatusTxt, vm.ShowAddAccess, vm.ShowDeactivate, vm.ShowActivate);
        }

        // Each case shows exactly one button: Add for a tag without access, Deactivate for active
        // access, Activate for access that is switched off.
        Assert.Equal(("Not Active", true, false, false), Shown(false, false));
        Assert.Equal(("Active", false, true, false), Shown(true, true));
        Assert.Equal(("Not Active", false, false, true), Shown(true, false));
    }
}
