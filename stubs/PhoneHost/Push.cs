// Stand-in for the push service (Firebase Cloud Messaging): it issues this phone a token of its own,
// kept with the phone's preferences (so a restarted phone keeps its token and a new phone gets a new
// one), and hands it to the app's push service class when the app starts.
using Microsoft.Maui.Storage;

namespace PhoneHost;

static class Push
{
    public static void Start()
    {
        var token = Preferences.Get("token", "", "push-service");
        if (token == "")
            Preferences.Set("token", token = "phonehost-" + Guid.NewGuid().ToString("N"), "push-service");
        new CalraRa.Platforms.Android.PushNotificationService().OnNewToken(token);
    }
}
