/*
 * Starts the accessible sensor request and returns the place-list map screen as the session's
 * first screen.
 */
using Android.Content;
using Android.Content.PM;
using AndroidX.Car.App;
using CalraRa.Platforms.Android.AndroidAuto.Screens;
using CalraRa.Service;

namespace CalraRa.Platforms.Android.AndroidAuto.Sessions
{
    public class AASession : Session
    {
        IRestService _api;
        public override AndroidX.Car.App.Screen OnCreateScreen(Intent intent)
        {
            _api = ServiceHelper.GetService<IRestService>();
            // Not awaited, so the screen is created without waiting for this request to finish.
            _ = Task.WhenAll(new List<Task>() { _api.Sensor_Accessible_List("0")}).ConfigureAwait(false);
            return new AAPlaceListMapTemplate(CarContext);
        }
    }
}
