/*
 * Drives the app end to end with Phone.Run against this class's ApiServer, sending each test's
 * script of typed commands and asserting on the text the phone echoed back, usually narrowed with
 * Phone.After to what followed a given command. Billing on the server is shared across the class,
 * so the one test that switches it to paid switches it back in finally. The last two tests skip
 * the phone and call the top-up view model and the transaction grouping and template selector
 * directly.
 */
using System.Globalization;
using System.Reflection;
using CalraRa.Cells;
using CalraRa.Extensions;
using CalraRa.Models;
using CalraRa.ViewModels;
using Xunit;

namespace CalraRa.Tests;

/// <summary>Top-ups, stored card, auto top-up, transactions and the gateway and status pages, on a server of their own.</summary>
public class MoneyTests(ApiServer api) : IClassFixture<ApiServer>
{

    [Fact]
    public void TopUp_RefusesAnAmountOutOfRange_StoredCardDeclined_NewCardCancelled_StatusHomeReturns()
    {
        // 250.01 is refused before any confirmation. 20 by stored card is then declined while
        // billing is unpaid, and a new card is cancelled, so the balance shown at home is
        // unchanged.
        var screen = Phone.Run(api, [.. Phone.LogIn, "tap Top Up", "type \"Topup Amount\" 250.01", "tap Topup - Stored Card ************4242",
            "type \"Topup Amount\" 20", "tap Topup - Stored Card ************4242", "Yes", "tap Topup - New Card", "Yes", "tap Home"]);

        Assert.Contains("The minimum Topup amount is €5.00 and the maximum Topup amount is €250.00", screen);
        // Splitting on the alert text gives one more piece than it has occurrences: the
        // stored-card and new-card attempts give 3 pieces, so 2.
        Assert.Equal(2, screen.Split("alert: Confirm Top Up").Length - 1); // 250.01 never reaches the confirmation
        Assert.Contains("Toast: Your card was declined", screen);
        Assert.Contains(K.status_PaymentCancelledMessage, Phone.After(screen, "tap Topup - New Card"));
        var home = Phone.After(screen, "tap Home");
        Assert.Contains("(MainPage)", home);
        Assert.Contains("€50.00", home);
    }

    [Fact]
    public void Paid_NewCardIsStored_TopsUpWithItsFee_ThenIsRemovedAfterConfirming()
    {
        // Paid billing holds for every later call to this server until reset, hence the finally.
        api.SetBillingPaid(true);
        try
        {
            var screen = Phone.Run(api, [.. Phone.LogInNewDriver,
                "menu", "go Payment Details", "tap Add Card", "tap Home", "tap Top Up", "type \"Topup Amount\" 20",
                "tap Topup - Stored Card ************2222", "Yes", "tap Home",
                "menu", "go Payment Details", "tap Delete Card", "No", "tap Delete Card", "Yes", "tap Home", "menu", "go Payment Details"]);

            Assert.Contains(K.status_CardStored, screen);
            // The new driver starts with no credit, so a €20.00 top-up leaving €19.00 is the €1.00
            // fee.
            Assert.Contains("Your account was topped up with €20.00. Your balance is €19.00.", screen);
            // After declining the deletion, the stored card is still listed.
            Assert.Contains("label: ************2222", Phone.After(screen, "No"));
            Assert.Contains("Your card was removed.", screen);
            // After takes the last "go Payment Details", the visit after the card was removed.
            Assert.Contains("button: Add Card", Phone.After(screen, "go Payment Details"));
        }
        finally { api.SetBillingPaid(false); }
    }

    [Fact]
    public void AutoTopUp_AmountSavedAndReadBack_NoneChosenIsAskedFor_InvoicePaymentTypeHidesIt()
    {
        // A fresh phone and driver with no amount picked, so Save has nothing to store.
        var unset = Phone.Run(api, [.. Phone.LogInNewDriver, "menu", "go Auto Top-Up", "tap Save"]);
        Assert.Contains("Toast: Please select an amount", Phone.After(unset, "tap Save"));

        // The seeded account starts at €20.00; a second visit reads back the saved €40.00 from the
        // server.
        var screen = Phone.Run(api, [.. Phone.LogIn, "menu", "go Auto Top-Up", "pick € 40", "tap Save", "tap Home", "menu", "go Auto Top-Up",
            "tap Change Payment Type", "pick \"Select a Payment Type\" Monthly Invoice", "tap Request Change"]);

        Assert.Contains("Your current auto topup amount is €20.00", screen);
        Assert.Contains("Your auto top-up amount is now €40.00.", Phone.After(screen, "tap Save"));
        Assert.Contains("Your current auto topup amount is €40.00", Phone.After(screen, "go Auto Top-Up"));
        var changed = Phone.After(screen, "tap Request Change");
        Assert.Contains("label: Monthly Invoice", changed);
        Assert.DoesNotContain("Choose Amount", changed);
    }

