/*
 * Registers a navigation route for every page, applies the stored light or dark theme, then reads
 * the saved app control settings once to decide which flyout buttons and tabs are visible. Order
 * matters: _appControlSettings must be assigned before SetParkNowTabCustomViewLogic runs, because
 * that method reads it. The park-now helpers redo the city, zone and map-first visibility on each
 * call, so a changed Settings.ShowParkNowMapFirstNotList takes effect, and GetParkNow returns the
 * item that logic selects. The other getters return fixed shell items for callers to navigate to.
 */
using CalraRa.Models;

namespace CalraRa;

public partial class AppShell : Shell
{
    /// <summary>
    /// Set once in the constructor and read again by the park-now logic on later calls, so it is
    /// not re-read from Settings after startup.
    /// </summary>
    AppControlSettingsResponse _appControlSettings;
    /// <summary>
    /// Always the inverse of _parkNowIsTheZoneLink, since both come from on_zoneCityList; exactly
    /// one is true after SetParkNowTabCustomViewLogic.
    /// </summary>
    bool _parkNowIsTheCityLink;
    bool _parkNowIsTheZoneLink;
    /// <summary>
    /// Copy of on_tolling; it controls the four toll tag buttons together.
    /// </summary>
    bool _ShowTolling;

    public AppShell()
    {
        InitializeComponent();

        // Both "balance" and "home" resolve to MainPage.
        Routing.RegisterRoute($"balance", typeof(MainPage));
        Routing.RegisterRoute($"home", typeof(MainPage));
        Routing.RegisterRoute($"zonemap", typeof(ZoneMapPage));
        Routing.RegisterRoute($"zonelist", typeof(ZoneListPage));
        Routing.RegisterRoute($"citylist", typeof(CityListPage));
        Routing.RegisterRoute($"register", typeof(RegisterPage));
        Routing.RegisterRoute($"login", typeof(LoginPage));
        Routing.RegisterRoute($"logout", typeof(LogoutPage));
        Routing.RegisterRoute($"forgotpassword", typeof(ForgotPasswordPage));
        Routing.RegisterRoute($"status", typeof(StatusPage));
        Routing.RegisterRoute($"parkingstatus", typeof(ParkingStatusPage));
        Routing.RegisterRoute($"topup", typeof(TopupPage));
        Routing.RegisterRoute($"transactions", typeof(TransactionsPage));
        Routing.RegisterRoute($"managevehicles", typeof(AdditionalVehiclePage));
        Routing.RegisterRoute($"announcements", typeof(AnnouncementPage));
        Routing.RegisterRoute($"importantnotice", typeof(ImportantNoticePage));
        Routing.RegisterRoute($"resmap", typeof(ResMapPage));
        Routing.RegisterRoute($"reshistory", typeof(ReservationHistoryPage)); 
        Routing.RegisterRoute($"listaccessiblebays", typeof(ListAccessibleBayPage));
        Routing.RegisterRoute($"detailsaccessiblebay", typeof(DetailsAccessibleBayPage));
        Routing.RegisterRoute($"listaccessiblesensors", typeof(ListAccessibleBaySensorsPage));
        Routing.RegisterRoute($"favaccessible", typeof(FavAccessibleBayPage));
        Routing.RegisterRoute($"accessiblebays", typeof(MapAccessibleBayPage));
        Routing.RegisterRoute($"listevchargingbays", typeof(ListEVChargingPage));
        Routing.RegisterRoute($"listevchargingsensors", typeof(ListEVChargingSensorsPage));
        Routing.RegisterRoute($"detailsevchargingbay", typeof(DetailsEVChargingBayPage));
        Routing.RegisterRoute($"favevcharging", typeof(FavEVChargingBayPage));
        Routing.RegisterRoute($"evchargingbays", typeof(MapEVChargingPage));
        Routing.RegisterRoute($"listbusbays", typeof(ListBusPage));
        Routing.RegisterRoute($"listbussensors", typeof(ListBusSensorsPage));
        Routing.RegisterRoute($"detailsbusbay", typeof(DetailsBusBayPage));
        Routing.RegisterRoute($"favbus", typeof(FavBusBayPage));
        Routing.RegisterRoute($"busbays", typeof(MapBusBayPage));
        Routing.RegisterRoute($"listloadingbays", typeof(ListLoadingPage));
        Routing.RegisterRoute($"listloadingsensors", typeof(ListLoadingSensorsPage));
        Routing.RegisterRoute($"detailsloadingbay", typeof(DetailsLoadingBayPage));
        Routing.RegisterRoute($"favloading", typeof(FavLoadingBayPage));
        Routing.RegisterRoute($"loadingbays", typeof(MapLoadingBayPage));

        Routing.RegisterRoute($"activatetag", typeof(ActivateTollTagPage));
        Routing.RegisterRoute($"managetags", typeof(ManageTollTagsPage));
        Routing.RegisterRoute($"ordertag", typeof(OrderTollTagPage));
        Routing.RegisterRoute($"ordertagholder", typeof(OrderTagHolderPage));
        Routing.RegisterRoute($"carparkaccess", typeof(CarParkAccessANPRPage));
        Routing.RegisterRoute($"premiumcarparkaccess", typeof(CarParkAccessTagPage));



        // Always sets an explicit theme from the stored preference, so the system theme is never
        // followed here.
        if (Settings.ShowDarkTheme)
        {
            Application.Current.UserAppTheme = AppTheme.Dark;
        }
        else
        {
            Application.Current.UserAppTheme = AppTheme.Light;
        }

        _appControlSettings = Settings.DeserializeAndReturnAppControlSettingsResponse();

        // True only when both ANPR and tag access are on. Example: ANPR on and tag off gives
        // false, so the ANPR button shows, the tag button hides and the combined tab hides. With
        // both on, both single buttons hide and the combined tab is used instead.
        bool CombinedControlNotifyToggle = _appControlSettings.appSettings.on_parking_offstreet_anpr && _appControlSettings.appSettings.on_parking_offstreet_tag;
        bool IndividualControlSettingANPR = _appControlSettings.appSettings.on_parking_offstreet_anpr;
        bool IndividualControlSettingTag = _appControlSettings.appSettings.on_parking_offstreet_tag;

        if (!CombinedControlNotifyToggle && IndividualControlSettingANPR)
        {
            btnCarParkAccessANPR.IsVisible = true;
        }
        else
        {
            btnCarParkAccessANPR.IsVisible = false;
        }

        if (!CombinedControlNotifyToggle && IndividualControlSettingTag)
        {
            btnPremiumCarParkAccessTag.IsVisible = true;
        }
        else
        {
            btnPremiumCarParkAccessTag.IsVisible = false;
        }

        if (CombinedControlNotifyToggle)
        {
            TabsBtnCarParkAccessOptions.IsVisible = true;
        }
        else
        {
            TabsBtnCarParkAccessOptions.IsVisible = false;
        }


        // When both are on, this also gates the combined tab on ShowCarParkAccessInThisApp and can
        // replace the true set just above. When either is off, the tab stays hidden from the block
        // above.
        if (CombinedControlNotifyToggle)
        {
            if (Settings.ShowCarParkAccessInThisApp())
            {
                TabsBtnCarParkAccessOptions.IsVisible = true;
            }
            else
            {
                TabsBtnCarParkAccessOptions.IsVisible = false;
            }
        }

        // Must come after _appControlSettings is assigned, since the method reads
        // appSettings.on_zoneCityList.
        SetParkNowTabCustomViewLogic();

        _ShowTolling = _appControlSettings.appSettings.on_tolling;

        // Both permit entries share the single on_permitControls flag.
        btnParkingPermitPageOne.IsVisible = _appControlSettings.appSettings.on_permitControls;
        btnParkingPermitListPage.IsVisible = _appControlSettings.appSettings.on_permitControls;

        // Accessible and EV options need ShowSensorsInThisApp, while bus and loading rely on their
        // own view permission. EV, bus and loading share the combined sensors flag.
        TabsBtnAccessibleOptions.IsVisible = Settings.ShowSensorsInThisApp && Settings.HasAccessibleSensors;
        TabsBtnEVChargingOptions.IsVisible = Settings.ShowSensorsInThisApp && Settings.HasEVChargingOrLoadingOrBusBaySensors;
        TabsBtnBusBaysOptions.IsVisible = Settings.HasBusBayViewPermission && Settings.HasEVChargingOrLoadingOrBusBaySensors;
        TabsBtnLoadingBaysOptions.IsVisible = Settings.HasLoadingBayViewPermission && Settings.HasEVChargingOrLoadingOrBusBaySensors;

        // These tab buttons use the same conditions as the option tabs above, so each pair shows
        // or hides together.
        tabAccessibleBaysBtn.IsVisible = Settings.ShowSensorsInThisApp && Settings.HasAccessibleSensors;
        tabEVChargingBaysBtn.IsVisible = Settings.ShowSensorsInThisApp && Settings.HasEVChargingOrLoadingOrBusBaySensors;
        tabLoadingBaysBtn.IsVisible = Settings.HasLoadingBayViewPermission && Settings.HasEVChargingOrLoadingOrBusBaySensors;
        tabBusBaysBtn.IsVisible = Settings.HasBusBayViewPermission && Settings.HasEVChargingOrLoadingOrBusBaySensors;

        btnParkingStatus.IsVisible = _appControlSettings.appSettings.on_parking;
        TabsBtnParkNow.IsVisible = _appControlSettings.appSettings.on_parking;
        // Inverted flag: a true HideTopUpAndMyBalanceMenuItems hides the top-up button.
        btnTopupControl.IsVisible = !Settings.HideTopUpAndMyBalanceMenuItems();
        TabsBtnReservationsOptions.IsVisible = Settings.ShowReservationsInThisApp;

        ActivateTollTagBtn.IsVisible = _ShowTolling;
        ManageTollTagsPageBtn.IsVisible = _ShowTolling;
        OrderTollTagPageBtn.IsVisible = _ShowTolling;
        OrderTagHolderPageBtn.IsVisible = _ShowTolling;
    }

