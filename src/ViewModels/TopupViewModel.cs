/*
 * Drives the wallet top-up screen: it loads the balance, the allowed amount range and the first
 * stored card, then charges the selected amount by stored card, by a new card through a payment
 * page, or through Google Pay or Apple Pay. The two card paths follow one sequence: disable the
 * command, check the amount against the loaded minimum and maximum, ask for confirmation, call the
 * REST service, then re-enable the command in a finally block. The wallet-pay path instead
 * registers messenger handlers for a success or an error message and then starts the platform
 * payment; a success token is then sent to the server. GetTopupAmounts should run before any
 * top-up, because ValidateAmount checks against the range it stores.
 */
using CommunityToolkit.Mvvm.Messaging;
using CommunityToolkit.Mvvm.Messaging.Messages;
using System.Windows.Input;
using CalraRa.Helpers;
using CalraRa.Interfaces;
using CalraRa.Models;
using CalraRa.Models.GooglePayApplePay;
using CalraRa.RequestModels;
using CalraRa.ResponseModels;
using CalraRa.Service;
using Page = Microsoft.Maui.Controls.Page;

namespace CalraRa.ViewModels
{
    public class TopupViewModel : ViewModelBase
    {
        public TopUpAmounts Amounts
        {
            get => amounts;
            set => SetProperty(ref amounts, value);
        }

        /// <summary>
        /// Deserialises the app control settings on every read and returns the top-up fee text from
        /// them; nothing in this class raises a change notification for it.
        /// </summary>
        public string PmServiceFeeText => Settings.DeserializeAndReturnAppControlSettingsResponse().appSettings.
            calraRaTopUpFee;

        public string MinText
        {
            get => minText;
            set => SetProperty(ref minText, value);
        }

        public string MaxText
        {
            get => maxText;
            set => SetProperty(ref maxText, value);
        }

        /// <summary>
        /// The chosen amount is kept as text; ValidateAmount parses it with TryParse, and each
        /// top-up path parses it again with decimal.Parse to build its request.
        /// </summary>
        public string SelectedAmount
        {
            get => selectedAmount;
            set => SetProperty(ref selectedAmount, value);
        }

        public bool HasStoredCard
        {
            get => hasStoredCard;
            set => SetProperty(ref hasStoredCard, value);
        }

        public StoredCard StoredCard
        {
            get => storedCard;
            set => SetProperty(ref storedCard, value);
        }

        public string Balance
        {
            get => balance;
            set => SetProperty(ref balance, value);
        }

        /// <summary>
        /// These are expression-bodied, so each read builds a new Command; StoredCardCommand and
        /// NewCardCommand are instead built once in the constructor so that their CanExecute state
        /// can be refreshed.
        /// </summary>
        public ICommand GetBalanceCommand => new Command(async () => await GetBalance());
        public ICommand GetTopupAmountsCommand => new Command(async () => await GetTopupAmounts());
        public ICommand GetStoredCardsCommand => new Command(async () => await GetStoredCards());
        public ICommand StoredCardCommand { get; private set; }
        public ICommand NewCardCommand { get; private set; }

        /// <summary>
        /// Backs the CanExecute predicate of both StoredCardCommand and NewCardCommand;
        /// CanTopupNewCard and CanTopupStoredCard each set it but raise the change only on their
        /// own command.
        /// </summary>
        bool canExecute = true;
        TopUpAmounts amounts = new TopUpAmounts();
        string minText = string.Empty;
        string maxText = string.Empty;
        string selectedAmount = string.Empty;
        private bool hasStoredCard = false;
        StoredCard storedCard = new StoredCard();
        private string balance = string.Empty;
        private readonly IApplePayGooglePayService _payService;
        private readonly IRestService _api;

        public TopupViewModel(INavigation navigation) : base(navigation)
        {
            _payService = DependencyService.Get<IApplePayGooglePayService>();
            _api = ServiceHelper.GetService<IRestService>();
            StoredCardCommand = new Command(async () => await ValidateTopupStoredCard(), () => canExecute);
            NewCardCommand = new Command(async () => await ValidateTopupNewCard(), () => canExecute);
        }

        public async Task GetBalance()
        {
            try
            {
                var response = await _api.Customer_GetCustomerBalance();
                // A failed status shows K.info_BalanceNA; if the call throws, Balance keeps its
                // previous value and CrashError receives the exception.
                Balance = response.status.success
                    ? CurrencyFormatter.OutputToCurrency(response.balance.balance)
                    : K.info_BalanceNA;
            }
            catch (Exception ex)
            {
                CrashError(ex);
            }
        }

