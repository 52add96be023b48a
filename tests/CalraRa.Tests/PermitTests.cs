using System.Globalization;
using CalraRa.Cells;
using CalraRa.Models;
using Xunit;

namespace CalraRa.Tests;

/// <summary>A server of its own: buying permits spends the seeded account's credit.</summary>
public class PermitTests(ApiServer api) : IClassFixture<ApiServer>
{
    [Fact]
    public void BuyAPermit_WithStoredCredit_AfterARefusedRegistrationAndADeclinedCard_ThenItIsListed()
    {
        // The first registration is refused. The second is typed spaced and in lower case, and it
        // is listed as 191MN1234. On the payment page, item 2 then item 1 give the declined card
        // and then the payment from credit.
        var screen = Phone.Run(api, [.. Phone.LogIn, "go Buy a Parking Permit", "tap Close",
            "type vehicle 99D12345", "tap Next", "type vehicle 191 mn 1234", "tap Next",
            "pick Duration 3 Month(s)", "tap Next", "item 2", "item 1", "tap Home", "go My Parking Permits"]);

        Assert.Contains("The vehicle registration 99D12345 is not approved for a parking permit", screen);
        Assert.Contains("Total: €30.00", screen);
        Assert.Contains("Your card payment was declined", screen);
        Assert.Contains("€30.00 was taken from your balance", screen);
        Assert.Contains("label: €20.00", screen);
        Assert.Contains("== Parking Permits (1) (ParkingPermitListPage) ==", screen);
        // The expiry is three months from the run's own date, written dd/MM/yyyy, and each lone
        // dot matches any one character between the bars.
        Assert.Matches($@"191MN1234 \| . \| Residential Permit \| . \| Monaghan Zone A \| . \| {DateTime.Now.AddMonths(3).ToString("dd/MM/yyyy", CultureInfo.InvariantCulture)} .* Active", screen);
    }

    [Fact]
    public void WithoutCreditOrCard_TheEmailIsAsked_TheWalletRefused_AndANewCardLeftUnpaid()
    {
        var screen = Phone.Run(api, [.. Phone.LogInNewDriver,
            "go Buy a Parking Permit", "tap Close", "type vehicle 221LH987", "tap Next", "type email", "tap Next",
            "type email noel@example.com", "tap Next", "item 1", "item 2"]);

        Assert.Contains("Please provide an email address", screen);
        Assert.DoesNotContain("************", screen);
        // The price is €10.00 here, where no duration is picked, against €30.00 for three months
        // in the test above.
        Assert.Contains("does not cover this permit (€10.00)", screen);
        Assert.Contains(K.status_PaymentCancelledMessage, screen);
    }

    [Fact]
    public void TheListLaysOutPermits_ByAnExpiryReadDayFirst()
    {
        var selector = new ParkingPermitTemplateSelector { expiredTemplate = new DataTemplate(), notExpiredTemplate = new DataTemplate() };
        // The expiry is handed over as text in dd/MM/yyyy HH:mm, so the selector has to parse it
        // day first: 20/01 of next year is a valid date only that way round.
        DataTemplate For(DateTime expiry) => selector.SelectTemplate(new ParkedDetail { expiryTime = expiry.ToString("dd/MM/yyyy HH:mm", CultureInfo.InvariantCulture) }, null);

        Assert.Same(selector.notExpiredTemplate, For(new DateTime(DateTime.Now.Year + 1, 1, 20)));
        Assert.Same(selector.expiredTemplate, For(DateTime.Now.AddMinutes(-1)));
    }
}
