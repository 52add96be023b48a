/*
 * Account tests drive the app as a user would: each command string (tap, type, check, go, menu, OK
 * and the like) goes to Phone.Run or Phone.RunOn, which returns the printed screen text that the
 * asserts search. Classes in the "phone" collection get the shared ApiServer and, like any one
 * xUnit collection, run one at a time, so the seeded accounts and the process-wide Settings see
 * one test at a time. RunOn with the same phone file keeps that phone's stored data between runs,
 * which is how restarts are tested. InApp reaches the app's own services in this process for what
 * the screen does not show, against the same server, while NoticeTests builds a server of its own
 * that has notices.
 */
using Xunit;

namespace CalraRa.Tests;

/// <summary>The account jobs, each run on the phone as a new user would, against the API stand-in.</summary>
[Collection("phone")]
public class AccountTests(ApiServer api)
{
    /// <summary>What the phone printed from the last time the command was echoed.</summary>

    static string NewEmail() => $"driver.{Guid.NewGuid():N}@example.com";

    /// <summary>The register page filled in, marketing opted in and terms accepted; leaves one field out when asked.</summary>
    static string[] Register(string email, string password, string leaveOut = null) =>
    [
        "tap Register now",
        "check I opt-in",
        "check I accept the terms",
        .. new[]
        {
            ("Email Address", email), ("Pasfhocal | Password", password), ("Confirm Password", password),
            ("Vehicle Registration", "241d12345"), ("Mobile Number", "0861234567"),
        }.Where(f => f.Item1 != leaveOut).Select(f => $"type \"{f.Item1}\" {f.Item2}"),
        "tap Cláraigh | Register",
    ];

    [Fact]
    public void Register_ShowsTheTerms_OptsIntoMarketing_AndLogsIn()
    {
        // A fresh address each run keeps the registration from colliding with accounts made by
        // earlier runs or by other tests on the shared server.
        var email = NewEmail();
        // The terms page is opened from the register page and closed with Done; Register(...)[1..]
        // then drops its own first command, tap Register now, because the register page is already
        // showing.
        var screen = Phone.Run(api, ["tap Register now", "tap I accept the terms", "tap Done", .. Register(email, "Secret12!")[1..],
            "OK", "menu", "go Account Details"]);   // OK: the home page's urgent announcement

        Assert.Contains("== Login (TermsAndConditionsPage) ==", screen);
        Assert.Contains("web: (html) CalraRa terms and conditions", screen);
        Assert.Contains("== Home (MainPage) ==", screen);
        // The account details page, read after logging in, must show the address typed at
        // registration and the opt-in switch on, so both reached the API.
        Assert.Contains("entry: [email address: " + email + "]", screen);
        Assert.Contains("switch: I would like to receive notifications about Offers and Promotions [on]", screen);
    }

    [Fact]
    public void Register_WithAMissingField_ShowsTheAppsWarning()
    {
        // Leaving out Mobile Number filters its type command from the five field entries, so the
        // form is sent with that field empty; the absence of MainPage shows no login followed.
        var screen = Phone.Run(api, Register(NewEmail(), "Secret12!", leaveOut: "Mobile Number"));

        Assert.Contains("Toast: " + AppConfig.warning_MobileNumberRequired, screen);
        Assert.DoesNotContain("(MainPage)", screen);
    }

    [Fact]
    public void ForgotPassword_ShowsTheApisAnswer_ThenLogin_AndRefusesAnEmptyEmail()
    {
        // The first Send email runs with the field empty and must raise the required-email
        // warning; the second carries the typed address, and the OK that closes the API's message
        // must lead straight to the login page, as the StartsWith on the text from that echo
        // checks.
        var screen = Phone.Run(api, "tap Forgot your Password", "tap Send email", "type \"Email Address\" driver@example.com", "tap Send email", "OK");

        Assert.Contains("Toast: " + AppConfig.warning_EmailAddressRequired, screen);
        Assert.Contains("If driver@example.com is registered with us, an email with a link to reset your password has been sent to it.", screen);
        Assert.StartsWith("> OK\n== Login (LoginPage) ==", Phone.After(screen, "OK"));
    }

