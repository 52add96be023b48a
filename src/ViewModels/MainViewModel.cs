/*
 * Backs the main dashboard. It loads the account balance and the unread announcement count,
 * mirrors the bus-bay and loading-bay permissions from Settings, and exposes commands that either
 * go to a Shell route or switch the AppShell's current tab. The IRestService resolved in the
 * constructor is shared by the token check, the endpoint check and the balance load. A
 * pull-to-refresh runs the token check, then the balance load, then re-reads the permissions, and
 * IsRefreshing brackets the whole sequence. When a tab switch throws, the error is reported and
 * the flyout menu opens instead.
 */
using System.Windows.Input;
using Microsoft.Maui.Controls;

namespace CalraRa.ViewModels
{
    public class MainViewModel : ViewModelBase
    {
        /// <summary>
        /// Resolved once in the constructor and used by every API call in this class.
        /// </summary>
        IRestService _api;

        public MainViewModel(INavigation navigation)
            : base(navigation)
        {
            _api = CalraRa.Service.ServiceHelper.GetService<IRestService>();
        }

        bool isRefreshing;
        public bool IsRefreshing
        {
            get { return isRefreshing; }
            // Unlike the other properties, this setter raises PropertyChanged on every assignment,
            // even when the value is unchanged.
            set
            {
                isRefreshing = value;
                OnPropertyChanged(nameof(IsRefreshing));
            }
        }

        bool isBusy;
        public bool IsBusy
        {
            get { return isBusy; }
            set { SetProperty(ref isBusy, value); }
        }

        /// <summary>
        /// Stays empty until GetBalance succeeds or falls back. A thrown error leaves the previous
        /// text in place.
        /// </summary>
        string balance = "";
        public string Balance
        {
            get { return balance; }
            set { SetProperty(ref balance, value); }
        }

        string announcementCountMsg = "   Announcements";
        public string AnnouncementCountMsg
        {
            get { return announcementCountMsg; }
            set { SetProperty(ref announcementCountMsg, value); }
        }

        /// <summary>
        /// Field initializers read the permission flags once, at construction. RefreshBalanceAsync
        /// re-reads them so that later permission changes reach the view.
        /// </summary>
        bool bShowBusBays = Settings.HasBusBayViewPermission;
        public bool ShowBusBays
        {
            get { return bShowBusBays; }
            set { SetProperty(ref bShowBusBays, value); }
        }

        bool bShowLoadingBays = Settings.HasLoadingBayViewPermission;
        public bool ShowLoadingBays
        {
            get { return bShowLoadingBays; }
            set { SetProperty(ref bShowLoadingBays, value); }
        }

        public bool IsAndroid => Settings.IsAndroid;
        public bool IsIOS => Settings.IsIOS;

        /// <summary>
        /// Each command getter builds a new Command on every read, wrapping the matching async
        /// method.
        /// </summary>
        public ICommand RefreshCommand => new Command(async () => await RefreshBalanceAsync());
        public ICommand GetBalanceCommand => new Command(async () => await GetBalance());
        public ICommand NavigateTopupCommand => new Command(async () => await GotoTopUpTabs());
        public ICommand ParkVehicleCommand => new Command(async () => await GotoParkNowTabs());
       
        public ICommand ShowSideMenuCommand => new Command(() => ProgrammaticallyOpenFlyoutSideMenu());
        
        /// <summary>
        /// These four commands navigate by Shell route name rather than by switching the current
        /// tab item.
        /// </summary>
        public ICommand TransactionsCommand => new Command(async () => await Shell.Current.GoToAsync("transactions"));
        public ICommand AdditionalVehicleCommand => new Command(async () => await Shell.Current.GoToAsync("managevehicles"));
        public ICommand ParkingStatusCommand => new Command(async () => await Shell.Current.GoToAsync("parkingstatus"));
        public ICommand LogoutCommand => new Command(async () => await LogoutAsync());
        public ICommand AnnouncementCommand => new Command(async () => await Shell.Current.GoToAsync("announcements"));
        public ICommand AccessibleCommand => new Command(async () => await GotoAccessibleTabs());
        public ICommand EVChargingCommand => new Command(async () => await GotoEvChargingTabs());
        public ICommand BusBaysCommand => new Command(async () => await GotoBusBayTabs());
        public ICommand LoadingBaysCommand => new Command(async () => await GotoLoadingBayTabs());


        /// <summary>
        /// The token check is awaited before the balance request, and the permission flags are
        /// refreshed last. Both API helpers catch their own exceptions, so IsRefreshing is set back
        /// to false even after a failed API call.
        /// </summary>
        async Task RefreshBalanceAsync()
        {
            IsRefreshing = true;
            await GetUpdatedUserTokenIfNeeded();
            await GetBalance();
            ShowLoadingBays = Settings.HasLoadingBayViewPermission;
            ShowBusBays = Settings.HasBusBayViewPermission;
            IsRefreshing = false;
        }


        /// <summary>
        /// Asks the service to validate the tokens, including the user token's expiry. Any
        /// exception goes to CrashError instead of reaching the caller.
        /// </summary>
        public async Task GetUpdatedUserTokenIfNeeded()
        {
            try
            {
                await _api.CheckAuthenticationTokensAreValid(checkUserTokenExpiry: true);
            }
            catch (Exception ex)
            {
                CrashError(ex);
            }
        }

        /// <summary>
        /// Calls the service's alive check. Failures are reported through CrashError and not
        /// rethrown, so callers cannot tell success from failure.
        /// </summary>
        public async Task CheckAPIEndpointIsValid()
        {
            try
            {
                await _api.Api_CheckIsAlive();
            }
            catch (Exception ex)
            {
                CrashError(ex);
            }
        }

