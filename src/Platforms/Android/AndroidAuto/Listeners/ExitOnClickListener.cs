/*
 * Click handler for a car screen that ends the car app through the context it was built with, on
 * every click.
 */
using AndroidX.Car.App;
using AndroidX.Car.App.Model;

namespace CalraRa.Platforms.Android.AndroidAuto.Listeners
{
    public class ExitOnClickListener : Java.Lang.Object, IOnClickListener
    {
        private readonly CarContext _carContext;

        public ExitOnClickListener(CarContext carContext)
        {
            _carContext = carContext;
        }

        public void OnClick()
        {
            _carContext.FinishCarApp();
        }
    }
}