    [Fact]
    public void HomePage_ShowsTheBalance_Refreshes_AndEachButtonReachesItsScreen()
    {
        var phone = Phone.NewPhone();
        // One phone file serves all three runs, so the later runs see what the earlier ones
        // stored.
        var first = Phone.RunOn(api, phone, [.. Phone.LogIn, "refresh", "tap Top Up", "go Home", "tap Park Now", "go Home",
            "tap Accessible Parking", "go Home", "tap EV Charging Bays", "go Home", "tap Parking Status"]);
        // Right after refresh, the balance label must be the first thing under the page header,
        // €50.00 for the account Phone.LogIn uses.
        Assert.StartsWith("> refresh\n== Home (MainPage) ==\nlabel: My Balance\nlabel: €50.00", Phone.After(first, "refresh"));
        // Each button is followed by go Home, so every page name only has to appear somewhere in
        // the one transcript.
        foreach (var page in new[] { "TopupPage", "CityListPage", "MapAccessibleBayPage", "MapEVChargingPage", "ParkingStatusPage" })
            Assert.Contains($"({page}) ==", first);

        // The bus and loading bay buttons show once the start-up has found the account may see them.
        var second = Phone.RunOn(api, phone, "tap Bus Bays", "go Home", "tap Loading Bays", "go Home", "tap Transactions");
        foreach (var page in new[] { "MapBusBayPage", "MapLoadingBayPage", "TransactionsPage" })
            Assert.Contains($"({page}) ==", second);

        Assert.Contains("(AdditionalVehiclePage) ==", Phone.RunOn(api, phone, "tap Manage Vehicles", "OK"));
    }

    [Fact]
    public async Task AccountDetails_AreRead_Changed_Saved_AndReadBack_WithTheMarketingPreference()
    {
        // A new account per test keeps its saved details and preference out of the accounts other
        // tests log in with.
        var email = await InApp.NewAccount(api);
        var screen = Phone.Run(api, [.. Phone.LogInAs(email, "Secret12!"), "menu", "go Account Details", "type \"first name\" Aoife",
            "type \"company name\" Acme Ltd", "check I would like", "tap Save", "tap Home", "menu", "go Account Details"]);

        // The mobile number comes from the registration in InApp.NewAccount, so the page must have
        // read the stored details before anything was changed.
        Assert.Contains("entry: [mobile number: 0861234567]", screen);
        Assert.Contains("Your account details have been updated.", screen);
        // Two go Account Details commands are sent; the read-back checks need the text from the
        // later visit, after Save, because the new account has no first name before it.
        var readBack = Phone.After(screen, "go Account Details");
        Assert.Contains("entry: [first name: Aoife]", readBack);
        Assert.Contains("entry: [company name: Acme Ltd]", readBack);
        Assert.Contains("entry: [email address: " + email + "]", readBack);
        // Checked before Save, the marketing switch must read back as on.
        Assert.Contains("switch: I would like to receive notifications about Offers and Promotions [on]", readBack);
    }

    [Fact]
    public async Task ChangePassword_RefusesAMismatch_ThenOnlyTheNewPasswordLogsIn()
    {
        var email = await InApp.NewAccount(api);
        // The first Save has a confirmation that differs from the new password and must be
        // refused; retyping the confirmation and saving again changes it. After logging out, the
        // old password must fail (its message closed with OK), and only the new one, typed into
        // the login page still showing, reaches home.
        var screen = Phone.Run(api, [.. Phone.LogInAs(email, "Secret12!"), "menu", "go Change Password", "type \"current password\" Secret12!",
            "type \"new password\" Changed34!", "type \"confirm password\" Changed43!", "tap Save", "type \"confirm password\" Changed34!", "tap Save",
            "tap Home", "tap Log Out", .. Phone.LogInAs(email, "Secret12!"), "OK", "type Password Changed34!", "tap Log In"]);

        Assert.Contains("Toast: New password and confirm password do not match", screen);
        Assert.Contains("Your password has been changed.", screen);
        Assert.Contains("The email address or password you entered is incorrect.", screen);
        // Only the text after the final password entry is checked, so the home page from the first
        // login cannot satisfy it.
        Assert.Contains("== Home (MainPage) ==", Phone.After(screen, "type Password Changed34!"));
    }

