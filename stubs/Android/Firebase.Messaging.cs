// Stand-in for Firebase Cloud Messaging's FirebaseMessagingService (the Xamarin.Firebase.Messaging
// binding), so the app's push service class compiles and runs on net10.0. The phone stand-in plays
// the push service that calls it.
namespace Firebase.Messaging
{
    /// <summary>The service the push service calls; the app overrides what it handles.</summary>
    public class FirebaseMessagingService : Android.App.Service
    {
        /// <summary>Called with the token the push service issued this app on this device.</summary>
        public virtual void OnNewToken(string token) { }
    }
}