        public async Task GetTopupAmounts()
        {
            try
            {
                ShowLoading("Loading...");
                var response = await _api.Topup_GetTopupAmounts();

                if (response.status.success)
                {
                    // With an empty amount list, Amounts keeps its previous value (a fresh
                    // TopUpAmounts at first), so ValidateAmount checks against that value's
                    // minimum and maximum.
                    if (response.topUpAmounts.topUpAmounts.Count > 0)
                    {
                        Amounts = response.topUpAmounts;
                        // Preselects the minimum, which ValidateAmount accepts because its range
                        // check is inclusive at both ends.
                        SelectedAmount = response.topUpAmounts.minimum.ToString();
                        MinText =
                            $"The minimum Topup amount is {CurrencyFormatter.OutputToCurrency(response.topUpAmounts.minimum)} and the maximum Topup amount is {CurrencyFormatter.OutputToCurrency(response.topUpAmounts.maximum)}";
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
                // Runs on success, failure and exception, so the loading dialog never stays open
                // after this method.
                HideLoading();
            }
        }

        private async Task GetStoredCards()
        {
            // PaymentDetailsViewModel is used here only to fetch the stored cards; its
            // storedCardsResponse is read after the await completes.
            var vm = new PaymentDetailsViewModel();
            await vm.GetStoredCards();

            // Only the first stored card is used; with none, HasStoredCard and StoredCard keep
            // their previous values, which are false and an empty StoredCard at first.
            if (vm.storedCardsResponse.storedCards.Count > 0)
            {
                HasStoredCard = true;
                StoredCard = vm.storedCardsResponse.storedCards[0];
            }
        }

        /// <summary>
        /// Sets the shared flag and raises CanExecuteChanged on NewCardCommand so the bound control
        /// enables or disables itself.
        /// </summary>
        void CanTopupNewCard(bool value)
        {
            canExecute = value;
            (NewCardCommand as Command).ChangeCanExecute();
        }

        private async Task ValidateTopupNewCard()
        {
            // Disabled first so another tap cannot start a second top-up while the confirm dialog
            // is open; each early return below re-enables it, and TopupNewCard re-enables it in
            // its finally block.
            CanTopupNewCard(false);

            if (!ValidateAmount())
            {
                CanTopupNewCard(true);
                return;
            }

            var confirm = await ConfirmPayment();

            if (!confirm)
            {
                CanTopupNewCard(true);
                return;
            }

            // No re-enable follows this await because TopupNewCard does it in its finally block.
            await TopupNewCard().ConfigureAwait(true);
        }

        private async Task TopupNewCard()
        {
            try
            {
                ShowLoading("Redirecting to secure payment...");

                // The same ReturnURI object is set on both the payment details and the outer
                // request.
                var returnURI = new ReturnURI
                {
                    successURI = "https://payment/topup_success"
                };

                // decimal.Parse succeeds here for any text that passed ValidateAmount's TryParse,
                // since both use the current culture; any exception still reaches CrashError.
                var paymentDetails = new PaymentRequestDetails
                {
                    amount = decimal.Parse(selectedAmount),
                    returnURIs = returnURI
                };

                var request = new TopupNewCardRequest
                {
                    paymentRequestDetails = paymentDetails,
                    returnURIs = returnURI
                };

                var response = await _api.Topup_TopupNewCard(request);

                if (response.status.success)
                {
                    // On success the user is sent to the payment page at the redirect URI from the
                    // response; this method ends once the page is pushed and does not wait for the
                    // payment itself.
                    await Navigation.PushAsync(new PaymentGatewayPage(response.paymentHandlingRedirectURI,
                        K.title_PaymentPage));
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
                CanTopupNewCard(true);
                HideLoading();
            }
        }

        #region Google/Apple Pay

        /// <summary>
        /// The handlers are registered under this view model with the tokens "Pay_Success" and
        /// "Pay_Error" before the payment starts. Each handler removes both registrations, so each
        /// payment gets at most one handled outcome. Do not call this method again until one of
        /// those messages has arrived, because the messenger throws when the same recipient,
        /// message type and token are registered a second time.
        /// </summary>
        public void ProcessGooglePayApplePay()
        {
            WeakReferenceMessenger.Default.Register<ValueChangedMessage<string>, string>(this, "Pay_Success", async (recipient, message) =>
            {
                PaySuccessUnsubscribe();
                PayErrorUnsubscribe();
                await PaySuccess(message.Value);
            });

            WeakReferenceMessenger.Default.Register<ValueChangedMessage<string>, string>(this, "Pay_Error", (recipient, message) =>
            {
                PaySuccessUnsubscribe();
                PayErrorUnsubscribe();

                ShowTimedPopupError(message.Value);
            });

            // The amount is passed to the payment service as the unparsed SelectedAmount text,
            // with the currency fixed to EUR.
            var setting = new ApplePayGooglePaySetting
            {
                terminalID = "YOUR_TERMINAL_ID",
                merchantIdentifier = "YOUR_MERCHANT_IDENTIFIER",
                productTitle = "Topup Wallet",
                totalPrice = selectedAmount,
                currencyCode = "EUR"
            };

            // The handlers registered above receive whichever of the two messages is sent after
            // this call.
            _payService.Payment(setting);
        }

        private async Task PaySuccess(string paymentToken)
        {
            // A null or empty token ends the process here with an error popup and no server call.
            if (string.IsNullOrEmpty(paymentToken))
            {
                ShowTimedPopupError("Payment token not provided");
            }
            else
            {
                await Task.Delay(TimeSpan.FromSeconds(1));
                await TopupGoogleApplePay(paymentToken);
            }
        }

        private void PaySuccessUnsubscribe()
        {
            // Unregistering a token that has no registration does nothing, so either handler can
            // call both unsubscribe methods.
            WeakReferenceMessenger.Default.Unregister<ValueChangedMessage<string>, string>(this, "Pay_Success");
        }

        private void PayErrorUnsubscribe()
        {
            WeakReferenceMessenger.Default.Unregister<ValueChangedMessage<string>, string>(this, "Pay_Error");
        }

        private async Task TopupGoogleApplePay(string paymentToken)
        {
            try
            {
                // Ensure loading dialog is shown on the main thread
                Device.BeginInvokeOnMainThread(() =>
                {
                    Acr.UserDialogs.UserDialogs.Instance.ShowLoading("Processing", Acr.UserDialogs.MaskType.Black);
                });
                // The request is built straight after the dialog is queued on the main thread,
                // without waiting for the dialog to appear.
                var request = new TopupAccountGoogleApplePaymentRequest
                {
                    amount = decimal.Parse(selectedAmount),
                    paymentToken = paymentToken
                };

                var response = await _api.Topup_GooglePayApplePay(request);

                if (response.success)
                {
                    // The success text is the server's message, then " - ", then a fixed receipt
                    // notice; string.Format with no arguments returns that notice unchanged, so a
                    // server message "Done" becomes "Done - Wallet topup via Google Pay was
                    // successful." followed by the receipt line.
                    var message = response.response;
                    message += $" - {string.Format("Wallet topup via Google Pay was successful.\nCheck your email for your receipt.")}";
                    await TransferToStatusPage(message);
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
        #endregion

        /// <summary>
        /// Sets the shared flag and raises CanExecuteChanged on StoredCardCommand only.
        /// </summary>
        void CanTopupStoredCard(bool value)
        {
            canExecute = value;
            (StoredCardCommand as Command).ChangeCanExecute();
        }

        private async Task ValidateTopupStoredCard()
        {
            // Same guard as the new-card path: disabled during validation and confirmation,
            // re-enabled on each early return, and otherwise re-enabled in TopupStoredCard's
            // finally block.
            CanTopupStoredCard(false);

            if (!ValidateAmount())
            {
                CanTopupStoredCard(true);
                return;
            }

            var confirm = await ConfirmPayment();

            if (!confirm)
            {
                CanTopupStoredCard(true);
                return;
            }

            await TopupStoredCard().ConfigureAwait(true);
        }

        private async Task TopupStoredCard()
        {
            try
            {
                ShowLoading("Processing...");

                // storedCardID comes from StoredCard, which GetStoredCards sets to the first
                // stored card; if that has not run, the initial empty StoredCard is used.
                var request = new TopupStoredCardRequest
                {
                    amount = decimal.Parse(selectedAmount),
                    storedCardID = storedCard.storedCardID
                };

                var response = await _api.Topup_TopupStoredCard(request);

                // On success the server's message goes to TransferToStatusPage; on failure the
                // same field is shown as a timed popup.
                if (response.success)
                    await TransferToStatusPage(response.response);
                else
                    ShowTimedPopupError(response.response);
            }
            catch (Exception ex)
            {
                CrashError(ex);
            }
            finally
            {
                CanTopupStoredCard(true);
                HideLoading();
            }
        }

        /// <summary>
        /// Returns true only when the user taps Yes; the string.Format call has no arguments, so it
        /// returns the message unchanged.
        /// </summary>
        public async Task<bool> ConfirmPayment()
        {
            var message = string.Format($"Are you sure you wish to proceed with Top Up?");

            var result = await Acr.UserDialogs.UserDialogs.Instance.ConfirmAsync(message, "Confirm Top Up", "Yes", "No");

            return result;
        }

        /// <summary>
        /// Amount must be non-empty and inside [minimum, maximum] inclusive; for example, with
        /// minimum 5 and maximum 100, "5" and "100" pass and "4.99" fails. A non-numeric string
        /// returns false.
        /// </summary>
        bool ValidateAmount()
        {
            if (string.IsNullOrEmpty(selectedAmount))
            {
                return false;
            }

            // Reads amounts, which holds whatever range GetTopupAmounts last stored.
            if (!decimal.TryParse(selectedAmount, out var amount) || amount < amounts.minimum || amount > amounts.maximum)
            {
                return false;
            }

            return true;
        }
    }
}
