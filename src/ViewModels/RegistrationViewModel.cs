/*
 * Drives the vehicle-registration settings page. It loads the account's registration from
 * IRestService, lets the user change it, and shows and toggles car park access through an
 * AdditionalVehicleVM it creates. InitCarParkAccessStatus is the entry point for the access
 * section: it loads the registration first if none is held, then reads the access state and sets
 * the opposed ShowActivate and ShowDeactivate flags. A successful activate or deactivate goes back
 * through InitCarParkAccessStatus, so the display is reread from the server. When tolling is on,
 * saving a new registration can offer to open the tolling tab if a toll tag still carries the old
 * registration.
 */
using Acr.UserDialogs;
using CalraRa.Models;
using CalraRa.RequestModels;
using CalraRa.ResponseModels;
using CalraRa.Service;
using System.Windows.Input;

namespace CalraRa.ViewModels;

public class RegistrationViewModel : ViewModelBase
{

    #region visual stuff
    private bool showDeactivate;
    private bool showActivate;
    private bool showCarParkAccessAbout;
    private bool _thereIsAVRN;
    #endregion visual stuff

    #region private properties
    private string vehicleRegistration = string.Empty;
    /// <summary>
    /// Snapshot of the registration as last loaded from the server. UpdateVehicleRegistration
    /// compares toll tags against it because VehicleRegistration already holds the user's edit by
    /// then.
    /// </summary>
    private string vehicleRegistrationBeforeAnyChanges = string.Empty;
    private string carParkAccessNotice = string.Empty;
    private string accessStatusTxt = string.Empty;
    /// <summary>
    /// Starts as the read-info label, matching ShowCarParkAccessAbout starting false.
    /// </summary>
    private string carParkAccessNoticeBtnTxt = AppConfig.carParkAccessNoticeBtnTxtReadInfo;
    #endregion private properties
    #region public properties
    public string VehicleRegistration
    {
        get { return vehicleRegistration; }
        set { SetProperty(ref vehicleRegistration, value); }
    }
    public string VehicleRegistrationBeforeAnyChanges
    {
        get { return vehicleRegistrationBeforeAnyChanges; }
        set { SetProperty(ref vehicleRegistrationBeforeAnyChanges, value); }
    }
    public bool ShowDeactivate
    {
        get { return showDeactivate; }
        set { SetProperty(ref showDeactivate, value); }
    }
    public bool ShowActivate
    {
        get { return showActivate; }
        set { SetProperty(ref showActivate, value); }
    }

    public bool ShowCarParkAccessAbout
    {
        get { return showCarParkAccessAbout; }
        set { SetProperty(ref showCarParkAccessAbout, value); }
    }

    /// <summary>
    /// Read from Settings on every access and has no setter, so nothing here raises a change for
    /// it; a change in Settings only shows when the binding rereads.
    /// </summary>
    public bool ShowCarParkAccessControls
    {
        get
        {
            return Settings.ShowCarParkAccessInThisApp();
        }
    }
    public bool ThereIsAVRN
    {
        get { return _thereIsAVRN; }
        set { SetProperty(ref _thereIsAVRN, value); }
    }

    public string CarParkAccessNotice
    {
        get { return carParkAccessNotice; }
        set { SetProperty(ref carParkAccessNotice, value); }
    }

    public string AccessStatusTxt
    {
        get { return accessStatusTxt; }
        set { SetProperty(ref accessStatusTxt, value); }
    }

    public string CarParkAccessNoticeBtnTxt
    {
        get { return carParkAccessNoticeBtnTxt; }
        set { SetProperty(ref carParkAccessNoticeBtnTxt, value); }
    }
    #endregion public properties

    private IRestService _api;

    /// <summary>
    /// Created per instance with the same INavigation and used only for the car park access query
    /// and update.
    /// </summary>
    private AdditionalVehicleVM externalVM;

    public RegistrationViewModel(INavigation navigation) : base(navigation)
    {
        _api = ServiceHelper.GetService<IRestService>();
        externalVM = new AdditionalVehicleVM(navigation);    
    }

    public ICommand GetVehicleRegistrationCommand => new Command(async () => await GetVehicleRegistration());
    public ICommand UpdateRegistrationCommand => new Command(async () => await UpdateVehicleRegistration());

    public ICommand ActivateAccessCommand => new Command(async () => await ActivateCarParkAccess());
    public ICommand DeactivateAccessCommand => new Command(async () => await DeactivateCarParkAccess());
    public ICommand ShowCarParkAccessAboutCommand => new Command(() => ShowCarParkAccessAboutDetails());
    public ICommand InitCarParkAccessStatusCommand => new Command(async () => await InitCarParkAccessStatus());

    #region init
    private async Task InitCarParkAccessStatus()
    {
        CarParkAccessNotice = Settings.CarParkAccessANPRInfo;

        // Fetches only when nothing is loaded. The second check is separate because the fetch can
        // still leave the registration empty, for example when the account has none or the call
        // fails.
        if (string.IsNullOrEmpty(VehicleRegistration))
        {
            await GetVehicleRegistration();
        }
        if (!string.IsNullOrEmpty(VehicleRegistration))
        {
            var active = await externalVM.HasCarParkAccessActive(VehicleRegistration);
            // The flags are always set as opposites. With active true, ShowActivate is false,
            // ShowDeactivate is true, and the text is the prefix followed by "Active".
            ShowActivate = !active;
            ShowDeactivate = active;
            AccessStatusTxt = (active == true) ? AppConfig.carParkAccessStatusPrefix + "Active" : AppConfig.carParkAccessStatusPrefix + "Not active";
        }
    }