    /// <summary>
    /// Chooses the park-now entry point. on_zoneCityList picks the city or the zone link, and
    /// ShowParkNowMapFirstNotList picks the map-first group or the list group. Every visibility it
    /// touches is set on each run, so calling it again fully replaces the previous state.
    /// </summary>
    void SetParkNowTabCustomViewLogic()
    {
        _parkNowIsTheCityLink = _appControlSettings.appSettings.on_zoneCityList;
        _parkNowIsTheZoneLink = !_appControlSettings.appSettings.on_zoneCityList;

        tabCityLink.IsVisible = _parkNowIsTheCityLink;
        tabZoneLink.IsVisible = _parkNowIsTheZoneLink;

        // Example: on_zoneCityList true with map-first on shows tabMapFirstLink and
        // tabMapFirstLinkCityLink, hides the zone variant, and hides the plain city and zone links
        // and tabNotMapFirstLink.
        if (Settings.ShowParkNowMapFirstNotList == true)
        {
            tabMapFirstLink.IsVisible = true;
            tabMapFirstLinkZoneLink.IsVisible = _parkNowIsTheZoneLink;
            tabMapFirstLinkCityLink.IsVisible = _parkNowIsTheCityLink;
            tabNotMapFirstLink.IsVisible = false;

            tabCityLink.IsVisible = false;
            tabZoneLink.IsVisible = false;
        }
        else
        {
            // In list mode the plain city and zone links keep the visibility set from
            // on_zoneCityList above.
            tabNotMapFirstLink.IsVisible = true ;
            tabMapFirstLink.IsVisible = false;
            tabMapFirstLinkZoneLink.IsVisible = false;
            tabMapFirstLinkCityLink.IsVisible = false;
        }
    }

