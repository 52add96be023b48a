/*
 * Backs the sign-up screen. It holds the entered registration, contact details, passwords and
 * consent flags, and checks them in IsValid. On Register it sends them through IRestService, then
 * signs the new account in by handing the same email and password to a LoginViewModel. Two
 * commands fetch legal text and open it modally in a TermsAndConditionsPage: the terms come from
 * the service and the privacy policy from a URL held in Settings. A third command moves to the
 * login route, and each call routes exceptions to CrashError.
 */
using Acr.UserDialogs;
using System.Windows.Input;
using CalraRa.Service;
using CalraRa.RequestModels;
using CalraRa.ResponseModels;
using Microsoft.Maui.Controls;
using CalraRa.Models;

namespace CalraRa.ViewModels;


public class RegisterViewModel : ViewModelBase
{
    private IRestService _api;

    public RegisterViewModel(INavigation navigation) : base(navigation)
    {
        _api = ServiceHelper.GetService<IRestService>();
    }

    #region commands

    /// <summary>
    /// Each of these expression-bodied properties builds a new Command on every read, so the
    /// binding gets a fresh instance each time it fetches the property.
    /// </summary>
    public ICommand TermsAndConditionsCommand => new Command(async () => await GetTermsAndConditions());
    public ICommand RegisterCommand => new Command(async () => await Register());
    public ICommand GotoLoginCommand => new Command(async () => await GotoLogin());
    /// <summary>
    /// Despite its name, this command opens the privacy policy; the consent flag itself is set
    /// through the OptInMarketing property.
    /// </summary>
    public ICommand OptInMarketingCommand => new Command(async () => await GetPrivacyPolicy());
    #endregion commands

    #region properties

    private string vehicleRegistration = "";
    public string VehicleRegistration
    {
        get { return vehicleRegistration; }
        set { SetProperty(ref vehicleRegistration, value); }
    }

    private string email = "";
    public string Email
    {
        get { return email; }
        set { SetProperty(ref email, value); }
    }

    private string mobile = "";
    public string Mobile
    {
        get { return mobile; }
        set { SetProperty(ref mobile, value); }
    }

    private string password = "";
    public string Password
    {
        get { return password; }
        set { SetProperty(ref password, value); }
    }

    private string confirmPassword = "";
    public string ConfirmPassword
    {
        get { return confirmPassword; }
        set { SetProperty(ref confirmPassword, value); }
    }

    private bool agreeTerms = false;
    public bool AgreeTerms
    {
        get { return agreeTerms; }
        set { SetProperty(ref agreeTerms, value); }
    }

    private bool optInMarketing = false;
    public bool OptInMarketing
    {
        get { return optInMarketing; }
        set { SetProperty(ref optInMarketing, value);
          // Runs on every set, after SetProperty, so the stored marketing preference follows the
          // checkbox at once; the request built in Register carries no marketing field.
          Settings.HasOptedInForMarketing = value;
        }
    }

    public async Task GotoLogin()
    {
        try
        {
            await Shell.Current.GoToAsync("login");
        }
        catch (Exception ex)
        {
            CrashError(ex);
        }
    }
    #endregion properties

    #region methods

    public async Task GetPrivacyPolicy()
    {
        try
        {
            ShowLoading("Loading...");
            // An empty or missing URL counts as no document and is reported as an error instead of
            // opening a page.
            if (!String.IsNullOrEmpty(Settings.PrivacyPolicyURL))
            {
                await Navigation.PushModalAsync(new NavigationPage(new TermsAndConditionsPage(Settings.PrivacyPolicyURL)));
            }
            else
            {
                ShowTimedPopupError("Sorry we could not find that file.", true);
            }
        }
        catch (Exception ex)
        {
            CrashError(ex);
        }
        finally { HideLoading(); }
    }

    public async Task<TermsAndConditionsResponse> GetTermsAndConditions()
    {
        // Starts with an empty response so the caller still gets an object when the service call
        // throws before assignment; callers must check status themselves.
        var r = new TermsAndConditionsResponse();
        try
        {
            ShowLoading("Loading...");
            r = await _api.Customer_GetRegisterTermsAndConditions();
            if (r.status.success)
            {
                await Navigation.PushModalAsync(new NavigationPage(new TermsAndConditionsPage(r.text)));
            }
            else
            {
                ShowTimedPopupError(r.status.response, true);
            }
        }
        catch (Exception ex)
        {
            CrashError(ex);
        }
        finally { HideLoading(); }
        return r;
    }

    private async Task Register()
    {
        // Validation happens before ShowLoading, so a rejected form never shows the spinner.
        if (!IsValid()) return;
        try
        {
            ShowLoading("Processing...");
            var contactDetails = new ContactDetails();
            // Email, mobile and password are trimmed before sending, while the registration is
            // only upper-cased: "ab12 cde" is sent as "AB12 CDE".
            contactDetails.email = email.Trim();
            contactDetails.mobile = mobile.Trim();
            
            // agreeToTermsAndConditions can be fixed to true because IsValid stops Register unless
            // AgreeTerms is set.
            var request = new RegisterRequest
            {
                vrn = vehicleRegistration.ToUpper(),
                agreeToTermsAndConditions = true,
                contactDetails = contactDetails,
                password = password.Trim(),
                referralCode = "",
            };
            
            var response = await _api.Customer_Register(request);
            if (response.status.success)
            {
                // A successful registration signs straight in with the same trimmed credentials.
                // The new LoginViewModel shares this page's Navigation, and its Login is awaited
                // inside this try, so the spinner stays up until it finishes.
                var loginVM = new LoginViewModel(Navigation)
                {
                    Email = email.Trim(), 
                    Password = password.Trim()
                };
                
                await loginVM.Login();
            }
            else
            {
                UserDialogs.Instance.Alert(response.status.response);
            }
            
        }
        catch (Exception ex)
        {
            CrashError(ex);
        }
        finally { HideLoading(); }
    }

    public bool IsValid()
    {
        // Checks run in a fixed order and stop at the first failure, so only one warning shows at
        // a time; with email filled and password empty, only the password warning appears.
        if (String.IsNullOrEmpty(email))
        {
            ShowTimedPopupError(AppConfig.warning_EmailAddressRequired, true);
            return false;
        }
        else
        if (String.IsNullOrEmpty(password))
        {
            ShowTimedPopupError(AppConfig.warning_PasswordRequired, true);
            return false;
        }
        else
        if (!password.ToLower().Equals(confirmPassword.ToLower()))
        {
            ShowTimedPopupError(AppConfig.warning_PasswordAndConfirmPasswordMismatch, true);
            return false;                
        }
        else
        if (String.IsNullOrEmpty(vehicleRegistration))
        {
            ShowTimedPopupError(AppConfig.warning_VRNRequired, true);
            return false;
        }
        else
        if (String.IsNullOrEmpty(mobile))
        {
            ShowTimedPopupError(AppConfig.warning_MobileNumberRequired, true);
            return false;
        }
        else
        if (!agreeTerms)
        {   
            ShowTimedPopupError(AppConfig.warning_TermsAgreementRequired, true); 
            return false;
        }
        else
        {
            return true;
        }

    }

    #endregion methods
}
