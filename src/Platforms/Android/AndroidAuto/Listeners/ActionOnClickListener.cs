/*
 * Click handler for a car screen that shows a long toast with a fixed message. The constructor
 * captures the context and message once, and the message is null when it is left out.
 */
using AndroidX.Car.App;
using AndroidX.Car.App.Model;

namespace CalraRa.Platforms.Android.AndroidAuto.Listeners
{
    public class ActionOnClickListener : Java.Lang.Object, IOnClickListener
    {
        private readonly CarContext _carContext;
        private readonly string _message;

        public ActionOnClickListener(CarContext carContext, string message = null)
        {
            _carContext = carContext;
            _message = message;
        }

        public void OnClick()
        {
            CarToast.MakeText(_carContext, _message, CarToast.LengthLong).Show();
        }
    }
}
