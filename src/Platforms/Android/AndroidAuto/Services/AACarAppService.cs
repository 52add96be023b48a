/*
 * Exported Android Auto entry point in the POI category; it decides which car hosts may bind and
 * starts an AASession for each session.
 */
using Android.App;
using Android.Content.PM;
using AndroidX.Car.App;
using AndroidX.Car.App.Validation;
using CalraRa.Platforms.Android.AndroidAuto.Sessions;

namespace CalraRa.Platforms.Android.AndroidAuto.Services
{
    [Service(Exported = true)]
    [IntentFilter(new[] { CarAppService.ServiceInterface }, Categories = new[] { "androidx.car.app.category.POI" })]
    public class AACarAppService : CarAppService
    {
        public override HostValidator CreateHostValidator()
        {
            // Debuggable builds accept any host; other builds accept only hosts listed in the
            // hosts_allowlist_sample array.
            if ((ApplicationInfo!.Flags & ApplicationInfoFlags.Debuggable) != 0)
            {
                return HostValidator.AllowAllHostsValidator;
            }

            return new HostValidator.Builder(ApplicationContext!)
                .AddAllowedHosts(Resource.Array.hosts_allowlist_sample)
                .Build();
        }

        // Each call returns a new AASession.
        public override Session OnCreateSession()
        {
            return new AASession();
        }
    }
}