    [Fact]
    public async Task Unsubscribe_RefusesWithoutTheOption_ThenClosesTheAccount()
    {
        var email = await InApp.NewAccount(api);
        // The first Confirm Unsubscription, answered Yes, has only the acceptance ticked and must
        // be refused with the option warning; ticking the unsubscribe option and confirming again
        // closes the account, after which the same login fails.
        var screen = Phone.Run(api, [.. Phone.LogInAs(email, "Secret12!"), "menu", "go Unsubscribe", "type \"email address\" " + email,
            "type \"confirm email address\" " + email, "check I Accept", "tap Confirm Unsubscription", "Yes",
            "check I wish to unsubscribe", "tap Confirm Unsubscription", "Yes", "tap Home", "tap Log Out", .. Phone.LogInAs(email, "Secret12!"), "OK"]);

        Assert.Contains("Toast: " + AppConfig.warning_UnsubscribeOptionSelectionedRequired, screen);
        Assert.Contains("Your account has been closed and your personal data removed.", screen);
        Assert.Contains("The email address or password you entered is incorrect.", Phone.After(screen, "tap Log In"));
    }

    [Fact]
    public void AppSettings_DarkThemeMapOverlayAndMapFirst_AreKeptAfterARestart()
    {
        var phone = Phone.NewPhone();
        // The three switches are checked in one run; the next run on the same phone file is a
        // restart, so the switches can read on only if they were stored.
        Phone.RunOn(api, phone, [.. Phone.LogIn, "menu", "go App Settings", "check Dark Theme", "check Parking Map", "check Show Map"]);

        var again = Phone.RunOn(api, phone, "menu", "go App Settings");
        Assert.Contains("switch: Parking Map - Show Colour Overlays [on]", again);
        Assert.Contains("switch: Dark Theme - Off/On [on]", again);
        Assert.Contains("switch: Show Map on 'Park Now' [on]", again);
    }

    [Fact]
    public void About_ShowsTheContentTheApiReturns()
    {
        var screen = Phone.Run(api, [.. Phone.LogIn, "menu", "go About"]);

        // The about page's web view holds HTML from the API, which the host prints as its plain
        // text after "(html)".
        Assert.Contains("(NewAboutPage) ==\nweb: (html) About CalraRa CalraRa lets you pay for on-street parking", screen);
    }

    [Fact]
    public async Task Announcements_AreListed_OneIsOpened_AndTheApiHasItMarkedOpened()
    {
        var email = await InApp.NewAccount(api);
        // OK closes the urgent announcement, item 1 opens the first one listed and back returns to
        // the list.
        var screen = Phone.Run(api, [.. Phone.LogInAs(email, "Secret12!"), "tap Announcements", "OK", "item 1", "back"]);

        Assert.Single(System.Text.RegularExpressions.Regex.Matches(screen, "alert: Payment outage on Sunday"));   // urgent: shown until opened
        Assert.Contains("  3. Christmas parking | 01/12/2026 09:00 |", screen);
        Assert.Contains("== Announcement Details (AnnouncementDetailPage) ==\nlabel: New EV charging bays", screen);

        // A fresh login through InApp asks the API itself: only record 1 may remain unopened, so
        // both the item opened and the urgent announcement must have been recorded as opened.
        var list = await (await InApp.LoggedIn(api, email, "Secret12!")).Announcements_GetAnnouncements();
        Assert.Equal([1], list.announcements.Where(a => !a.opened).Select(a => a.recordID));
    }

    [Fact]
    public async Task HomePage_CountsTheUnreadAnnouncements()
    {
        var email = await InApp.NewAccount(api);
        var screen = Phone.Run(api, Phone.LogInAs(email, "Secret12!"));

        // The badge is read from the text after the OK that closes the urgent announcement.
        Assert.Contains("button: (2) Announcements", Phone.After(screen, "OK")); // three, the urgent one opened
    }

    [Fact]
    public async Task ParkOnceOff_OpensItsAddress_AndAWaitingPushTokenIsSentAfterLogin()
    {
        // Without logging in, Park Now opens the once-off parking address in the browser instead
        // of a page of the app.
        Assert.Contains("browser: " + AppConfig.parkOnceOffURI, Phone.Run(api, "tap Park Now"));

        // The push token is handed over before the login runs; the flag being false afterwards
        // shows that the login sent the waiting token and cleared it.
        await InApp.LoggedIn(api, "new.driver@example.com", "Parking2!", pushToken: "push-token-1");
        Assert.False(Settings.PushTokenNeedsUpdating);
    }

