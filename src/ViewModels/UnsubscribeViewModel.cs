/*
 * Collects the email, its confirmation and two consent flags for an account unsubscribe request,
 * and can show the registration terms and conditions in a modal page. UnsubscribeCommand asks for
 * confirmation first. Unsubscribe then runs isValid, which stops at the first failing check and
 * shows that check's own popup, before sending the email and the terms flag to the REST service.
 * On success the server's message is stored in Settings.StatusPageMessage and the shell navigates
 * to the "status" route.
 */
using Microsoft.Maui.Controls;
using CalraRa.ResponseModels;
using CalraRa.Service;
using CalraRa.Shared.Models.Unsubscribe;
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using Page = Microsoft.Maui.Controls.Page;

namespace CalraRa.ViewModels
{
    public class UnsubscribeViewModel : ViewModelBase
    {
        string email = string.Empty;
        string confirmEmail = string.Empty;
        bool agreeTerms;
        bool accountUnsubscribed;

        public string Email
        {
            get { return email; }
            set { SetProperty(ref email, value); }
        }

        public string ConfirmEmail
        {
            get { return confirmEmail; }
            set { SetProperty(ref confirmEmail, value); }
        }

        public bool AgreeTerms
        {
            get { return agreeTerms; }
            set { SetProperty(ref agreeTerms, value); }
        }

        /// <summary>
        /// Backed by accountUnsubscribed; it must be true for isValid to pass, but it is not
        /// included in the request.
        /// </summary>
        public bool UnsubscribeAccount
        {
            get { return accountUnsubscribed; }
            set { SetProperty(ref accountUnsubscribed, value); }
        }

        private readonly IRestService _api;

        public UnsubscribeViewModel(INavigation navigation) : base(navigation)
        {
            _api = ServiceHelper.GetService<IRestService>();
        }

        /// <summary>
        /// Both commands are expression-bodied, so each read returns a new Command.
        /// </summary>
        public ICommand TermsAndConditionsCommand => new Command(async () => await GetTermsandConditions());
        public ICommand UnsubscribeCommand => new Command(async () => await ConfirmAccountRemoval());

        /// <summary>
        /// The response is returned although the command discards it; if the call throws, the empty
        /// response created first is returned.
        /// </summary>
        private async Task<TermsAndConditionsResponse> GetTermsandConditions()
        {
            var response = new TermsAndConditionsResponse();

            try
            {
                ShowLoading("Loading...");

                response = await _api.Customer_GetRegisterTermsAndConditions();

                if (response.status.success)
                {
                    await Navigation.PushModalAsync(new NavigationPage(new TermsAndConditionsPage(response.text)));
                }
                else
                {
                    ShowTimedPopupError(response.status.response);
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
            return response;
        }

        private async Task Unsubscribe()
        {
            // Validation runs before the loading dialog opens, so a failing check shows only its
            // popup and makes no call.
            if (!isValid())
            {
                return;
            }

            try
            {
                ShowLoading("Processing...");

                var request = new UnsubscribeUserRequest
                {
                    email = email,
                    agreedTerms = agreeTerms
                };

                var response = await _api.User_Account_UnsubscribeRequest(request);

                if (response.success)
                {
                    // The message is stored before the route change; a failure keeps the user on
                    // this page with the server's message shown as a popup.
                    Settings.StatusPageMessage = response.response;
                    await Shell.Current.GoToAsync("status");
                }
                else
                {
                    ShowTimedPopupError(response.response);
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

        private async Task ConfirmAccountRemoval()
        {
            // string.Format with no arguments returns the warning text unchanged.
            string message = string.Format(K.warning_AreYouSure_UnsubscribeRequired);
            var confirm = await Acr.UserDialogs.UserDialogs.Instance.ConfirmAsync(message, "Unsubscribe?", "Yes", "No");

            if (confirm)
            {
                await Unsubscribe();
            }
        }

        /// <summary>
        /// Validation before proceding to unsubscribe
        /// </summary>
        /// <returns>boolean</returns>
        public bool isValid()
        {
            if (string.IsNullOrEmpty(email))
            {
                ShowTimedPopupError(K.warning_EmailAddressRequired);
                return false;
            }

            if (string.IsNullOrEmpty(confirmEmail))
            {
                ShowTimedPopupError(K.warning_EmailAddressConfirmationRequired);
                return false;
            }

            if (!email.ToLowerInvariant().Equals(confirmEmail.ToLowerInvariant()))
            {
                ShowTimedPopupError(K.warning_EmailAddressConfirmationFailed);
                return false;
            }

            // The checks run in a fixed order, and only the first failure is reported.
            if (agreeTerms == false)
            {
                ShowTimedPopupError(K.warning_TermsAgreementRequired);
                return false;
            }

            if (accountUnsubscribed == false)
            {
                ShowTimedPopupError(K.warning_UnsubscribeOptionSelectionedRequired);
                return false;
            }

            return true;
        }
    }
}
