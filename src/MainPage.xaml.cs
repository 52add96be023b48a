/*
 * Sets up the home page. The constructor applies the theme, binds a MainViewModel built with this
 * page's Navigation, and sets section visibility from Settings. Once loaded, the page fetches the
 * balance if it is still unknown. Each time it appears, it refreshes the balance and
 * announcements, then asks for location permission and shows a toast if permission is refused. The
 * back button opens the side menu instead of leaving the page.
 */
using System;
using System.Threading.Tasks;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Devices;
using CalraRa.ViewModels;

namespace CalraRa;

public partial class MainPage : ContentPage
{
    MainViewModel vm;
    public MainPage()
    {
        InitializeComponent();
        Settings.SetTheme();
        vm = new MainViewModel(Navigation);
        BindingContext = vm;
        // Visibility is set here and again at the end of OnPageLoaded, so it reflects Settings as
        // read at each of those points.
        ShowOrHideButtons();
        Loaded += OnPageLoaded;
    }
	
	private async void OnPageLoaded(object sender, EventArgs e) 
    {
        // Fetches only when online and while the balance still equals the K.info_BalanceNA marker,
        // so a balance that is already known is not requested again here.
        if( Settings.HasInternet() && vm.Balance == K.info_BalanceNA )
        {
          await vm.GetBalance();        
        }
        
        ShowOrHideButtons(); 
    }

    protected override async void OnAppearing()
    {
        base.OnAppearing();
        // Runs on every appearance without checking connectivity: balance, then announcements,
        // then permissions, each awaited in turn.
        await vm.GetBalance();
        await vm.CheckForAnnouncements();
        if (!await CheckPermissions())
            ShowToast("Please allow Location permissions for this app.");
    }

    async Task<bool> CheckPermissions()
    {
        return IsGranted(await CheckLocationPermissions());
    }

    async Task<PermissionStatus> CheckLocationPermissions()
    {
        // Platforms other than Android skip the prompts and count as granted.
        var status = PermissionStatus.Granted;
        if (DeviceInfo.Current.Platform == DevicePlatform.Android)
        {
            status = await CheckPermissions<Permissions.LocationWhenInUse>();
            // Asks for LocationAlways only when LocationWhenInUse ended neither Granted nor
            // Limited.
            if (!IsGranted(status))
                status = await CheckPermissions<Permissions.LocationAlways>();
        }

        return status;
    }

    async Task<PermissionStatus> CheckPermissions<TPermission>() where TPermission : Permissions.BasePermission, new()
    {
        var status = await Permissions.CheckStatusAsync<TPermission>();
        // Prompts only when not already Granted, and returns whatever the prompt yields.
        if (status != PermissionStatus.Granted)
            status = await Permissions.RequestAsync<TPermission>();
        return status;
    }
    /// <summary>
    /// Limited access is treated the same as Granted.
    /// </summary>
    private static bool IsGranted(PermissionStatus status) =>
        status == PermissionStatus.Granted || status == PermissionStatus.Limited;

    private void ShowToast(string txt)
    {
        Acr.UserDialogs.UserDialogs.Instance.Toast(new Acr.UserDialogs.ToastConfig(txt)
        .SetBackgroundColor(System.Drawing.Color.White)
        .SetMessageTextColor(System.Drawing.Color.Red)
        .SetDuration(TimeSpan.FromSeconds(K.ShowTimedPopupSuccessTimeoutInSeconds))
        .SetPosition(Acr.UserDialogs.ToastPosition.Bottom));
    }

    private void ShowOrHideButtons() 
    {
        bool accessibleAndEVPermission = Settings.ShowSensorsInThisApp && Settings.HasAccessibleSensors;
        bool evPermission = Settings.ShowSensorsInThisApp && Settings.HasEVChargingOrLoadingOrBusBaySensors;

        // HideTopUpAndMyBalanceMenuItems hides the top-up, balance and transaction sections and
        // shows the locked-down announcements grid in their place.
        GridTopUpBtn.IsVisible = !Settings.HideTopUpAndMyBalanceMenuItems();
        GridAccessibleBtn.IsVisible = accessibleAndEVPermission;
        GridEVChargingBtn.IsVisible = evPermission;        
        GridAnnouncementsTheLockedDownOne.IsVisible = Settings.HideTopUpAndMyBalanceMenuItems();

        // When on_parking is true, the parking buttons show and GridMenu hides; when it is false,
        // the reverse.
        GridParkNow.IsVisible = Settings.DeserializeAndReturnAppControlSettingsResponse().appSettings.on_parking;
        GridMenu.IsVisible = !Settings.DeserializeAndReturnAppControlSettingsResponse().appSettings.on_parking; 
        SectionDividerLine.IsVisible = !Settings.HideTopUpAndMyBalanceMenuItems();
        StackOfParkingButtons.IsVisible = Settings.DeserializeAndReturnAppControlSettingsResponse().appSettings.on_parking;         
        StackDispalyBalance.IsVisible = !Settings.HideTopUpAndMyBalanceMenuItems();
        StackOfTransactionAndPrimaryAnnoucements.IsVisible = !Settings.HideTopUpAndMyBalanceMenuItems();
        StackOfAccessibleAndEvParking.IsVisible = accessibleAndEVPermission | evPermission;
        StackOfLoadingBayAndBusBays.IsVisible = Settings.HasBusBayViewPermission || Settings.HasLoadingBayViewPermission;
    }
    protected override bool OnBackButtonPressed()
    {
        // Dispatch queues the menu opening on the UI thread, and returning true stops the default
        // back navigation.
        this.Dispatcher.Dispatch(() =>
        {
            vm.ProgrammaticallyOpenFlyoutSideMenu();
        });
        
		return true;
    }    
}
