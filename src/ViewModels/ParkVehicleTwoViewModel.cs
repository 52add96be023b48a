/*
 * Handles the payment step for parking a vehicle. The user picks one of three pay commands: new
 * card, stored card or stored credit. Each command's Validate method disables its command, asks
 * for confirmation, checks for an existing parking session, then routes by ParkInFutureSelected
 * and friendID to one of nine methods that build a request and call IRestService. New-card paths
 * open a PaymentGatewayPage at the redirect URI the server returns, while stored-card and credit
 * paths go to the status route with the server's message. Each payment method re-enables its
 * command in a finally block, so the Validate methods only re-enable it themselves on early exits.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using CalraRa.Models;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Devices;
using CalraRa.Models.Parking;
using CalraRa.RequestModels;
using CalraRa.ResponseModels;
using CommunityToolkit.Mvvm.Input;
using Acr.UserDialogs;
using CalraRa.Shared.Models.Payment;
using CalraRa.Service;
using CalraRa.Shared.Models.VehicleManagement.Request;
using CalraRa.Shared.Models.VehicleManagement.Response;
using System.Linq;
using CalraRa.Shared.Models.VehicleManagement;

namespace CalraRa.ViewModels
{
    public class ParkVehicleTwoViewModel : ViewModelBase
    {
        /// <summary>
        /// The value -1 routes payments to the customer's own parking endpoints, and any other
        /// value is sent as the additional vehicle's id. Left at its default of 0 it takes the
        /// additional-vehicle paths, not the -1 ones. The future-parking stored-card and
        /// stored-credit paths replace any value of 0 or below with an id looked up or created from
        /// VehicleRegistration.
        /// </summary>
        public int friendID { get; set; }
        bool hasDurations;
        bool hasStoredCard;
        string durationName;
        string durationValue;
        /// <summary>
        /// Read directly by ConfirmPayment, IsParked and ParkInFuture_PayNewCard. IsParked calls
        /// ToLowerInvariant on it, so it must be non-null by the time a pay command runs.
        /// </summary>
        string vehicleRegistration;
        decimal price;
        /// <summary>
        /// Sent as requestSMS in every payment request built below.
        /// </summary>
        bool smsExpiry;

        /// <summary>
        /// When true, each pay command goes to its ParkInFuture_ method, the only methods that send
        /// the start time below.
        /// </summary>
        private bool _parkInFutureSelected;
        private DateTime _parkInFutureStartDatetime;

        /// <summary>
        /// Resolved once in the constructor and used for every server call in this class.
        /// </summary>
        private IRestService _api;

        public ZoneExtendedDetails Zone
        {
            get { return zone; }
            set { SetProperty(ref zone, value); }
        }

        public StoredCard StoredCard
        {
            get { return storedCard; }
            set { SetProperty(ref storedCard, value); }
        }


        public bool HasDurations
        {
            get { return hasDurations; }
            set { SetProperty(ref hasDurations, value); }
        }
        public bool HasStoredCard
        {
            get { return hasStoredCard; }
            set { SetProperty(ref hasStoredCard, value); }
        }
        public string DurationName
        {
            get { return durationName; }
            set { SetProperty(ref durationName, value); }
        }
        public string DurationValue
        {
            get { return durationValue; }
            set { SetProperty(ref durationValue, value); }
        }

        public string VehicleRegistration {
            get { return vehicleRegistration; }
            set { SetProperty(ref vehicleRegistration, value); }
        }

        public decimal Price
        {
            get { return price; }
            set { SetProperty(ref price, value); }
        }

        public bool SmsExpiry {
            get { return smsExpiry; }
            set { SetProperty(ref smsExpiry, value);}
        }

        public bool ParkInFutureSelected
        {
            get {return _parkInFutureSelected;}
            set{SetProperty(ref _parkInFutureSelected,value); }
        }
        public DateTime ParkInFutureStartDatetime
        {
            get {return _parkInFutureStartDatetime;}
            set {SetProperty(ref _parkInFutureStartDatetime, value); }
        }


        /// <summary>
        /// Builds a new Command on each read with no can-execute check, so every binding read gets
        /// a distinct instance.
        /// </summary>
        public ICommand GetStoredCardsCommand
        {
            get
            {
                return new Command(async () =>
                {
                    await GetStoredCards();
                });
            }
        }

        /// <summary>
        /// Created in the constructor. All three share the canExecute flag below.
        /// </summary>
        public ICommand PayStoredCreditCommand { get; private set; }
        public ICommand PayStoredCardCommand { get; private set; }
        public ICommand PayNewCardCommand { get; private set; }

        /// <summary>
        /// One flag read by the can-execute delegates of all three pay commands. Each CanPay method
        /// sets it but raises ChangeCanExecute only on its own command.
        /// </summary>
        bool canExecute = true;

        /// <summary>
        /// Both start as empty instances, so Zone and StoredCard are non-null before any data
        /// arrives. The payment methods read Zone.zone.zoneID and storedCard.storedCardID from
        /// them.
        /// </summary>
        ZoneExtendedDetails zone = new ZoneExtendedDetails();
        StoredCard storedCard = new StoredCard();

        public ParkVehicleTwoViewModel(INavigation navigation) : base(navigation)
        {
            _api = ServiceHelper.GetService<IRestService>();

            // Execute runs an async lambda, so the Command does not track when the payment
            // finishes. The canExecute flag is used instead to keep the button disabled while the
            // work is in progress.
            PayNewCardCommand = new Command(
                execute: async () =>
                {
                    await PayNewCardValidate();
                },
                canExecute: () =>
                {
                    return canExecute;
                }
            );

            PayStoredCardCommand = new Command(
                execute: async () =>
                {
                    await PayStoredCardValidate();
                },
                canExecute: () =>
                {
                    return canExecute;
                }
            );

            PayStoredCreditCommand = new Command(
                execute: async () =>
                {
                    await PayStoredCreditValidate();
                },
                canExecute: () =>
                {
                    return canExecute;
                }
            );
        }


        /// <summary>
        /// Reuses PaymentDetailsViewModel, created with its parameterless constructor, to fetch the
        /// cards, and takes the first card returned as the one to pay with. With no cards
        /// HasStoredCard becomes false and StoredCard keeps its previous value.
        /// </summary>
        async Task GetStoredCards()
        {
           ShowLoading("Loading...");

            var model = new PaymentDetailsViewModel();
            await model.GetStoredCards();

            if (model.storedCardsResponse.storedCards.Count > 0)
            {
                HasStoredCard = true;
                StoredCard = model.storedCardsResponse.storedCards.First();
            }
            else
            {
                HasStoredCard = false;
            }

            HideLoading();
        }


        /// <summary>
        /// Sets the shared flag and notifies only PayNewCardCommand so its bound control re-queries
        /// can-execute.
        /// </summary>
        void CanPayNewCard(bool value)
        {
            canExecute = value;
            ((Command)PayNewCardCommand).ChangeCanExecute();
        }

        /// <summary>
        /// Unlike the stored-card and credit paths, this runs the IsParked check for every
        /// friendID, not only for -1.
        /// </summary>
        async Task PayNewCardValidate()
        {
            CanPayNewCard(false);

            if (await ConfirmPayment("Confirm Payment", "default") == false)
            {
                CanPayNewCard(true);
                return;
            }

            // IsParked returns false only when the user declines to replace the current session.
            if (await IsParked() == false)
            {
                CanPayNewCard(true); return;
            }

            // Example routing: ParkInFutureSelected false and friendID -1 goes to PayNewCard, and
            // friendID 5 goes to AdditionalVehicle_PayNewCard. ParkInFutureSelected true goes to
            // ParkInFuture_PayNewCard whatever friendID holds.
            if (ParkInFutureSelected == false)
            {
                if (friendID == -1)
                {
                    // ConfigureAwait(true) resumes on the captured context, the same as a plain
                    // await, so later UI updates stay on that context.
                    await PayNewCard().ConfigureAwait(true);
                }
                else
                {
                    await AdditionalVehicle_PayNewCard().ConfigureAwait(true);
                }
            }
            else
            {
                await ParkInFuture_PayNewCard().ConfigureAwait(true);
            }
        }

        /// <summary>
        /// Queues a future session identified by the registration instead of a friend id, so no
        /// friend lookup is done here. Email and mobile are sent empty, an email receipt is not
        /// requested, and agreedToTerms is sent as true.
        /// </summary>
        async Task ParkInFuture_PayNewCard()
        {
            try
            {
                ShowLoading(K.status_RedirectingToPayment);

                // The success URI goes to the server with the request. The gateway page is then
                // opened at the redirect URI the server sends back.
                var returnURIs = new ReturnURI { successURI = "https://payment/parking_success" };

                // int.Parse throws on a null or non-numeric DurationValue; the catch hands that to
                // CrashError and the finally re-enables the command. For example, "60" is sent as
                // duration 60.
                var details = new OnceOffParkFriendQueueRequest
                {
                    vrn = vehicleRegistration,
                    agreedToTerms = true,
                    emailAddress = "",
                    mobileNumber = "",
                    requestsEmailReceipt = false,
                    duration = int.Parse(DurationValue),
                    requestSMS = SmsExpiry,
                    zoneID = Zone.zone.zoneID,
                    startDateTime = ParkInFutureStartDatetime
                };

                var queueRequest = new OnceOffParkAccountFriendQueueWithNewCard
                {
                    details = details,
                    returnURIs = returnURIs
                };

                PaymentRequestResult result = await _api.ParkFriendOnceOffQueue_NewCard(queueRequest);

                // On success the zone id is saved to Settings before the gateway page is pushed.
                // On failure the server's message is shown and the user stays here.
                if (result.status.success)
                {
                    Settings.ZoneID = Zone.zone.zoneID;
                    await Navigation.PushAsync(new PaymentGatewayPage(result.paymentHandlingRedirectURI, K.title_PaymentPage));
                }
                else
                {
                    UserDialogs.Instance.Alert(result.status.response);
                }
            }
            catch (Exception e)
            {
                CrashError(e);
            }
            finally
            {
                // Runs after success, failure or an exception, so the command is enabled again
                // even after the gateway page has been pushed.
                CanPayNewCard(true);
                HideLoading();
            }
        }

        /// <summary>
        /// Pays now for the friendID -1 path. The request carries only duration, SMS flag and zone,
        /// with no registration.
        /// </summary>
        async Task PayNewCard()
        {
            try
            {
                ShowLoading(K.status_RedirectingToPayment);

                ReturnURI returnURIs = new ReturnURI { successURI = "https://payment/parking_success" };

                ParkingPaymentDetails parkRequest = new ParkingPaymentDetails
                {
                    duration = int.Parse(DurationValue),
                    requestSMS = SmsExpiry,
                    zoneID = Zone.zone.zoneID
                };

                ParkUserNewCardRequest newCardRequest = new ParkUserNewCardRequest
                {
                    details = parkRequest,
                    returnURIs = returnURIs
                };

                // A new-card result carries status.success plus the gateway redirect URI used
                // below.
                TopupNewCardResponse result = await _api.Parking_ParkCustomerNewCard(newCardRequest);

                if (result.status.success)
                {
                    Settings.ZoneID = Zone.zone.zoneID;
                    await Navigation.PushAsync(new PaymentGatewayPage(result.paymentHandlingRedirectURI, K.title_PaymentPage));
                }
                else
                {
                    UserDialogs.Instance.Alert(result.status.response);
                }
            }
            catch (Exception e)
            {
                CrashError(e);
            }
            finally
            {
                CanPayNewCard(true);
                HideLoading();
            }
        }


        /// <summary>
        /// Sets the shared flag and notifies only PayStoredCardCommand.
        /// </summary>
        void CanPayStoredCard(bool value)
        {
            canExecute = value;
            ((Command)PayStoredCardCommand).ChangeCanExecute();
        }

        /// <summary>
        /// Here IsParked is checked only when friendID is -1, so other vehicles skip the
        /// existing-session prompt.
        /// </summary>
        async Task PayStoredCardValidate()
        {
            CanPayStoredCard(false);

            if (await ConfirmPayment("Confirm Payment", "default") == false)
            {
                CanPayStoredCard(true);
                return;
            }

            if (friendID == -1)
            {
                if (await IsParked() == false)
                {
                    CanPayStoredCard(true);
                    return;
                }
            }

            if (ParkInFutureSelected == false)
            { 
                if (friendID == -1)
                {
                    await PayStoredCard().ConfigureAwait(true);
                }
                else
                {
                    await AdditionalVehicle_PayStoredCard().ConfigureAwait(true);
                }
            }
            else { 
                await ParkInFuture_PayStoredCard().ConfigureAwait(true);
            }
        }

        /// <summary>
        /// Charges the card picked by GetStoredCards. If that found no card, storedCard is still
        /// the initial empty instance and its id is what gets sent.
        /// </summary>
        async Task PayStoredCard()
        {
            try
            {
                ShowLoading("Processing...");

                ParkingPaymentDetails request = new ParkingPaymentDetails
                {
                    duration = int.Parse(DurationValue),
                    requestSMS = SmsExpiry,
                    zoneID = Zone.zone.zoneID
                };

                ParkUserStoredCardRequest paymentRequest = new ParkUserStoredCardRequest
                {
                    details = request,
                    storedCardID = storedCard.storedCardID
                };

                // On success the server's message is shown on the status route instead of a
                // gateway page.
                ParkingPaymentResponse result = await _api.Parking_ParkCustomerStoredCard(paymentRequest);

                if (result.status.success)
                {
                    Settings.ZoneID = Zone.zone.zoneID;
                    await TransferToStatusPage(result.status.response);
                }
                else
                {
                    UserDialogs.Instance.Alert(result.status.response);
                }
            }
            catch (Exception e)
            {
                CrashError(e);
            }
            finally
            {
                CanPayStoredCard(true);
                HideLoading();
            }
        }

        /// <summary>
        /// The message is written to Settings before navigating, since the "status" route string
        /// carries no data.
        /// </summary>
        async Task TransferToStatusPage(string msg)
        {
            Settings.StatusPageMessage = msg;

            await Shell.Current.GoToAsync("status");
        }

        /// <summary>
        /// Sets the shared flag and notifies only PayStoredCreditCommand.
        /// </summary>
        void CanPayStoredCredit(bool value)
        {
            canExecute = value;
            ((Command)PayStoredCreditCommand).ChangeCanExecute();
        }

        /// <summary>
        /// Same confirm, IsParked and routing order as PayStoredCardValidate, but the target
        /// methods send no card id.
        /// </summary>
        async Task PayStoredCreditValidate()
        {
            CanPayStoredCredit(false);

            if (await ConfirmPayment("Confirm Payment", "default") == false)
            {
                CanPayStoredCredit(true);
                return;
            }

            if (friendID == -1)
            {
                if (await IsParked() == false)
                {
                    CanPayStoredCredit(true);
                    return;
                }

            }

            if (ParkInFutureSelected == false)
            { 
                if (friendID == -1)
                {
                    await PayStoredCredit().ConfigureAwait(true);
                }
                else
                {
                    await AdditionalVehicle_PayStoredCredit().ConfigureAwait(true);
                }
            }
            else { 
                await ParkInFuture_PayStoredCredit().ConfigureAwait(true);
            }
        }

        /// <summary>
        /// Returns the id of an existing additional vehicle with this registration, or adds one
        /// when none is found. For example, "AB12CDE" missing from the list leads to
        /// AdditionalVehicle_Add with "AB12CDE" as label and vrn, and the new id is returned.
        /// Returns 0 when the lookup finds nothing and the add fails.
        /// </summary>
        internal async Task<int> GetFriendIDFromVRN(string VRN)
        {

            int _friendID = 0;

            _friendID = await CheckExistingFriendIDFromVRN(VRN);

            // The less-than-or-equal test also covers negative ids, not only the 0 returned for no
            // match.
            if(_friendID <= 0)
            {
                _friendID = await AddFriendIDFromVRN(VRN);
            }

            return _friendID;
        }

        /// <summary>
        /// Matching ignores case and surrounding spaces, so " ab12cde" matches "AB12CDE". The first
        /// match wins, and 0 is returned when nothing matches.
        /// </summary>
        async Task<int> CheckExistingFriendIDFromVRN(string VRN)
        {
            int _friendID = 0;

            var friendList = await _api.AdditionalVehicle_List();

            foreach (AdditionalVehicle addVeh in friendList.friends)
            {
                if (addVeh.vrn.ToLower().Trim() == VRN.ToLower().Trim())
                {
                    _friendID = addVeh.friendID;
                    break;
                }
            }

            return _friendID;

        }

        /// <summary>
        /// Uses the registration as both label and vrn. Returns 0 unless the server reports
        /// success.
        /// </summary>
        async Task<int> AddFriendIDFromVRN(string VRN)
        {
            int _friendID = 0;

            var request = new AddVehicleRequest
            {
                label = VRN,
                vrn = VRN
            };

            AddVehicleResponse response = await _api.AdditionalVehicle_Add(request);

            if (response.status.success)
            {
                _friendID = response.friendID;
            }

            return _friendID;
        }        

        /// <summary>
        /// Queues a future session charged to the stored card. A friendID of 0 or below, including
        /// the own-vehicle value -1, is first resolved to an additional-vehicle id for
        /// VehicleRegistration.
        /// </summary>
        async Task ParkInFuture_PayStoredCard()
        {
            try
            {
                ShowLoading("Processing...");


                ParkAdditionalVehicleRequest parkRequest = new ParkAdditionalVehicleRequest
                {
                    friendID = this.friendID,
                    duration = int.Parse(DurationValue),
                    requestSMS = SmsExpiry,
                    zoneID = Zone.zone.zoneID
                };

                // For -1 this finds or creates an additional-vehicle entry for the registration,
                // since the queue request needs a friend id.
                int _friendID = friendID;
                if (_friendID <= 0)
                {
                    _friendID = await GetFriendIDFromVRN(this.VehicleRegistration);
                }


                OnceOffParkFriendQueueStoredCardRequest paymentRequest = new OnceOffParkFriendQueueStoredCardRequest
                {
                    startDateTime = ParkInFutureStartDatetime,
                    friendID = _friendID,
                    duration = int.Parse(DurationValue),
                    requestSMS = SmsExpiry,
                    zoneID = Zone.zone.zoneID,
                    storedCardID = storedCard.storedCardID
                };

                // RCResponse carries success and response on the result itself, not under status
                // as the Parking_ results do.
                RCResponse result = await _api.ParkFriendOnceOffQueue_StoredCard(paymentRequest);

                if (result.success)
                {
                    Settings.ZoneID = Zone.zone.zoneID;
                    await TransferToStatusPage(result.response);
                }
                else
                {
                    UserDialogs.Instance.Alert(result.response);
                }
            }
            catch (Exception e)
            {
                CrashError(e);
            }
            finally
            {
                CanPayStoredCard(true);
                HideLoading();
            }
        }

        /// <summary>
        /// Works like ParkInFuture_PayStoredCard, resolving a friend id when friendID is 0 or
        /// below, but the request carries no card id.
        /// </summary>
        async Task ParkInFuture_PayStoredCredit()
        {
            try
            {
                ShowLoading("Processing...");

                int _friendID = friendID;
                if (_friendID <= 0)
                {
                    _friendID = await GetFriendIDFromVRN(this.VehicleRegistration);
                }


                OnceOffParkFriendQueueStoredCreditRequest paymentRequest = new OnceOffParkFriendQueueStoredCreditRequest
                {
                    startDateTime = ParkInFutureStartDatetime,
                    friendID = _friendID,
                    duration = int.Parse(DurationValue),
                    requestSMS = SmsExpiry,
                    zoneID = Zone.zone.zoneID
                };

                RCResponse result = await _api.ParkFriendOnceOffQueue_StoredCredit(paymentRequest);

                if (result.success)
                {
                    Settings.ZoneID = Zone.zone.zoneID;

                    await TransferToStatusPage(result.response);
                }
                else
                {
                    UserDialogs.Instance.Alert(result.response);
                }
            }
            catch (Exception e)
            {
                CrashError(e);
            }
            finally
            {
                CanPayStoredCredit(true);
                HideLoading();
            }
        }

        /// <summary>
        /// Pays now on the friendID -1 path. It sends one flat request with duration, SMS flag and
        /// zone.
        /// </summary>
        async Task PayStoredCredit()
        {
            try
            {
                ShowLoading("Processing...");

                ParkUserStoredCreditRequest request = new ParkUserStoredCreditRequest
                {
                    duration = int.Parse(DurationValue),
                    requestSMS = SmsExpiry,
                    zoneID = Zone.zone.zoneID
                };

                ParkingPaymentResponse result = await _api.Parking_ParkCustomerStoredCredit(request);

                if (result.status.success)
                {
                    Settings.ZoneID = Zone.zone.zoneID;
                    await TransferToStatusPage(result.status.response);
                }
                else
                {
                    UserDialogs.Instance.Alert(result.status.response);
                }
            }
            catch (Exception e)
            {
                CrashError(e);
            }
            finally
            {
                CanPayStoredCredit(true);
                HideLoading();
            }
        }
        /// <summary>
        /// Sends friendID unchanged with no lookup, so it must already be a valid
        /// additional-vehicle id when this runs.
        /// </summary>
        async Task AdditionalVehicle_PayStoredCredit()
        {
            try
            {
                ShowLoading("Processing...");

                ParkAdditionalVehicleRequest request = new ParkAdditionalVehicleRequest
                {
                    friendID = this.friendID,
                    duration = int.Parse(DurationValue),
                    requestSMS = SmsExpiry,
                    zoneID = Zone.zone.zoneID
                };

                RCResponse result = await _api.AdditionalVehicle_Park_StoredCredit(request);

                if (result.success)
                {
                    Settings.ZoneID = Zone.zone.zoneID;
                    await TransferToStatusPage(result.response);
                }
                else
                {
                    UserDialogs.Instance.Alert(result.response);
                }
            }
            catch (Exception e)
            {
                CrashError(e);
            }
            finally
            {
                CanPayStoredCredit(true);
                HideLoading();
            }
        }

        /// <summary>
        /// Wraps the additional-vehicle details together with the id of the card chosen in
        /// GetStoredCards.
        /// </summary>
        async Task AdditionalVehicle_PayStoredCard()
        {
            try
            {
                ShowLoading("Processing...");

                ParkAdditionalVehicleRequest request = new ParkAdditionalVehicleRequest
                {
                    friendID = this.friendID,
                    duration = int.Parse(DurationValue),
                    requestSMS = SmsExpiry,
                    zoneID = Zone.zone.zoneID
                };

                ParkAdditionalVehicleStoredCardRequest paymentRequest = new ParkAdditionalVehicleStoredCardRequest
                {
                    storedCardID = storedCard.storedCardID,
                    details = request
                };

                RCResponse result = await _api.AdditionalVehicle_Park_StoredCard(paymentRequest);

                if (result.success)
                {
                    Settings.ZoneID = Zone.zone.zoneID;
                    await TransferToStatusPage(result.response);
                }
                else
                {
                    UserDialogs.Instance.Alert(result.response);
                }

            }
            catch (Exception e)
            {
                CrashError(e);
            }
            finally
            {
                CanPayStoredCard(true);
                HideLoading();
            }
        }

        /// <summary>
        /// Opens the gateway page like PayNewCard, but for the additional vehicle in friendID. The
        /// finally re-enables PayNewCardCommand.
        /// </summary>
        async Task AdditionalVehicle_PayNewCard()
        {
            try
            {
                ShowLoading("Processing...");


                ParkAdditionalVehicleRequest request = new ParkAdditionalVehicleRequest
                {
                    friendID = this.friendID,
                    duration = int.Parse(DurationValue),
                    requestSMS = SmsExpiry,
                    zoneID = Zone.zone.zoneID
                };

                ReturnURI returnURIs = new ReturnURI { successURI = "https://payment/parking_success" };

                ParkAdditionalVehicleNewCardRequest paymentRequest = new ParkAdditionalVehicleNewCardRequest
                {
                    returnURIs = returnURIs,
                    details = request
                };

                TopupNewCardResponse result = await _api.AdditionalVehicle_Park_NewCard(paymentRequest);

                if (result.status.success)
                {
                    Settings.ZoneID = Zone.zone.zoneID;
                    await Navigation.PushAsync(new PaymentGatewayPage(result.paymentHandlingRedirectURI, K.title_PaymentPage));
                }
                else
                {
                    UserDialogs.Instance.Alert(result.status.response);
                }
            }
            catch (Exception e)
            {
                CrashError(e);
            }
            finally
            {
                CanPayNewCard(true);
                HideLoading();
            }
        }


        /// <summary>
        /// A msg of "default", in any case, builds the registration confirmation text; any other
        /// msg is shown as given. Returns true only when the user taps Confirm.
        /// </summary>
        public async Task<bool> ConfirmPayment(string title, string msg)
        {
            string buildMsg;

            if (msg.ToLowerInvariant().Equals("default"))
            {
                buildMsg = string.Format("I confirm the vehicle registration ({0}) is correct and I wish to pay for this vehicle.", vehicleRegistration);
            }
            else
            {
                buildMsg = msg;
            }

           
            return await UserDialogs.Instance.ConfirmAsync(buildMsg, title, "Confirm", "Cancel");
        }

        /// <summary>
        /// Returns true when the payment may go ahead: when there are no sessions, when none
        /// matches, or when the user confirms replacing the match. The registration is matched as a
        /// case-insensitive substring of userReference, so "AB1" also matches "XAB123"; only the
        /// first match is offered.
        /// </summary>
        async Task<bool> IsParked()
        {
            bool result = true;

            var vm = new ParkingStatusViewModel();
            await vm.GetParkingStatusList();

            if (vm.ParkingStatusCollection.Count > 0)
            {
                var parkedVehicle = vm.ParkingStatusCollection.Where(
                    item => item.userReference.ToLowerInvariant().Contains(vehicleRegistration.ToLowerInvariant())).FirstOrDefault();

                if (parkedVehicle != null)
                {
                    // The user's answer becomes the result, and the Validate methods stop the
                    // payment when it is false.
                    result = await ConfirmPayment(title: "Currently Parked", msg: string.Format("This vehicle is currently parked in zone ({0}) expires on ({1}).\n\nDo you wish to proceed and cancel the above parking event?", parkedVehicle.zoneName, parkedVehicle.expiryTime));
                }
            }
            return result;
        }
    }
}
