/*
 * Exposes three app settings as bindable properties. Each backing field is read from Settings only
 * once, when the view model is built, so later direct changes to Settings do not show here. Each
 * setter updates its field through SetProperty and writes the value back to Settings. The
 * map-first setter then refreshes the park-now menu action, and the dark-theme setter then calls
 * SetTheme.
 */
using CalraRa.ViewModels;

namespace CalraRa.Shared.ViewModels
{
    public class AppSettingsViewModel : ViewModelBase
    {
        private bool _ShowParkingMapFirst = Settings.ShowParkNowMapFirstNotList;
        public bool ShowParkingMapFirst
        {
            get { return _ShowParkingMapFirst; }
            set
            {
                // The menu refresh below needs Shell.Current to be an AppShell, and it runs only
                // after the new value has been saved to Settings.
                SetProperty(ref _ShowParkingMapFirst, value);
                Settings.ShowParkNowMapFirstNotList = value;
                (Shell.Current as AppShell).SetParkNowFlyoutMenuAction();
            }
        }

        private bool showMapOverlay = Settings.ShowMapOverlay;
        public bool ShowMapOverlay
        {
            get => showMapOverlay;
            set
            {
                SetProperty(ref showMapOverlay, value);
                Settings.ShowMapOverlay = value;
            }
        }

        private bool showDarkTheme = Settings.ShowDarkTheme;
        public bool ShowDarkTheme
        {
            get => showDarkTheme;
            set
            {
                SetProperty(ref showDarkTheme, value);
                Settings.ShowDarkTheme = value;
                Settings.SetTheme();
            }
        }

        public AppSettingsViewModel() : base(null)
        {
        }
    }
}
