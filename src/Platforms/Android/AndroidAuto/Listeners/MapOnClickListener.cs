/*
 * Click handler for a car screen that starts a car app with the intent passed to the constructor.
 * Every click reuses that same intent object.
 */
using Android.App;
using Android.Content;
using AndroidX.Car.App;
using AndroidX.Car.App.Model;

namespace CalraRa.Platforms.Android.AndroidAuto.Listeners
{
    public class MapOnClickListener : Java.Lang.Object, IOnClickListener
    {
        private readonly CarContext _carContext;
        private readonly Intent _intent;

        public MapOnClickListener(CarContext carContext, Intent intent)
        {
            _carContext = carContext;
            _intent = intent;
        }

        public void OnClick()
        {
            _carContext.StartCarApp(_intent);
        }
    }

}
