/*
 * Supplies fixed business-hours, contact and version text for an information screen, and turns
 * three commands into platform launches: the phone dialler, a mail client and a walking route on
 * the map. Call and Email both go through BroswerOpen, which builds a Uri and passes it to
 * Launcher.OpenAsync. Any exception there goes to CrashError rather than escaping. The navigate
 * command builds a Location from the Latitude and Longitude properties. No state is kept, because
 * every property is computed on read.
 */
using System.Windows.Input;
using Microsoft.Maui;
using CalraRa.Models;
using Location = Microsoft.Maui.Devices.Sensors.Location;
using Map = Microsoft.Maui.ApplicationModel.Map;

namespace CalraRa.ViewModels
{
    public class AboutViewModel : ViewModelBase
    {

        #region Business Hours Section

        public string Monday => "09.00 - 17:00";
        public string Tuesday => "09.00 - 17:00";
        public string Wednesday => "09.00 - 17:00";
        public string Thursday => "09.00 - 17:00";
        public string Friday => "09.00 - 17:00";
        public string Saturday => $"Closed - Closed";
        public string Sunday => $"Closed - Closed";


        #endregion

        #region Contact Us

        public string Address1 => $"1 Sample Quay, Sampletown";
        public string Address2 => "Sampleshire, A00 B000";

        public string PhoneNumber => "+353 1 555 0100";
        public double Latitude => 52.663169;
        public double Longitude => -8.630659;
        public string SupportEmail => "support@company.example";

        public string AppVersion => $"{AppInfo.Name} (v{AppInfo.Version})";

        #endregion

        /// <summary>
        /// Passes null navigation to the base, since nothing in this class pushes or pops pages.
        /// </summary>
        public AboutViewModel() : base(null)
        {
        }

        private async void Call()
        {
            await BroswerOpen("tel:+35315550100");

        }

        private async void Email()
        {
            await BroswerOpen($"mailto:{SupportEmail}");
        }

        private async Task BroswerOpen(string _uri)
        {
            try
            {

                Uri uri = new Uri(_uri);
                await Launcher.OpenAsync(uri);
            }
            catch (Exception ex)
            {
                CrashError(ex);
            }
        }

        #region Commands

        /// <summary>
        /// Each get builds a new Command object, and none of these handlers takes a command
        /// parameter.
        /// </summary>
        public ICommand CallCommand => new Command(() => { Call(); });

        public ICommand EmailCommand => new Command(() => { Email(); });

        public ICommand NavigateCommand => new Command(async () => await ExecuteNavigateCommandAsync());

        private async Task ExecuteNavigateCommandAsync()
        {
            var location = new Location(Latitude, Longitude);

            var options = new MapLaunchOptions
            {
                NavigationMode = NavigationMode.Walking
            };

            await Map.OpenAsync(location, options);
        }
        #endregion
    }
}
