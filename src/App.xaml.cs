/*
 * Picks the app's theme and first shell while it is constructed. Stored important notices, when
 * they load successfully and are non-empty, win over everything; otherwise a missing
 * authentication token leads to the login shell. The default AppShell stays only in the remaining
 * case. On start, internet availability is stored in a shared static status.
 */
using Newtonsoft.Json;
using CalraRa.Services;
using System;
using System.Linq;

namespace CalraRa
{
    public partial class App : Application
    {
        /// <summary>
        /// Starts Offline; within this class only OnStart changes it.
        /// </summary>
        public static ConnectionStatus ConnectionStatus = ConnectionStatus.Offline;

        public App()
        {
            InitializeComponent();

            if (Settings.ShowDarkTheme)
                Application.Current.UserAppTheme = AppTheme.Dark;
            else
                Application.Current.UserAppTheme = AppTheme.Light;

            // Default shell, kept unless one of the checks below replaces it.
            MainPage = new AppShell();

            var notices = Settings.DeserializeAndReturnListImportantNoticesToView();

            // The token check runs only when notices failed to load or there are none.
            if (notices.status.success && notices.notices.Count() > 0)
            {
                MainPage = new ImportantNoticesShell();
            }
            else
            {

                if (string.IsNullOrEmpty(Settings.UserAuthenticationToken))
                {
                    MainPage = new GotoLoginShell();
                }
            }

        }

        protected override void OnStart()
        {
            ConnectionStatus = Connectivity.NetworkAccess == NetworkAccess.Internet ? ConnectionStatus.Online : ConnectionStatus.Offline;
        }

        protected override void OnSleep()
        {
        }

        protected override void OnResume()
        {
        }
    }
}
