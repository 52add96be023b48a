using System;
#if ANDROID
using Android.Runtime;
#endif
using CalraRa.Service;

namespace CalraRa
{
    public class FirebaseCrashlyticsService : IFirebaseCrashlyticsService
    {
        /// <summary>
        /// Logging does nothing here, so CrashError still shows its popup but records nothing.
        /// </summary>
        public void Log(Exception ex)
        {
        }
    }
}