    [Fact]
    public void LogOut_FromTheHomePageAndTheMenu_ClearsTheSession_AndShowsLogin()
    {
        var phone = Phone.NewPhone();
        // Both log-out paths run in one session, with a fresh login between them.
        var screen = Phone.RunOn(api, phone, [.. Phone.LogIn, "tap Log Out", .. Phone.LogIn, "menu", "go Log Out"]);

        // Each StartsWith proves that the login page is the very next screen after that command.
        Assert.StartsWith("> tap Log Out\n== Login (LoginPage) ==", Phone.After(screen, "tap Log Out"));
        Assert.StartsWith("> go Log Out\n== Login (LoginPage) ==", Phone.After(screen, "go Log Out"));
        // The phone file holds the stored preferences; after both log-outs it must not contain the
        // token's key at all.
        Assert.DoesNotContain("UserAuthenticationToken", File.ReadAllText(phone));
    }

    [Fact]
    public async Task UserToken_IsReissuedWhenExpired_AndWhenTheApiAnswers19901()
    {
        // A server of its own issues user tokens that last one second and is disposed when the
        // test ends, so the shared server's tokens are untouched.
        using var shortLived = new ApiServer(withNotices: false, "--userTokenSeconds", "1");
        var rest = await InApp.LoggedIn(shortLived, "driver@example.com", "Parking1!");
        var first = Settings.UserAuthenticationToken;
        // 1100 ms is just past the one-second lifetime, so the stored token has expired by both
        // clocks.
        await Task.Delay(1100);

        // Expired by the phone's clock: the home page's refresh reissues it before asking for the balance.
        var home = new ViewModels.MainViewModel(null);
        await home.GetUpdatedUserTokenIfNeeded();
        await home.GetBalance();
        Assert.Equal("€50.00", home.Balance);
        var second = Settings.UserAuthenticationToken;
        // A different token shows the refresh reissued it instead of reusing the expired one.
        Assert.NotEqual(first, second);

        // Expired by the API's clock only: rc 19901 is answered, and the token is reissued for the next call.
        await Task.Delay(1100);
        // After another 1.1 s the server rejects the token, but the stored expiry is moved an hour
        // ahead, so the app sees no reason to reissue first; the balance call then meets rc 19901,
        // the app reissues, and the next call succeeds.
        var stored = Newtonsoft.Json.JsonConvert.DeserializeObject<Models.AccessTokens.ManagementUserTokenResponse>(Settings.ManagementUserTokenClass);
        stored.expiryDate = DateTime.UtcNow.AddHours(1);
        Settings.ManagementUserTokenClass = Newtonsoft.Json.JsonConvert.SerializeObject(stored);
        Assert.Equal(19901, (await rest.Customer_GetCustomerBalance()).status.rc);
        Assert.NotEqual(second, Settings.UserAuthenticationToken);
        Assert.True((await rest.Customer_GetCustomerBalance()).status.success);
    }

    [Fact]
    public async Task Notices_TheFirstDueIsShown_ViewedOnesWaitTheirHours_AndShowOnceOnesForGood()
    {
        // Called only for its side effect of starting the app's services against this server.
        InApp.Api(api);   // the notice page's view model takes the app's API service
        static Models.ImportantNotice Notice(string reference, bool showOnce, int hours) => new() { noticeReference = reference, showOnce = showOnce, hoursUntilNextShown = hours };
        // Shown stores the notices and the viewed records, each stamped hoursAgo hours before now,
        // then asks a fresh notice view model which notice it would show.
        async Task<string> Shown(Models.ImportantNotice[] notices, params (string reference, double hoursAgo)[] viewed)
        {
            Settings.SetListImportantNoticesToView(new ImportantNoticeResponse(new RCResponse(0, ""), [.. notices]));
            Settings.SetViewedImportantNoticeList([.. viewed.Select(v => new Models.ImportantNoticeViewedInfo(v.reference, DateTime.UtcNow.AddHours(-v.hoursAgo)))]);
            var page = new ViewModels.ImportantNoticePageViewModel(null);
            await page.GetImportantNotice();
            return page.Content.noticeReference;
        }

        // Each notice is built with its rule: showOnce, or the hours before it may show again.
        Models.ImportantNotice once = Notice("once", true, 0), daily = Notice("daily", false, 24), always = Notice("always", false, 0), later = Notice("later", true, 0);
        // once has been viewed and is show-once, and daily was viewed 1 hour ago out of its 24, so
        // the first notice due is later.
        Assert.Equal("later", await Shown([once, daily, later], ("once", 1000), ("daily", 1)));
        // With daily viewed 25 hours ago its 24 hours have passed, and it comes before later in
        // the list, so it is the one shown.
        Assert.Equal("daily", await Shown([once, daily, later], ("once", 1000), ("daily", 25)));
        // always has zero hours to wait, so having been viewed six minutes ago does not hold it
        // back, while once stays hidden although it was viewed only an hour ago.
        Assert.Equal("always", await Shown([once, always, later], ("once", 1), ("always", 0.1)));
    }
}

