/*
 * Collects payment for a toll tag order whose plan, vehicle, contact details and account payment
 * type are passed to the constructor. OnPageLoad fetches the account's first stored card, then
 * PopulatePaymentOptions builds the payment options the account allows for binding. Each pay
 * method first runs ValidAndConfirmed, which needs AgreeTerms and a confirmed dialog, and then
 * sends the order from GetOrderRequestClassHelper inside its own request type. A new-card payment
 * opens PaymentGatewayPage at the redirect address the service returns, while stored-card and
 * wallet payments open StatusPage with the server's message. An unsuccessful response shows its
 * text in a timed popup, and exceptions go to CrashError.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using CalraRa.Models;
using CalraRa.Service;
using Microsoft.Maui.Controls;
using CalraRa.ResponseModels;

namespace CalraRa.ViewModels
{
    public class OrderTollTagPageThreeViewModel : ViewModelBase
    {
        //stored values pre service change
        int planID { get; set; }
        /// <summary>
        /// Set only by the constructor and passed as the delivery contact of the order request.
        /// </summary>
        ContactDetails contactDetails { get; set; }
        int vehicleClassID { get; set; }

        public string planName { get; set; }
        public string vehicleRegistration { get; set; }
        public string vehicleClassName { get; set; }
        public bool isOffStreetParking { get; set; }
        public bool isEV { get; set; }
        /// <summary>
        /// Decides whether the wallet option is offered, through CheckIsAllowedStoredCredit.
        /// </summary>
        public int accountPaymentTypeID { get; set; }

        /// <summary>
        /// Read from Settings on each access; it has no change notification of its own.
        /// </summary>
        public bool ShowEVTollingControls => Settings.EVTollingShow;
        private string isOffStreetParkingTxt { get; set; }




        /// <summary>
        /// Starts false, so every payment path is refused until the user ticks the terms.
        /// </summary>
        bool agreeTerms = false;
        public bool AgreeTerms
        {
            get => agreeTerms;
            set
            {
                SetProperty(ref agreeTerms, value);
            }
        }

        /// <summary>
        /// PopulatePaymentOptions replaces it as a whole list. A List&lt;T&gt; raises no item
        /// notifications, so a new reference is what updates the bound view.
        /// </summary>
        List<CustomPaymentOption> customPaymentOptionsCollection;
        public List<CustomPaymentOption> CustomPaymentOptionsCollection
        {
            get => customPaymentOptionsCollection;
            set => SetProperty(ref customPaymentOptionsCollection, value);
        }

        readonly IRestService _api;
        /// <summary>
        /// Holds the account's first stored card, or null when none was returned; the stored-card
        /// option and PayStoredCard both depend on it.
        /// </summary>
        StoredCard StoredCard { get; set; }
        bool isAllowedStoredCredit { get; set; }

        /// <summary>
        /// Each command getter returns a new Command wrapping its method.
        /// </summary>
        public ICommand TermsAndConditionsCommand
        {
            get
            {
                return new Command(async () => await GetTollingTerms());
            }
        }

        public ICommand OnPageLoadCommand
        {
            get
            {
                return new Command(async () => await OnPageLoad());
            }
        }
        public ICommand PayNewCardCommand
        {
            get
            {
                return new Command(async () => await PayNewCard());
            }
        }
        public ICommand PayStoredCardCommand
        {
            get
            {
                return new Command(async () => await PayStoredCard());
            }
        }
        public ICommand PayStoredCreditCommand
        {
            get
            {
                return new Command(async () => await PayStoredCredit());
            }
        }












        public OrderTollTagPageThreeViewModel(INavigation navigation, string _planName, int _planID, ContactDetails _details, string _vehicleRegistration, int _vehicleClassID, string _vehicleClassName, bool _isOffStreetParking, bool _isEV, int _accountPaymentTypeID) : base(navigation)
        {
            _api = CalraRa.Service.ServiceHelper.GetService<IRestService>();

            planName = _planName;
            planID = _planID;
            contactDetails = _details;
            // Uppercased once here; GetOrderRequestClassHelper also trims it when building the
            // request.
            vehicleRegistration = _vehicleRegistration.ToUpper();
            vehicleClassID = _vehicleClassID;
            vehicleClassName = _vehicleClassName;
            isOffStreetParking = _isOffStreetParking;
            isEV = _isEV;
            accountPaymentTypeID = _accountPaymentTypeID;

            Title = "TollTag Order";
        }



        private async Task OnPageLoad()
        {
            try
            {
                ShowLoading("Loading...");

                // Awaited on the captured context so the code after it stays on the UI thread. That
                // includes PopulatePaymentOptions, which sets a bound property.
                await GetStoredCards();

                PopulatePaymentOptions();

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
        /// Options are listed in this order: wallet, stored card, then new card. The new card
        /// option is always added.
        /// </summary>
        public void PopulatePaymentOptions()
        {

            // For example, payment type 5 with stored card ID 12 gives three options: wallet, the
            // card showing its mask, and a new card. Type 3 with no card gives only the new-card
            // option.
            List<CustomPaymentOption> tempOptions = new List<CustomPaymentOption>();
            CustomPaymentOption tempoption = new CustomPaymentOption();

            if (CheckIsAllowedStoredCredit())
            {
                //add option
                tempoption = new CustomPaymentOption();
                tempoption.title = "Wallet";
                tempoption.subtitle = "Pay using funds from wallet";
                tempoption.type = CustomPaymentOptionType.StoredCredit;
                tempoption.image = "wallet";

                tempOptions.Add(tempoption);

            }

            // A card counts only when it is present and its ID is above zero.
            if (StoredCard != null && StoredCard.storedCardID > 0)
            {
                //add option
                tempoption = new CustomPaymentOption();
                tempoption.title = "Credit/Debit Card";
                tempoption.subtitle = StoredCard.cardMask;
                tempoption.type = CustomPaymentOptionType.StoredCard;
                tempoption.image = "credit_debit_card";

                tempOptions.Add(tempoption);

            }

            //add option
            tempoption = new CustomPaymentOption();
            tempoption.title = "Credit/Debit Card";
            tempoption.subtitle = "Pay with new Credit/Debit card";
            tempoption.type = CustomPaymentOptionType.NewCard;
            tempoption.image = "credit_debit_card";

            tempOptions.Add(tempoption);

            // Assigning the finished list, rather than adding to the bound one, raises a single
            // property change.
            CustomPaymentOptionsCollection = tempOptions;

        }

        /// <summary>
        /// Terms are checked before the dialog, so without agreement no dialog appears. Declining
        /// the dialog also returns false, and nothing is sent.
        /// </summary>
        async Task<bool> ValidAndConfirmed()
        {
            if (!IsValid())
            {
                return false;
            }

            if (!await ConfirmPayment("Confirm Order", "Are you sure your order details are correct and that you wish to proceed?"))
            {
                return false;
            }

            return true;
        }
        async Task PayNewCard()
        {
            if(!await ValidAndConfirmed())
            {
                return;
            }

            try
            {
                ShowLoading("Processing Order...");

                //create the request object
                ReturnURI returnData = new ReturnURI();
                // The success return URI comes from Settings and goes out in the request as
                // returnURIs.successURI.
                returnData.successURI = Settings.TollingNewCardReturnURI;

                OrderTollTagPayNewCardRequest request = new OrderTollTagPayNewCardRequest();
                // Sent as true because ValidAndConfirmed has already required AgreeTerms.
                request.agreeToTermsAndConditions = true;
                request.order = GetOrderRequestClassHelper();
                request.returnURIs = returnData;

                TopupNewCardResponse response = await _api.Tolling_OrderTag_PayNewCard(request);

                if (response.status.success)
                {
                    // The gateway page loads the redirect address from the response; no order
                    // result is shown here.
                    await Navigation.PushAsync(new PaymentGatewayPage(response.paymentHandlingRedirectURI, "Secure Payment"));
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

        }

        async Task PayStoredCard()
        {
            if (!await ValidAndConfirmed())
            {
                return;
            }

            try
            {
                ShowLoading("Processing Order...");

                OrderTollTagPayStoredCard request = new OrderTollTagPayStoredCard();
                request.agreeToTermsAndConditions = true;
                // Uses the card from GetStoredCards; the stored-card option is listed only when
                // that card exists with an ID above zero.
                request.storedCardID = StoredCard.storedCardID;
                request.order = GetOrderRequestClassHelper();


                RCResponse response = await _api.Tolling_OrderTag_PayStoredCard(request);

                if (response.success)
                {
                    await Navigation.PushAsync(new StatusPage(response.response));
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

        async Task PayStoredCredit()
        {
            if (!await ValidAndConfirmed())
            {
                return;
            }

            try
            {
                ShowLoading("Processing Order...");

                //create the request object
                OrderTollTagPayStoredCredit request = new OrderTollTagPayStoredCredit();
                request.agreeToTermsAndConditions = true;
                // A wallet payment sends only the order and the terms flag, with no card ID.
                request.order = GetOrderRequestClassHelper();

                RCResponse response = await _api.Tolling_OrderTag_PayStoredCredit(request);

                if (response.success)
                {
                    await Navigation.PushAsync(new StatusPage(response.response));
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


        /*
         * helpers
         */
        public TollTagOrderRequest GetOrderRequestClassHelper()
        {
            // Create vehhicle list
            TollTagVehicleInfo vehicle = new TollTagVehicleInfo();
            vehicle.vehicleClassID = vehicleClassID;
            // For example, " ab12 cd " becomes " AB12 CD " in the constructor and "AB12 CD" here.
            vehicle.vrn = vehicleRegistration.ToUpper().Trim().TrimEnd();

            // Off-street parking vehicles get the "|accesstag" marker appended to their third
            // party reference.
            if (isOffStreetParking)
            {
                // Add the third party reference
                vehicle.thirdPartyReference += "|accesstag";
            }

            // The request takes a list, which here holds just this one vehicle.
            List<TollTagVehicleInfo> vehicles = new List<TollTagVehicleInfo>(); //now its a list
            vehicles.Add(vehicle);


            // Built fresh on each call from the stored fields, so all three payment paths send the
            // same order.
            return new TollTagOrderRequest(1, planID, true, vehicles, contactDetails);
        }
        async Task GetStoredCards()
        {
            // A temporary PaymentViewModel performs the fetch, and its response is read back after
            // the await.
            PaymentViewModel vm = new PaymentViewModel();
            await vm.GetStoredCards();

            if (null != vm.storedCardsResponse)
            {
                // Only the first card is kept; a null response or an empty list leaves StoredCard
                // as it was.
                if (vm.storedCardsResponse.storedCards.Count > 0)
                {
                    StoredCard = vm.storedCardsResponse.storedCards.FirstOrDefault();
                }
            }


        }

        async Task GetTollingTerms()
        {
            try
            {
                ShowLoading("Loading...");
                TermsAndConditionsResponse response = await _api.Tolling_GetTermsAndConditions();

                if (response.status.success)
                {
                    // A successful response with empty text opens nothing, while non-empty text
                    // opens the terms page modally.
                    if (!string.IsNullOrEmpty(response.text))
                    {
                        await Navigation.PushModalAsync(new TermsAndConditionsPage(response.text));
                    }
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
        }

        public async Task<bool> ConfirmPayment(string title, string msg)
        {
            // The message has no placeholders, so formatting leaves it unchanged.
            var message = string.Format(msg);
            return await ConfirmDialog(title, message, "Yes", "No");
        }

        bool CheckIsAllowedStoredCredit()
        {
            // Only payment type IDs 5 and 7 allow the wallet option; any other value hides it.
            if (accountPaymentTypeID == 5 || accountPaymentTypeID == 7)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Only the terms agreement is checked here; contact and vehicle data are not validated
        /// again.
        /// </summary>
        public bool IsValid()
        {
            if (!AgreeTerms)
            {
                ShowTimedPopupError("You must agree to the tolling Terms and Conditions to proceed.");
                return false;
            }

            return true;
        }
    }
}
