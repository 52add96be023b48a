using System.Globalization;
using System.Reflection;
using CalraRa.Models.Reservation;
using CalraRa.ViewModels;
using Xunit;

namespace CalraRa.Tests;

/// <summary>A server of its own: reserving spends the seeded account's credit.</summary>
public class ReservationTests(ApiServer api) : IClassFixture<ApiServer>
{
    /// <summary>
    /// A date counted in days from today and written yyyy-MM-dd; it is both typed into the date
    /// picker and matched in the expected messages.
    /// </summary>
    static string Day(int fromToday) => DateTime.Today.AddDays(fromToday).ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);


    /// <summary>
    /// Opens the map, taps the car park's pin and starts a reservation there.
    /// </summary>
    static readonly string[] ToMarketCarPark = ["go Reserve Parking", "pin Monaghan Market Car Park", "tap Reserve Parking"];

    [Fact]
    public void Reserve_WithStoredCredit_AfterAPastDateABadCodeAndADeclinedCard_ThenTheHistoryOpensIt()
    {
        // Yesterday is refused before the date seven days on is taken, and SPRING is refused
        // before market25 is applied. The stored card is declined and OK dismisses that message
        // before stored credit pays.
        var screen = Phone.Run(api, [.. Phone.LogIn, .. ToMarketCarPark, "tap start date", Day(-1), Day(7),
            "pick product Weekly Pass", "type promocode SPRING", "tap Apply", "type promocode market25", "tap Apply", "tap Next", "tap Next",
            "type vehicle 191mn1234", "check I agree", "tap Pay - Stored Card", "OK", "tap Pay - Stored Credit", "tap Done",
            "go Reserve Parking", "go My Reservations", "item 1"]);

        Assert.Contains($"\"{Day(-1)}\" is not a date from {Day(0)}", screen);
        Assert.Contains("Toast: The promo code SPRING is not valid for Monaghan Market Car Park.", screen);
        // Phone.After takes the last tap Next, so this is the price shown after the code was
        // applied.
        Assert.Contains("label: 26.25", Phone.After(screen, "tap Next"));
        Assert.Contains("Your card payment was declined; the reservation was not made.", screen);
        var detail = $"Reservation/CompletedReservationDetails?completedReservationID=50001&src=app - \"Reservation 50001 completed: Monaghan Market Car Park, Weekly Pass, {DateTime.Today.AddDays(7):dd/MM/yyyy}";
        Assert.Contains(detail, Phone.After(screen, "tap Pay - Stored Credit"));
        // The 26.25 paid and the €23.75 left add up to €50.00.
        Assert.Contains("label: €23.75", Phone.After(screen, "tap Done"));
        Assert.Contains("1. Monaghan Market Car Park |", Phone.After(screen, "go My Reservations"));
        Assert.Contains(detail, Phone.After(screen, "item 1"));
    }

    [Fact]
    public void MyReservations_IsPulledToRefresh()
    {
        var screen = Phone.Run(api, [.. Phone.LogIn, "go Reserve Parking", "go My Reservations", "refresh"]);

        // The refresh shows the loading indicator on and then off before the list header is drawn
        // again.
        Assert.StartsWith("> refresh\nLoading: Loading...\nLoading done: Loading...\n== Reservations ", Phone.After(screen, "refresh"));
    }

    [Fact]
    public void WithoutCreditOrCard_TermsAreAsked_TheWalletRefused_AndANewCardLeftUnpaid()
    {
        var screen = Phone.Run(api, [.. Phone.LogInNewDriver, .. ToMarketCarPark,
            "tap Next", "tap Next", "type vehicle 221LH987", "tap Pay - Stored Credit", "check I agree", "tap Pay - Stored Credit", "OK", "tap Pay - New Card"]);

        // The new account has no stored card, so no such button is offered.
        Assert.DoesNotContain("Pay - Stored Card", screen);
        Assert.Contains("Toast: " + K.warning_TermsAgreementRequired, screen);
        Assert.Contains("does not cover this reservation (€8.00)", screen);
        Assert.Contains(K.status_PaymentCancelledMessage, Phone.After(screen, "tap Pay - New Card"));
    }

    [Fact]
    public async Task TheSelectionSendsTheChosenDateAndCode_AndOnlyAGoodOnePricesIt()
    {
        PhoneHost.Device.Install(Phone.NewPhone(), null, "CalraRa");
        InProcess.UseApi(api);
        var vm = new MasterReservationsSteps(null, new Area { areaID = 1, areaName = "Monaghan Market Car Park" });
        // OnPageLoad is private, so it is found by reflection and its Task is awaited; the first
        // assertion shows the price it leaves, €8.00.
        await (Task)typeof(MasterReservationsSteps).GetMethod("OnPageLoad", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(vm, null);
        async Task<bool> Valid(int fromToday, string code)
        {
            vm.DateFrom = DateTime.Today.AddDays(fromToday);
            vm.Promocode = code;
            await vm.ValidateProductSelection();
            return vm.ProductIsValid;
        }

        Assert.Equal(("€", "8.00"), (vm.CurrencyIdentifier, vm.Price));
        Assert.False(await Valid(-1, ""));
        Assert.False(await Valid(1, "SPRING"));
        Assert.Equal("8.00", vm.Price);
        // Spaces around the code and its letter case make no difference, and 8.00 less a quarter
        // gives 6.00.
        Assert.True(await Valid(0, " Market25 "));
        Assert.Equal("6.00", vm.Price);
    }
}
