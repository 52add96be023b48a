using System.Threading.Tasks;
using System.Windows.Input;
using Acr.UserDialogs;
using Newtonsoft.Json;
using CalraRa.Models;

namespace CalraRa.ViewModels
{
    public class LoginViewModel : ViewModelBase
    {
        string email = "";
        string password = "";
        IRestService _api;

        public LoginViewModel(INavigation navigation) : base(navigation) //Navigation param is needed to instantiate a new Maui page for the main app
        {
            _api = Service.ServiceHelper.GetService<IRestService>();
        }


        public string Email
        {
            get => email;
            set => SetProperty(ref email, value);
        }

        public string Password
        {
            get => password;
            set => SetProperty(ref password, value);
        }

        /// <summary>
        /// Each read of these properties creates a new Command instance.
        /// </summary>
        public ICommand LoginCommand => new Command(async () => await Login());
        public ICommand RegisterCommand => new Command(async () => await Register());
        public ICommand ParkNowCommand => new Command(() => ParkNow());
        public ICommand ForgotPasswordCommand => new Command(async () => await ForgotPassword());

        public bool IsValid()
        {
            if (string.IsNullOrEmpty(email))
            {
                ShowTimedPopupError(K.warning_EmailAddressRequired);
                return false;
            }

            // Email is checked first, so with both fields empty only the email warning is shown.
            if (string.IsNullOrEmpty(password))
            {
                ShowTimedPopupError(K.warning_PasswordRequired);
                return false;
            }


            return true;
        }

        public async Task Login()
        {
            // Stops before the loading overlay is shown, so a validation failure shows only the
            // error toast.
            if (!IsValid()) { return; }

            try
            {
                // HideLoading in the finally block clears this on every path, including
                // exceptions.
                ShowLoading("Working...");

                //request model built here if validations go through
                var loginRequest = new LoginRequest
                {
                    // format each field, should not contain trailing and following spaces
                    loginName = email.Trim(),
                    loginPass = password.Trim()
                };

                //perform the login and return the response model
                var response = await _api.Customer_Token_Login(loginRequest);

                // On failure the server's response text is shown as an alert, and no settings are
                // written.
                if (response.status.success)
                {
                    // Set the user auth token as a local setting
                    Settings.UserAuthenticationToken = response.tokenResponse.token;

                    //Save this for updating Customer Details e.g. MultiCity List
                    Settings.ManagementUserTokenClass = JsonConvert.SerializeObject(response.tokenResponse);

                    //Set the current email address in the phones local settings - to use when carrying out other password functions e.g. change password
                    Settings.EncryptedEmailAddress = email;

                    //Determine if the NotificationsToken needs updating after login/register
                    if (Settings.PushTokenNeedsUpdating == true)
                    {
                        // Runs after the auth token is stored, since sending the push token
                        // follows login.
                        var pushNotificationViewModel = new PushNotificationViewModel();
                        await pushNotificationViewModel.SendToken();
                    }

                    //Determine if they have just registered and have opted in for marketing
                    if (Settings.HasJustRegistered == true && Settings.HasOptedInForMarketing == true)
                    {
                        // Only sent for a fresh registration with opt-in; the reply is not
                        // checked, so a failure here does not block login.
                        var marketingPrefsModel = new RequestModels.UpdateMarketingPreferencesRequest
                        {
                            acceptsMarketing = Settings.HasOptedInForMarketing // should be true as tested above
                        };

                        await _api.Customer_UpdateMarketingPreferences(marketingPrefsModel);
                    }

                    // The bay view permissions need the user token, so the start-up checks (made
                    // before anyone was logged in) are made again before the shell reads them.
                    await _api.CheckSensorLoadingBayPermission();
                    await _api.CheckSensorBusBayPermission();

                    // Replacing MainPage drops the login page and its navigation stack, so this
                    // must stay the last step after settings are saved.
                    Application.Current.MainPage = new AppShell();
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
            finally
            {
                HideLoading();
            }
        }

        async Task Register()
        {
            try
            {
                await Navigation.PushAsync(new RegisterPage());
            }
            catch (Exception exc)
            {
            }
        }

        async Task ForgotPassword()
        {
            try
            {
                await Navigation.PushAsync(new ForgotPasswordPage());
            }
            catch (Exception exc)
            {
            }
        }

        /// <summary>
        /// async void lets it run from a synchronous Command; exceptions are caught inside, since
        /// none can reach a caller.
        /// </summary>
        public async void ParkNow()
        {
            try
            {
                await Browser.OpenAsync(Settings.ParkOnceOffURI, BrowserLaunchMode.SystemPreferred);
            }
            catch (Exception exc)
            {
            }
        }

    }
}
