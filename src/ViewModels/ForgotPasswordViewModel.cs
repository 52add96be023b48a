/*
 * Sends a password reset email and supplies screen text either in English only or in both English
 * and Irish. The placeholder properties read Settings each time they are fetched and raise no
 * change notification. SendResetEmail validates the address and calls the service with the reset
 * return address. On success it waits for the user to dismiss the alert before going to the login
 * route.
 */
using System;
using System.Threading.Tasks;
using Microsoft.Maui.Controls;
using CalraRa.Service;
using MvvmHelpers;
using Acr.UserDialogs;
using CalraRa.Models.SpacefinderModels;
using CalraRa.ResponseModels;
using CalraRa.Models;
using Newtonsoft.Json;


namespace CalraRa.ViewModels
{
    public class ForgotPasswordViewModel : ViewModelBase
    {
        private IRestService _api;

        public ForgotPasswordViewModel(INavigation navigation) : base(navigation)
        {
            _api = ServiceHelper.GetService<IRestService>();
        }

        /// <summary>
        /// public flags and props to help with placeholders
      /// </summary>
        public bool ShowIrishEnglish
        {
            get
            {
                return Settings.GetShowIrishBool();
            }
        }
        public bool ShowEnglishOnly
        {
            get
            {
                return !Settings.GetShowIrishBool();
            }
        }
        public string SendPlaceholder
        {
            get
            {
                // Each placeholder is chosen from ShowIrishEnglish: either English only, or both
                // texts joined by " | ".
                if (ShowIrishEnglish)
                {
                    return "Seol ríomhphost | Send email";
                }
                else
                {
                    return "Send email";
                }

            }

        }
        public string ForgotPasswordPlaceholder
        {
            get
            {
                if (ShowIrishEnglish)
                {
                    return "Pasfhocal Dearmadta agat? | Forgot your Password?";
                }
                else
                {
                    return "Forgot your Password?";
                }

            }

        }
        public string EmailAddressPlaceholder
        {
            get
            {
                if (ShowIrishEnglish)
                {
                    return "Seoladh ríomhphoist | Email Address";
                }
                else
                {
                    return "Email Address";
                }

            }
        }



        public bool isValid(string email)
        {
            // Only null or empty fails; a string of spaces passes here and is then trimmed to
            // empty before sending.
            if (String.IsNullOrEmpty(email))
            {
                ShowTimedPopupError(K.warning_EmailAddressRequired);
                return false;
            }

            return true;
        }

 
        public async Task<bool> SendResetEmail(string email)
        {
            if (!isValid(email)) return false;

            try
            {
                ResetPasswordRequest args = new ResetPasswordRequest()
                {
                    email = email.Trim(),
                    returnURI = Settings.ResetPasswordReturnURI
                };

                RCResponse r = await _api.Customer_ResetAccountPassword(args);
                // Returns true only on success; a failed response or an exception returns false
                // after its popup or crash report.
                if (r.success)
                {
                    // Awaited, so navigation waits until the alert is dismissed.
                    await UserDialogs.Instance.AlertAsync(r.response);
                    await Shell.Current.GoToAsync("login");
                    return true;
                }
                else
                {
                    ShowTimedPopupError(r.response);
                    return false;
                }
            }
            catch (Exception ex)
            {
                CrashError(ex);
                return false;
            }
        }


    }
}