        /// <summary>
        /// Success is read from status.success on the response. On success the numeric balance is
        /// formatted through CurrencyFormatter; otherwise Balance gets the fallback text
        /// K.info_BalanceNA.
        /// </summary>
        public async Task GetBalance()
        {
            try
            {             
                var balanceResp = await _api.Customer_GetCustomerBalance();
                if (balanceResp.status.success)
                {
                    Balance = CalraRa.Helpers.CurrencyFormatter.OutputToCurrency(balanceResp.balance.balance);
                }
                else
                {
                    Balance = K.info_BalanceNA;
                }

            }
            catch (Exception ex)
            {
                CrashError(ex);
            }
        }

        /// <summary>
        /// Builds a fresh AnnouncementViewModel on each call and counts the entries whose opened
        /// flag is false. For example, five announcements with two opened give "(3) Announcements".
        /// The text is set to zero first so a stale count is not shown while loading. There is no
        /// try/catch here, so an exception from GetAnnouncements reaches the caller.
        /// </summary>
        public async Task CheckForAnnouncements()
        {           
            var announcementVm = new AnnouncementViewModel();
            AnnouncementCountMsg = $"(0) Announcements";
            await announcementVm.GetAnnouncements(false);
            AnnouncementCountMsg = $"({announcementVm.announcementList.Where(x=>x.opened == false).Count()}) Announcements";
            
        }

        /// <summary>
        /// Runs synchronously and returns a completed Task so it fits the async command pattern.
        /// Settings are cleared before the login shell replaces MainPage, so the new shell starts
        /// from cleared settings. An exception in either step is passed to CrashError.
        /// </summary>
        public Task LogoutAsync()
        {
            try
            {
                Settings.Logout_ClearSettings();
                Application.Current.MainPage = new GotoLoginShell();
            }
            catch (Exception ex)
            {
                CrashError(ex);
            }
            return Task.CompletedTask;
        }

       

        /// <summary>
        /// Looks up the accessible-parking tab on the current AppShell and makes it the Shell's
        /// current item. If Shell.Current is not an AppShell, the cast yields null and the call
        /// throws. That exception, like any thrown by the lookup, is reported and the flyout menu
        /// is opened instead. The other Goto methods below follow the same pattern with a different
        /// tab getter.
        /// </summary>
        public async Task GotoAccessibleTabs()
        {
            bool success = true;
            try
            {
                var parkNow = (Shell.Current as AppShell).GetAccessibleTabs();
                Shell.Current.CurrentItem = parkNow;
            }
            catch (Exception ex)
            {                
                CrashError(ex);
                success = false;
            }
            if(!success)
            {
                //could be species of this type are not allowed to park. open menu
                ProgrammaticallyOpenFlyoutSideMenu();
            }
        }

        /// <summary>
        /// Same pattern as GotoAccessibleTabs, for the top-up tab.
        /// </summary>
        public async Task GotoTopUpTabs()
        {
            bool success = true;
            try
            {
                var TopUp = (Shell.Current as AppShell).GetTopUpTab();
                Shell.Current.CurrentItem = TopUp;
            }
            catch (Exception ex)
            {
                CrashError(ex);
                success = false;
            }
            if (!success)
            {
                //could be species of this type are not allowed to park. open menu
                ProgrammaticallyOpenFlyoutSideMenu();
            }
        }

        /// <summary>
        /// Same pattern, switching to the park-now item, with the flyout menu as the fallback.
        /// </summary>
        public async Task GotoParkNowTabs()
        {
            bool success = true;
            try
            {
                var parkNow = (Shell.Current as AppShell).GetParkNow();
                Shell.Current.CurrentItem = parkNow;
            }
            catch (Exception ex)
            {
                CrashError(ex);
                success = false;
            }
            if (!success)
            {
                //could be species of this type are not allowed to park. open menu
                ProgrammaticallyOpenFlyoutSideMenu();
            }
        }

        /// <summary>
        /// Same pattern, switching to the EV charging tabs.
        /// </summary>
        public async Task GotoEvChargingTabs()
        {
            bool success = true;
            try
            {
                var evCharging = (Shell.Current as AppShell).GetEVChargingTabs();
                Shell.Current.CurrentItem = evCharging;
            }
            catch (Exception ex)
            {
                CrashError(ex);
                success = false;
            }
            if (!success)
            {
                //could be species of this type are not allowed to park. open menu
                ProgrammaticallyOpenFlyoutSideMenu();
            }
        }

        /// <summary>
        /// Same pattern, switching to the bus bay tabs.
        /// </summary>
        public async Task GotoBusBayTabs()
        {
            bool success = true;
            try
            {
                var busbay = (Shell.Current as AppShell).GetBusBayTabs();
                Shell.Current.CurrentItem = busbay;
            }
            catch (Exception ex)
            {
                CrashError(ex);
                success = false;
            }
            if (!success)
            {
                //could be species of this type are not allowed to park. open menu
                ProgrammaticallyOpenFlyoutSideMenu();
            }
        }

        /// <summary>
        /// Same pattern, switching to the loading bay tabs.
        /// </summary>
        public async Task GotoLoadingBayTabs()
        {
            bool success = true;
            try
            {
                var loadingbay = (Shell.Current as AppShell).GetLoadingBayTabs();
                Shell.Current.CurrentItem = loadingbay;
            }
            catch (Exception ex)
            {
                CrashError(ex);
                success = false;
            }
            if (!success)
            {
                //could be species of this type are not allowed to park. open menu
                ProgrammaticallyOpenFlyoutSideMenu();
            }
        }
    }
}
