using Android.App;
using Firebase.Messaging;

namespace CalraRa.Platforms.Android
{
    /// <summary>
    /// The push service hands this app its token here; it is sent to the API after the next login.
    /// </summary>
    [Service(Exported = false, Name = "calrara.platforms.android.PushNotificationService")]
    public class PushNotificationService : FirebaseMessagingService
    {
        public override void OnNewToken(string token)
        {
            Settings.PushToken = token;
            Settings.PushTokenNeedsUpdating = true;
        }
    }
}
