/*
 * Drives the app from launch through a scripted phone and checks the printed screen: a fresh run
 * lands on the login page, a good login lands on Home with a balance, and a wrong password or an
 * empty email keeps the user off Home.
 */
using Xunit;

namespace CalraRa.Tests;

[Collection("phone")]
public class StartTests(ApiServer api)
{
    [Fact]
    public void Start_ShowsTheLoginPage()
    {
        var screen = Phone.Run(api);

        Assert.Contains("== Login (LoginPage) ==", screen);
        Assert.Contains("Log In", screen);
    }

    [Fact]
    public void LogIn_ShowsHomeWithBalance_AndARestartGoesStraightHome()
    {
        var phone = Phone.NewPhone();
        var screen = Phone.RunOn(api, phone, [.. Phone.LogIn, "menu"]);

        Assert.Contains("== Home (MainPage) ==", screen);
        Assert.Contains("€50.00", screen);
        Assert.Contains("menu: Top Up", screen);

        // This second run reuses the same phone object and has no commands, so reaching Home
        // without the login page shows that the login is kept with the phone and not with one run.
        var again = Phone.RunOn(api, phone);
        Assert.DoesNotContain("(LoginPage)", again);
        Assert.Contains("== Home (MainPage) ==", again);
    }

    [Fact]
    public void LogIn_WithAWrongPassword_ShowsTheApiError_AndAnEmptyEmailTheAppsWarning()
    {
        var wrong = Phone.Run(api, "type Email driver@example.com", "type Password nope", "tap Log In", "OK");
        Assert.Contains("alert:", wrong);
        Assert.DoesNotContain("(MainPage)", wrong);

        // No email is typed here, so the app's own warning is expected rather than an alert from
        // the API.
        var empty = Phone.Run(api, "type Password Parking1!", "tap Log In");
        Assert.Contains(AppConfig.warning_EmailAddressRequired, empty);
    }
}