/// <summary>Important notices, on an API stand-in of its own that keeps the seed's notices.</summary>
public class NoticeTests
{
    [Fact]
    public void Notices_ShowAtStartWhileUnread_AndNotOnceViewed()
    {
        // withNotices: true gives this class a server of its own, disposed at the end, that holds
        // the seed's notices.
        using var api = new ApiServer(withNotices: true);
        var phone = Phone.NewPhone();
        Phone.RunOn(api, phone);   // the first start fetches the notices for the next

        // The second start shows the welcome notice fetched by the first; tap OK passes it, and
        // the login must then reach home.
        var welcome = Phone.RunOn(api, phone, ["tap OK", .. Phone.LogIn]);
        Assert.Contains("== Welcome to CalraRa (ImportantNoticePage) ==", welcome);
        Assert.Contains("== Home (MainPage) ==", welcome);

        // The first Continue is sent without the read box ticked and must be refused; after OK
        // closes that warning, ticking the box lets Continue go home.
        var charges = Phone.RunOn(api, phone, "tap Continue", "OK", "check I have read this notice", "tap Continue");
        Assert.Contains("== New parking charges in Monaghan (ImportantNoticePage) ==", charges);
        Assert.Contains("The I have read this notice indicator has not been selected.", charges);
        Assert.Contains("== Home (MainPage) ==", charges);
        Assert.DoesNotContain("There is no such notice.", charges);   // the API took the app's reference

        // A third start with no commands must show no notice, both having been viewed.
        var after = Phone.RunOn(api, phone);
        Assert.DoesNotContain("(ImportantNoticePage)", after);
        Assert.Contains("== Home (MainPage) ==", after);
    }
}

/// <summary>
/// The app's own services in this process (InProcess installs them), for what the
/// phone does not show. Used from the "phone" collection only, so one test at a time works here.
/// </summary>
static class InApp
{
    /// <summary>The app's API service, pointed at server.</summary>
    public static IRestService Api(ApiServer server)
    {
        // Started on each call, with the server passed in.
        InProcess.Start(server);
        return Service.ServiceHelper.GetService<IRestService>();
    }

    /// <summary>A new account registered through the app's API service against server: its email (password Secret12!).</summary>
    public static async Task<string> NewAccount(ApiServer server)
    {
        // The N format gives the Guid's 32 hex digits without hyphens, so each address is new.
        var email = $"driver.{Guid.NewGuid():N}@example.com";
        var registered = await Api(server).Customer_Register(new Models.RegisterRequest
        {
            contactDetails = new() { email = email, mobile = "0861234567" },
            password = "Secret12!",
            vrn = "241D12345",
            agreeToTermsAndConditions = true,
        });
        // If the registration is refused, the API's response text becomes the failure message.
        Assert.True(registered.status.success, registered.status.response);
        return email;
    }

    /// <summary>
    /// Logs in through the login page's view model against server, and returns the app's API service.
    /// A pushToken is handed to the app's push service class first, as the platform's push service does.
    /// </summary>
    public static async Task<IRestService> LoggedIn(ApiServer server, string email, string password, string pushToken = null)
    {
        var api = Api(server);
        // The token goes to the push service class before login, so the login finds it waiting.
        if (pushToken != null)
            new Platforms.Android.PushNotificationService().OnNewToken(pushToken);
        // The login page's view model, built with a null argument, runs the login the page runs.
        await new ViewModels.LoginViewModel(null) { Email = email, Password = password }.Login();
        return api;
    }
}
