using Newtonsoft.Json;
using CalraRa.Services;
using System;
using System.Linq;

namespace CalraRa
{
    public partial class App : Application
    {
        public App()
        {
            InitializeComponent();

            if (Settings.ShowDarkTheme)
                Application.Current.UserAppTheme = AppTheme.Dark;
            else
                Application.Current.UserAppTheme = AppTheme.Light;

            // Default shell; it stays only when no notices are shown and a token exists.
            MainPage = new AppShell();

            var notices = Settings.DeserializeAndReturnListImportantNoticesToView();

            // Notices take priority over login: when the lookup succeeds with at least one notice,
            // the notices shell replaces the default even for signed-out users.
            if (notices.status.success && notices.notices.Count() > 0)
            {
                MainPage = new ImportantNoticesShell();
            }
            else
            {

                // An empty or missing token means signed out.
                if (string.IsNullOrEmpty(Settings.UserAuthenticationToken))
                {
                    MainPage = new GotoLoginShell();
                }
            }

        }
    }
}
