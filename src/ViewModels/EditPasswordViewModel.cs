/*
 * Changes the signed-in user's password from three bound fields. UpdateCommand runs IsValid first.
 * It then sends the trimmed current and new passwords with the stored authentication token, and on
 * success moves to the status route with the service's message.
 */
using System.Threading.Tasks;
using System.Windows.Input;
using Microsoft.Maui.Controls;
using CalraRa.Service;
using MvvmHelpers;
using Acr.UserDialogs;
using CalraRa.Models;
using CalraRa.ResponseModels;
using System;
using System.Net.Http;
using Newtonsoft.Json;

namespace CalraRa.ViewModels
{
    public class EditPasswordViewModel : ViewModelBase
    {
        private string currentPassword;
        public string CurrentPassword { get => currentPassword; set => SetProperty(ref currentPassword, value); }

        private string newPassword;
        public string NewPassword { get => newPassword; set => SetProperty(ref newPassword, value); }

        private string confirmPassword;
        public string ConfirmPassword { get => confirmPassword; set => SetProperty(ref confirmPassword, value); }

        private IRestService _api;

        public EditPasswordViewModel(INavigation navigation) : base(navigation)
        {
            _api = ServiceHelper.GetService<IRestService>();
        }

        public ICommand UpdateCommand => new Command(async () => await UpdatePassword());



        private async Task UpdatePassword()
        {
            // When validation fails, nothing is sent and no loading dialog appears; IsValid has
            // already shown the reason.
            if (!IsValid())
                return;

            try
            {
                ShowLoading("Updating...");

                UpdatePasswordRequest args = new UpdatePasswordRequest()
                {
                    oldPassword = currentPassword.Trim(),
                    newPassword = newPassword.Trim(),
                    userReference = Settings.UserAuthenticationToken
                };

                RCResponse r = await _api.Customer_UpdateAccountPassword(args);
                if (r.success)
                {
                    // Stored before navigating, so the message is in place when the status route
                    // opens.
                    Settings.StatusPageMessage = r.response;
                    await Shell.Current.GoToAsync("status");
                }
                else
                {
                    ShowTimedPopupError(r.response);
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

        public bool IsValid()
        {
            // Checks run in order and stop at the first failure, so only one error shows at a
            // time.
            if (string.IsNullOrEmpty(currentPassword))
            {
                ShowTimedPopupError("Current Password is required");
                return false;
            }
            if (string.IsNullOrEmpty(newPassword))
            {
                ShowTimedPopupError("New Password is required");
                return false;
            }
            // Compared exactly as typed, before the trim used when sending: "abc " and "abc" fail
            // here even though both would be sent as "abc". The comparison is case-sensitive, and
            // a null confirmation fails.
            if (!newPassword.Equals(confirmPassword))
            {
                ShowTimedPopupError("New password and confirm password do not match");
                return false;
            }

            return true;
        }



    }
}
