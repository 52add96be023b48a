/*
 * First step of buying a parking permit. OnPageLoad fetches the permit types and selects the first
 * one. ValidateCommand checks the inputs locally, asks the server to validate the registration,
 * and on success pushes the second page with the returned zone whitelist, the registration and the
 * chosen permit type ID. The info link and intro modal are side actions that do not touch this
 * state.
 */
using System.Windows.Input;
using CalraRa.Models;
using CalraRa.Service;

namespace CalraRa.ViewModels;

internal class ParkingPermitPageOneViewModel : ViewModelBase
{
    private string title;

    /// <summary>
    /// A value of -1 means no permit type is chosen. IsValid rejects that value before the index is
    /// used.
    /// </summary>
    private int selectedIndex = -1;

    public int SelectedIndex
    {
        get { return selectedIndex; }
        set
        {
            if (selectedIndex != value)
            {
                selectedIndex = value;
                OnPropertyChanged(nameof(SelectedIndex));
            }
        }
    }

    private string vrn = "";

    public string Vrn
    {
        get { return vrn; }
        set { SetProperty(ref vrn, value); }
    }

    public string Title
    {
        get { return title ?? ""; }
        set { SetProperty(ref title, value); }
    }

    /// <summary>
    /// The link is shown only when a permit info address is configured. Because this raises no
    /// change notification, the value is read when the view binds.
    /// </summary>
    public bool ShowPermitInfoLink
    {
        get
        {
            if (String.IsNullOrEmpty(Settings.PermitInfoURL)) return false;
            return true;
        }
    }

    private List<PermitType> permitTypes = new List<PermitType>();

    public List<PermitType> PermitTypes
    {
        get { return permitTypes; }
        set { SetProperty(ref permitTypes, value); }
    }

    private IRestService _api;

    public ICommand ValidateCommand => new Command(async () => await ValidatePermitVrnHelper());
    public ICommand NavigateUrlCommand => new Command(async () => await OpenUrl());
    public ICommand ShowPermitIntroPageCommand => new Command(async () => await ShowPermitIntroPage());

    public ParkingPermitPageOneViewModel(INavigation navigation) : base(navigation)
    {
        Title = K.title_ParkingPermit;
        _api = ServiceHelper.GetService<IRestService>();
    }

    /// <summary>
    /// Returns a newly constructed response if the call throws, so callers always get an object
    /// back.
    /// </summary>
    async Task<PermitTypeResponse> GetPermitTypes()
    {
        PermitTypeResponse response = new PermitTypeResponse();

        try
        {
            response = await _api.Parking_Permit_Types();
        }
        catch (Exception Ex)
        {
            CrashError(Ex);
        }

        return response;
    }

    async Task<PermitVRNValidateResponse> ValidatePermitVrn()
    {
        PermitVRNValidateResponse response = new PermitVRNValidateResponse();

        try
        {
            PermitVRNValidateRequest data = new PermitVRNValidateRequest
            {
                vrn = vrn,
            };

            response = await _api.Parking_Permit_ValidateVrn(data);
        }
        catch (Exception Ex)
        {
            CrashError(Ex);
        }

        return response;
    }

    /// <summary>
    /// Local validation runs before the loader appears, so invalid input shows only a popup. The
    /// loader is hidden in finally on every path after that, including after navigation.
    /// </summary>
    async Task ValidatePermitVrnHelper()
    {
        if (!IsValid()) return;

      
        try
        {
            ShowLoading("Loading...");
            var response = await ValidatePermitVrn();

            if (response.status.success)
            {
                // The selected type is looked up only after the server accepts the registration.
                // The registration is passed exactly as typed, with no trimming or case change.
                int permitTypeID = PermitTypes[selectedIndex].permitTypeID;
                await Navigation.PushAsync(new ParkingPermitPageTwo(response.zoneWhitelist, vrn, permitTypeID));
            }
            else
            {
                ShowTimedPopupError(response.status.response, true);
            }

        }
        catch (Exception Ex)
        {
            CrashError(Ex);
        }
        finally
        {
            HideLoading();
        }
    }

    private async Task ShowPermitIntroPage()
    {
        await Navigation.PushModalAsync(new ParkingPermitIntroPage());
    }

    /// <summary>
    /// A successful, non-empty result replaces the types and selects the first one. A failure
    /// status shows the server message, and an empty success changes nothing.
    /// </summary>
    public async Task OnPageLoad()
    {
        ShowLoading("Loading...");
        var response = await GetPermitTypes();

        if (response.status.success)
        {
            if (response.list.Count > 0)
            {
                PermitTypes = response.list;
                SelectedIndex = 0;
            }
        }
        else
        {
            ShowTimedPopupError(response.status.response, true);
        }
        HideLoading();
    }

    private async Task OpenUrl()
    {
        BrowserLaunchOptions options = new BrowserLaunchOptions()
        {
            TitleMode = BrowserTitleMode.Hide,
            LaunchMode = BrowserLaunchMode.SystemPreferred
        };

        await Browser.OpenAsync(Settings.PermitInfoURL, options);
    }

    /// <summary>
    /// The permit type is checked before the registration, so at most one popup appears.
    /// </summary>
    public bool IsValid()
    {
        if (selectedIndex == -1)
        {
            ShowTimedPopupError("Please select a permit type", true);
            return false;
        }

        if (string.IsNullOrEmpty(vrn))
        {
            ShowTimedPopupError("The vehicle registration number is required", true);
            return false;
        }
        return true;
    }
}
