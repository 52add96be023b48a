/*
 * Backs an account-details screen. GetAccountDetails loads the customer's contact details,
 * marketing opt-in, balance and payment type through IRestService, and UpdateCustomerDetails sends
 * edited contact details back. The update path validates mobile and email first and then posts the
 * details. Only when that succeeds does it post the marketing preference and move to the "status"
 * route, with the server's message stored in Settings. Each remote call shows a loading indicator,
 * reports a failed status as a timed popup and passes exceptions to CrashError. The
 * AcceptsMarketing setter writes through to Settings, so a value loaded from the server also
 * changes the stored opt-in.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows.Input;
using Acr.UserDialogs;
using CalraRa.ResponseModels;
using CalraRa.Models;
using Newtonsoft.Json;
using CalraRa.RequestModels;
using CalraRa.Service;
using Microsoft.Maui;
using Microsoft.Maui.Controls;

namespace CalraRa.ViewModels
{
    public class AccountDetailsViewModel : ViewModelBase
    {

        /// <summary>
        /// Resolved from the service container in both constructors, and every remote call in this
        /// class goes through it.
        /// </summary>
        IRestService _api;

        List<Country> countries = new List<Country>();

        public List<Country> Countries
        {
            get => countries;
            set => SetProperty(ref countries, value);
        }



        ContactDetails contactDetails = new ContactDetails();

        public ContactDetails ContactDetails
        {
            get => contactDetails;
            set => SetProperty(ref contactDetails, value);

        }


        string marketingMsg = K.info_MarketingMsg;

        public string MarketingMsg
        {
            get => marketingMsg;
            set => SetProperty(ref marketingMsg, value);

        }

        /// <summary>
        /// Besides the change notification, the setter stores the value in
        /// Settings.HasOptedInForMarketing on every assignment, including the two that
        /// GetAccountDetails makes.
        /// </summary>
        public bool AcceptsMarketing
        {
            get => acceptsMarketing;
            set
            {
                SetProperty(ref acceptsMarketing, value);
                Settings.HasOptedInForMarketing = value;
            }
        }

        bool showMarketing = true;

        public bool ShowMarketing
        {
            get => showMarketing;
            set => SetProperty(ref showMarketing, value);

        }


        decimal balance = decimal.Zero;

        public decimal Balance
        {
            get => balance;
            set => SetProperty(ref balance, value);

        }



        string paymentType = "N/A";

        bool acceptsMarketing;
        public string PaymentType
        {
            get => paymentType;
            set => SetProperty(ref paymentType, value);

        }

        public AccountDetailsViewModel(INavigation navigation) : base(navigation)
        {
            Title = K.title_AccoutnDetailsPage;
            _api = ServiceHelper.GetService<IRestService>();
        }

        public AccountDetailsViewModel() : base(null)
        {
            Title = K.title_AccoutnDetailsPage;
            _api = ServiceHelper.GetService<IRestService>();

        }


        #region Commands


        public ICommand GetAccountDetailsCommand => new Command(async () => { await GetAccountDetails(); });

        public ICommand UpdateAccountDetailsCommand => new Command(async () => { await UpdateCustomerDetails(); });



        #endregion

        /// <summary>
        /// Returns the raw LoginResponse so callers can inspect its status. If the call throws, the
        /// empty response constructed at the start is returned after CrashError has run.
        /// </summary>
        public async Task<LoginResponse> GetAccountDetails()
        {
            LoginResponse r = new LoginResponse();
            try
            {
                ShowLoading("Loading...");

                r = await _api.Customer_GetAccountDetails();

                if (r.status.success)
                {



                    // The property passes through false before it takes the server's value, and
                    // each of the two assignments is also written to Settings.
                    AcceptsMarketing = false;


                    ContactDetails = r.details.contactDetails;


                    AcceptsMarketing = r.details.acceptsMarketing;

                    Balance = (decimal)r.details.balance;

                    PaymentType = r.details.paymentInfo.paymentType;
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
            finally
            {
                HideLoading();
            }

            return r;
        }




        /// <summary>
        /// Returns before any network call when validation fails, because IsValid has already shown
        /// the relevant popup.
        /// </summary>
        async Task UpdateCustomerDetails()
        {

            bool isValid = IsValid(ContactDetails.mobile, ContactDetails.email);
            if (!isValid)
            {
                return;
            }

            try
            {
                ShowLoading("Updating Details...");

                UpdateAccountDetails r = new UpdateAccountDetails(ContactDetails);
                // The stored authentication token is sent as the user reference of the request.
                r.userReference = Settings.UserAuthenticationToken;
                var res = await _api.Customer_UpdateAccountDetails(r);

                if (res.success)
                {
                    // Update Marketing Prefs 
                    await UpdateMarketing();

                    // The message is stored in Settings before the route change, because the
                    // "status" route string itself carries no message.
                    Settings.StatusPageMessage = res.response;
                    await Shell.Current.GoToAsync("status");
                }
                else
                {
                    ShowTimedPopupError(res.response, true);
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

        /// <summary>
        /// Sends the current AcceptsMarketing value. Errors are handled here, so a failure shows a
        /// popup while UpdateCustomerDetails still goes on to the status page.
        /// </summary>
        async Task UpdateMarketing()
        {
            try
            {
                UpdateMarketingPreferencesRequest r = new UpdateMarketingPreferencesRequest()
                {
                    acceptsMarketing = AcceptsMarketing
                };

                var res = await _api.Customer_UpdateMarketingPreferences(r);

                if (!res.success)
                {
                    ShowTimedPopupError(res.response, true);
                }



            }
            catch (Exception ex)
            {
                CrashError(ex);
            }





        }

        /// <summary>
        /// Checks mobile before email, so only the first missing field is reported: with both
        /// empty, only the mobile warning appears. Whitespace-only values pass.
        /// </summary>
        public bool IsValid(string mobile, string email)
        {
            if (string.IsNullOrEmpty(mobile))
            {
                ShowTimedPopupError(K.warning_MobileNumberRequired, true);
                return false;
            }
            else if (string.IsNullOrEmpty(email))
            {
                ShowTimedPopupError(K.warning_EmailAddressRequired, true);
                return false;
            }
            else
                return true;
        }
    }
}