    [Fact]
    public void Transactions_EachPeriodListsItsOwn_OneOpensInDetail_StatementIsEmailed()
    {
        var screen = Phone.Run(api, [.. Phone.LogIn, "tap Transactions", "item 1", "back", "tap Filter", "2", "tap Email", "Yes"]);

        // The slice between the two echoes is the list shown on first opening Transactions.
        var week = screen[screen.IndexOf("> tap Transactions")..screen.IndexOf("> item 1")];
        Assert.Contains("Parking, Dundalk Zone A, 3 hours", week);
        Assert.DoesNotContain("Parking, Monaghan Zone A", week);
        Assert.Contains("label: PK-7002", Phone.After(screen, "item 1"));
        // The list shown after answering the filter prompt with 2 holds entries the first list
        // does not.
        Assert.Contains("4. Top-up by stored card | €40.00", Phone.After(screen, "2"));
        Assert.Contains("Toast: Your statement has been sent to driver@example.com.", screen);
    }

    [Fact]
    public void GatewayAddresses_FailWinsOverCancel_SuccessesHaveTheirMessages_BackIsCancelled()
    {
        var screen = Phone.Run(api, [.. Phone.LogIn, "menu", "go Payment Details", "tap Change Card", "back",
            "open http://payment/card_fail_cancel", "back", "open https://payment/TOPUP_SUCCESS", "back", "open https://payment/newcardadded", "back", "back"]);

        // The address names both fail and cancel; the failure message is what must appear.
        Assert.Contains(K.warning_ContactSupport_ErrorHappened, Phone.After(screen, "open http://payment/card_fail_cancel"));
        Assert.Contains(K.status_TopupSuccessful, Phone.After(screen, "open https://payment/TOPUP_SUCCESS"));
        Assert.Contains(K.status_CardStored, Phone.After(screen, "open https://payment/newcardadded"));
        // After takes the final back, leaving the gateway page, which shows the cancelled label.
        Assert.Contains("label: " + K.status_PaymentCancelled, Phone.After(screen, "back"));
    }

    [Fact]
    public void TopupAmount_MustBeGivenAndWithinTheLimitsInclusive()
    {
        // An empty provider is installed only when none exists, so one set up by an earlier test
        // stays.
        if (Service.ServiceHelper.Services == null)
            Service.ServiceHelper.Initialize(new Microsoft.Extensions.DependencyInjection.ServiceCollection().BuildServiceProvider());
        var vm = new TopupViewModel(null) { Amounts = new TopUpAmounts { minimum = 5, maximum = 250 } };
        // ValidateAmount is non-public, so it is reached by reflection; Valid sets the amount then
        // runs it.
        var validate = typeof(TopupViewModel).GetMethod("ValidateAmount", BindingFlags.NonPublic | BindingFlags.Instance);
        bool Valid(string amount) { vm.SelectedAmount = amount; return (bool)validate.Invoke(vm, null); }

        // Both limits are inclusive: 5 and 250 pass, while 4.99 and 250.01 just outside them fail.
        Assert.True(Valid("5") && Valid("250") && Valid("20.50"));
        Assert.False(Valid("") || Valid("4.99") || Valid("250.01") || Valid("abc"));
    }

    [Fact]
    public void Transactions_GroupNewestFirstUnderTodayYesterdayOrTheDate_DebitsApartFromCredits()
    {
        // Dates are written in the dd/MM/yyyy form the grouping parses; a zero debit gets a credit
        // of 5, so each item is either a debit or a credit.
        Transaction At(DateTime d, decimal debit = 0) => new() { transactionDateTime = d.ToString("dd/MM/yyyy HH:mm:ss", CultureInfo.InvariantCulture), debit = debit, credit = debit == 0 ? 5 : 0 };
        var now = DateTime.Now;
        // A date a year back cannot be today or yesterday, so it is grouped under its date.
        var older = new DateTime(now.Year - 1, 3, 3, 9, 0, 0);
        var groups = new[] { At(older), At(now.AddDays(-1), 2), At(now.Date), At(now.Date.AddHours(1), 3) }.GroupByDate().ToList();

        // On 1 January the app labels the previous day by its date, not "Yesterday".
        var yesterday = now.DayOfYear > 1 ? "Yesterday" : now.AddDays(-1).ToString("ddd d MMM", TransactionExtensions.appFormat); // the app's rule
        Assert.Equal(new[] { "Today", yesterday, older.ToString("ddd d MMM", TransactionExtensions.appFormat) }, groups.Select(g => g.Key));
        Assert.Equal(3m, groups[0].First().debit); // the later of today's two first

        var selector = new TransactionTemplateSelector();
        // Debits and credits get different templates; a blank Transaction, with zero debit, gets
        // the credit one.
        Assert.NotSame(selector.SelectTemplate(groups[0].First(), null), selector.SelectTemplate(groups[0].Last(), null));
        Assert.Same(selector.SelectTemplate(groups[0].Last(), null), selector.SelectTemplate(new Transaction(), null));
    }
}
