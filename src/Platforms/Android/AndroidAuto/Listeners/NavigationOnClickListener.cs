/*
 * Click handler for a car screen that moves between screens on one screen manager. The constructor
 * fixes the target. Each click either pushes a newly built screen for that target or, for Pop,
 * removes the top screen.
 */
using AndroidX.Car.App;
using AndroidX.Car.App.Model;
using CalraRa.Platforms.Android.AndroidAuto.Enums;
using CalraRa.Platforms.Android.AndroidAuto.Screens;

namespace CalraRa.Platforms.Android.AndroidAuto.Listeners
{
    public class NavigationOnClickListener : Java.Lang.Object, IOnClickListener
    {
        private CarContext _carContext;
        private ScreenManager _screenManager;
        private AAScreen _screenToNavigateTo;

        public NavigationOnClickListener(CarContext carContext, ScreenManager screenManager, AAScreen screenToNavigateTo)
        {
            _carContext = carContext;
            _screenManager = screenManager;
            _screenToNavigateTo = screenToNavigateTo;
        }

        public void OnClick()
        {
            // Each case builds a new screen with the shared car context, so repeated clicks stack
            // separate copies. An enum value not listed here does nothing.
            switch (_screenToNavigateTo)
            {
                case AAScreen.Menu:
                    _screenManager.Push(new AAScreenMenu(_carContext));
                    break;
                case AAScreen.MessageTemplate:
                    _screenManager.Push(new AAScreenMessageTemplate(_carContext));
                    break;
                case AAScreen.PaneTemplate:
                    _screenManager.Push(new AAScreenPaneTemplate(_carContext));
                    break;
                case AAScreen.GridTemplate:
                    _screenManager.Push(new AAScreenGridTemplate(_carContext));
                    break;
                case AAScreen.Map:
                    _screenManager.Push(new AAPlaceListMapTemplate(_carContext));
                    break;
                case AAScreen.Pop:
                    // Pop builds no new screen; it goes back to whatever was pushed before.
                    _screenManager.Pop();
                    break;
            }
        }
    }

}