    /// <summary>
    /// Public hook that reapplies the park-now visibility, for example after
    /// Settings.ShowParkNowMapFirstNotList changes.
    /// </summary>
    public void SetParkNowFlyoutMenuAction()
    {
        SetParkNowTabCustomViewLogic();
    }

    /// <summary>
    /// Reruns the visibility logic first, so the returned item matches what is shown. Map-first
    /// takes priority, and only then does the city or zone choice apply.
    /// </summary>
    public ShellItem GetParkNow()
    {
        SetParkNowTabCustomViewLogic();

        if (Settings.ShowParkNowMapFirstNotList == true)
        {
            return tabMapFirstLink;
        }
        else if (_parkNowIsTheCityLink)
        {
            return tabCityLink;
        }
        else
        {
            return tabZoneLink;
        }
    }

    /// <summary>
    /// These getters return fixed shell items without checking their visibility, so callers may get
    /// an item that is currently hidden.
    /// </summary>
    public ShellItem GetAccessibleTabs() { return tabAccessibleBaysMap; }
    public ShellItem GetEVChargingTabs() { return tabEVChargingBaysMap; }
    public ShellItem GetBusBayTabs() { return tabBusBaysMap; }
    public ShellItem GetLoadingBayTabs() { return tabLoadingBaysMap; }
    public ShellItem GetLogoutTab() { return btnLogoutMenuItem; }
    public ShellItem GetHomeTab() { return btnHomeMenuItem; }
    public ShellItem GetTopUpTab() { return btnTopupForMainPage; }
    public ShellItem GetManageTollingTab() { return BtnManageTollTags; }
}