    private void ShowCarParkAccessAboutDetails()
    {
        // Toggles the notice and keeps the button label in step: shown pairs with the hide label,
        // hidden with the read label.
        ShowCarParkAccessAbout = !ShowCarParkAccessAbout;
        if (ShowCarParkAccessAbout)
        {
            CarParkAccessNoticeBtnTxt = AppConfig.carParkAccessNoticeBtnTxtHideInfo;
            return;
        }
        CarParkAccessNoticeBtnTxt = AppConfig.carParkAccessNoticeBtnTxtReadInfo;
    }

    private async Task ActivateCarParkAccess(bool activate = true)
    {
        var r = await externalVM.CarParkAccessSettings(VehicleRegistration, activate);
        await HandleCarParkAccessStatusChangeResult(r);
    }

    /// <summary>
    /// The default false is passed on as the access flag, so this asks CarParkAccessSettings to
    /// turn access off, mirroring ActivateCarParkAccess, which passes true.
    /// </summary>
    private async Task DeactivateCarParkAccess(bool deactivate = false)
    {
        var r = await externalVM.CarParkAccessSettings(VehicleRegistration, deactivate);
        await HandleCarParkAccessStatusChangeResult(r);
    }

    private async Task HandleCarParkAccessStatusChangeResult(RCResponse r)
    {
        if (r.success)
        {
            if (!string.IsNullOrEmpty(r.response))
            {
                ShowSuccessPopup(r.response);
            }
            // VehicleRegistration is already set here, so this only rereads the access state and
            // does not refetch the registration.
            await InitCarParkAccessStatus();
        }
        else
        {
            // On failure the displayed state is left as it was, and an empty message means nothing
            // is shown.
            if (!string.IsNullOrEmpty(r.response))
            {
                ShowTimedPopupError(r.response, true);
            }
        }
    }


    #endregion init


    #region methods
    public async Task GetVehicleRegistration()
    {
        try
        {
            ShowLoading("Loading...");
            var response = await _api.Parking_GetParkingVehicleRegistration();
            if (response.status.success)
            {
                // With an empty list, ThereIsAVRN becomes false and VehicleRegistration keeps its
                // old value. Otherwise only the first entry is used, upper-cased: ["ab12cde",
                // "xy34zzz"] gives "AB12CDE".
                ThereIsAVRN = response.vrns.Count > 0;
                if (ThereIsAVRN)
                {
                    VehicleRegistration = response.vrns[0].ToUpper();
                    // Resetting the snapshot here makes later toll-tag comparisons refer to the
                    // server's value, not to edits.
                    VehicleRegistrationBeforeAnyChanges = VehicleRegistration;
                };
            }
            else
                UserDialogs.Instance.Alert(response.status.response);
        }
        catch (Exception ex)
        {
            CrashError(ex);
        }
        finally { HideLoading(); }
    }

    private async Task UpdateVehicleRegistration()
    {
        if (!IsValid()) return;
        try
        {
            ShowLoading("Updating...");
            var request = new UpdateRegistrationRequest
            {
                vrn = vehicleRegistration.Trim().ToUpper()
            };
            var response = await _api.Parking_UpdateVehicleRegistration(request);
            if (response.success)
            {

                //show confirm dialog if user has applied a matching tolling tag
                var appControlSettingsResponse = Settings.DeserializeAndReturnAppControlSettingsResponse();                
                // The tolling switch comes from the app-control settings deserialized from
                // Settings; with tolling off, the page simply closes.
                if (appControlSettingsResponse.appSettings.on_tolling)
                {
                    TollTagsResponse tollTagsResponse = await _api.Tolling_GetUserTollTags();
                    if (tollTagsResponse != null)
                    {
                        if (tollTagsResponse.status.success)
                        {
                            foreach (var item in tollTagsResponse.tags)
                            {
                                if (!string.IsNullOrEmpty(item.tagDetails.vrn))
                                {
                                    // The comparison ignores case and surrounding spaces and uses
                                    // the pre-edit registration, so a tag still on the old vehicle
                                    // is found.
                                    if (item.tagDetails.vrn.Trim().ToLowerInvariant() == VehicleRegistrationBeforeAnyChanges.Trim().ToLowerInvariant())
                                    {
                                        // Yes switches the shell to the manage-tolling tab and the
                                        // loop carries on, with the page popped after the loop. No
                                        // pops the page and returns at once, skipping any further
                                        // tags.
                                        if (await ConfirmDialog(AppConfig.confirm_TollingVRNMatch_Title
                                                                 , AppConfig.confirm_TollingVRNMatch_Message
                                                                 , AppConfig.confirm_TollingVRNMatch_Yes
                                                                 , AppConfig.confirm_TollingVRNMatch_No))
                                        {
                                            var shell = Shell.Current as AppShell;
                                            var tab = shell.GetManageTollingTab();
                                            Shell.Current.CurrentItem = tab;
                                        }
                                        else
                                        {
                                            await Navigation.PopAsync();
                                            return;
                                        }
                                    }
                                }
                            }
                            await Navigation.PopAsync();
                        }
                    }
                    else
                    {
                        //no tags for this user
                        await Navigation.PopAsync();
                    }

                    //end show confirm dialog if user has applied a matching tolling tag
                }
                else
                {
                    await Navigation.PopAsync();
                }
            }
            else
            {
                // A failed update leaves the page open with the entered value so the user can
                // correct it.
                ShowTimedPopupError(response.response, true);
            }
        }
        catch (Exception ex)
        {
            CrashError(ex);
        }
        finally { HideLoading(); }
    }


    /// <summary>
    /// Only emptiness is checked here; nothing else about the registration's form is tested.
    /// </summary>
    public bool IsValid()
    {
        if (String.IsNullOrEmpty(vehicleRegistration))
        {
            ShowTimedPopupError(AppConfig.warning_VRNRequired, true);
            return false;
        }
        return true;
    }
    #endregion methods

}
