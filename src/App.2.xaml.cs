using CalraRa.Services;

namespace CalraRa
{
    public partial class App : Application
    {
        /// <summary>
        /// Defaults to Offline so code reading it before OnStart runs sees no connection; only
        /// OnStart updates it here, so resuming never refreshes it.
        /// </summary>
        public static ConnectionStatus ConnectionStatus = ConnectionStatus.Offline;

        public App()
        {
            InitializeComponent();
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
