/*
 * Runs a three-step reservation flow for one area, choosing the visible pane through five flags
 * that HideAllDisplayPanes clears before one is set. Step one loads area details, currency and
 * products, then checks the chosen product, start date and promo code with the REST service.
 * NextPage checks again and saves the result as a snapshot in SelectedReservation and Settings.
 * Step two confirms that snapshot with any ticked ancillary services and receives a confirmed
 * reservation ID. Step three loads contact details, a stored card and stored-credit eligibility,
 * then pays by new card, stored card or stored credit once IsValid passes; the back button walks
 * the panes in reverse.
 */
using Acr.UserDialogs;
using MvvmHelpers;
using Newtonsoft.Json;
using CalraRa.Helpers;
using CalraRa.Models;
using CalraRa.Models.Reservation;
using CalraRa.Service;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;

namespace CalraRa.ViewModels
{
    public class MasterReservationsSteps : ViewModelBase
    {
        /// <summary>
        /// Set from the selected product in SelectedIndex and copied into the snapshot by NextPage.
        /// It is separate from the bound ProductName, which step two fills from that snapshot.
        /// </summary>
        string productName = "";
        /// <summary>
        /// Backing field shared with CurrencyIdentifier, so writing either one changes both.
        /// </summary>
        string currencySymbol = "";
        /// <summary>
        /// Backing field of AreaDetailsContent; also read for the currency ID, the terms text and
        /// the stored-credit area check.
        /// </summary>
        private AreaDetails details = new AreaDetails();
        /// <summary>
        /// Last successful validation response, kept so NextPage can put it in the reservation
        /// snapshot.
        /// </summary>
        private ProductSelectionResponse productSelectionResponse = new ProductSelectionResponse();
        private bool showParkStepOne;

        public bool ShowParkStepOne
        {
            get => showParkStepOne;
            set { SetProperty(ref showParkStepOne, value); }
        }

        private bool showParkStepTwo;

        public bool ShowParkStepTwo
        {
            get => showParkStepTwo;
            set { SetProperty(ref showParkStepTwo, value); }
        }

        private bool showParkStepThree;

        public bool ShowParkStepThree
        {
            get => showParkStepThree;
            set { SetProperty(ref showParkStepThree, value); }
        }

        private bool showTerms;

        public bool ShowTerms
        {
            get => showTerms;
            set { SetProperty(ref showTerms, value); }
        }

        private bool showCompleted;

        public bool ShowCompleted
        {
            get => showCompleted;
            set { SetProperty(ref showCompleted, value); }
        }

        /// <summary>
        /// Clears every pane flag; callers then set one flag so only one pane shows.
        /// </summary>
        public void HideAllDisplayPanes()
        {
            ShowParkStepOne = false;
            ShowParkStepTwo = false;
            ShowParkStepThree = false;
            ShowTerms = false;
            ShowCompleted = false;
        }

        /// <summary>
        /// Steps back one pane per press. The checks run in this order so a branch that turns on an
        /// earlier pane is not caught by a later check: from step three, step two is shown, and the
        /// step-two check has already run. From step one the pop to root starts without being
        /// awaited. The completed pane has no branch, so the press does nothing there.
        /// </summary>
        internal void HandleBackButtonClick()
        {
            if (ShowParkStepOne)
            {
                _ = BackToMainPage();
            }
            if (ShowParkStepTwo)
            {
                HideAllDisplayPanes();
                ShowParkStepOne = true;
            }
            if (ShowParkStepThree)
            {
                HideAllDisplayPanes();
                ShowParkStepTwo = true;
            }
            if (ShowTerms)
            {
                GoBackToStepThree();
            }
        }

        /// <summary>
        /// Start date of the reservation, set to now at creation; ValidateProductSelection derives
        /// the end date from it.
        /// </summary>
        private DateTime dateFrom = DateTime.Now;

        public DateTime DateFrom
        {
            get => dateFrom;
            set { SetProperty(ref dateFrom, value); }
        }

        private string price = "";

        public string Price
        {
            get => price;
            set { SetProperty(ref price, value); }
        }

        private string promocode = "";

        public string Promocode
        {
            get => promocode;
            set { SetProperty(ref promocode, value); }
        }

        public string CurrencyIdentifier
        {
            get { return currencySymbol; }
            set { SetProperty(ref currencySymbol, value); }
        }

        private Area area = new Area();

        public Area Area
        {
            get => area;
            set { SetProperty(ref area, value); }
        }

        private List<ProductDetails> products = new List<ProductDetails>();

        public List<ProductDetails> Products
        {
            get => products;
            set { SetProperty(ref products, value); }
        }

        /// <summary>
        /// -1 means no product is selected yet. The first product load moves it to 0, which runs
        /// the setter's side effects.
        /// </summary>
        private int selectedIndex = -1;

        public int SelectedIndex
        {
            get => selectedIndex;
            set
            {
                // Side effects run only on a real change. Products[selectedIndex] is read
                // directly, so Products must already hold that index. The price uses the custom
                // format "##.00": 5 gives "5.00", 12.5 gives "12.50" and 0.5 gives ".50".
                if (selectedIndex != value)
                {
                    selectedIndex = value;
                    OnPropertyChanged();
                    CurrencyIdentifier = currencySymbol;
                    Price = Products[selectedIndex].price.ToString("##.00");
                    productName = Products[selectedIndex].productName;
                }
            }
        }

        /// <summary>
        /// Each wrapper pairs a service with an IsSelected flag; GetSelectedServices reads the
        /// ticked ones when the selection is confirmed.
        /// </summary>
        private ObservableCollection<SelectableItemWrapper<AncillaryService>> ancillaryServices = new ObservableCollection<SelectableItemWrapper<AncillaryService>>();

        public ObservableCollection<SelectableItemWrapper<AncillaryService>> AncillaryServices
        {
            get => ancillaryServices;
            set { SetProperty(ref ancillaryServices, value); }
        }


        /// <summary>
        /// Snapshot built by NextPage. Step two's summary and ConfirmProductSelection read from it
        /// rather than from the step-one fields.
        /// </summary>
        private SelectedReservationSettings _selectedReservation = new SelectedReservationSettings();
        public SelectedReservationSettings SelectedReservation
        {
            get => _selectedReservation;
            set { SetProperty(ref _selectedReservation, value); }
        }

        public AreaDetails AreaDetailsContent
        {
            get => details;
            set { SetProperty(ref details, value); }
        }

        private string _productName = "";

        public string ProductName
        {
            get => _productName;
            set { SetProperty(ref _productName, value); }
        }

        private bool _isValid;

        public bool ProductIsValid
        {
            get { return _isValid; }
            set { SetProperty(ref _isValid, value); }
        }

        /// <summary>
        /// Read by the CanExecute predicates of all three payment commands; set false while a
        /// payment request runs.
        /// </summary>
        private bool canExecute = true;

        private long confirmedReservationID;

        public long ConfirmedReservationID
        {
            get { return confirmedReservationID; }
            set { SetProperty(ref confirmedReservationID, value); }
        }


        private string totalPrice = "";

        public string TotalPrice
        {
            get => totalPrice;
            set { SetProperty(ref totalPrice, value); }
        }

        private ContactDetails contactDetails = new ContactDetails();

        public ContactDetails ContactDetails
        {
            get => contactDetails;
            set { SetProperty(ref contactDetails, value); }
        }

        private bool acceptsMarketing = false;

        public bool AcceptsMarketing
        {
            get => acceptsMarketing;
            set { SetProperty(ref acceptsMarketing, value); }
        }

        private StoredCard storedCard = new StoredCard();

        public StoredCard StoredCard
        {
            get => storedCard;
            set { SetProperty(ref storedCard, value); }
        }

        private bool hasStoredCard;

        public bool HasStoredCard
        {
            get => hasStoredCard;
            set { SetProperty(ref hasStoredCard, value); }
        }

        private bool showStoredCredit;

        public bool ShowStoredCredit
        {
            get => showStoredCredit;
            set { SetProperty(ref showStoredCredit, value); }
        }

        private bool agreeTerms = false;

        public bool AgreeTerms
        {
            get => agreeTerms;
            set { SetProperty(ref agreeTerms, value); }
        }

        string vehicleRegistration = string.Empty;

        public string VehicleRegistration
        {
            get => vehicleRegistration;
            set { SetProperty(ref vehicleRegistration, value); }
        }

        IRestService _api;

        /// <summary>
        /// Each of these getters builds a new Command on every read.
        /// </summary>
        public ICommand ShowDatePickerCommand { get { return new Command(() => ShowDatePicker()); } }
        public ICommand OnPageLoadCommand { get { return new Command(async () => await OnPageLoad()); } }
        public ICommand ApplyPromocodeCommand { get { return new Command(async () => await ValidateProductSelection()); } }
        public ICommand NextPageCommand { get { return new Command(async () => await this.NextPage()); } }
        public ICommand BackToMain { get { return new Command(async () => await this.BackToMainPage()); } }
        public ICommand BackToStepOne { get { return new Command(() => GoBackToStepOne()); } }
        public ICommand BackToStepThree { get { return new Command(() => GoBackToStepThree()); } }
        public ICommand ConfirmSelectionCommand { get { return new Command(async () => await ConfirmProductSelection()); } }
        public ICommand TermsAndConditionsCommand { get { return new Command(async () => await ShowTermsAndConditions()); } }
        /// <summary>
        /// Null until StepThreeOnPageLoad creates them.
        /// </summary>
        public ICommand NewCardCommand { get; private set; }
        public ICommand StoredCardCommand { get; private set; }
        public ICommand StoredCreditCommand { get; private set; }

        /// <summary>
        /// Starts on step one. Data is loaded by OnPageLoadCommand, not here.
        /// </summary>
        public MasterReservationsSteps(INavigation navigation, Area _area) : base(navigation)
        {
            Navigation = navigation;
            Area = _area;
            ShowParkStepOne = true;

            _api = ServiceHelper.GetService<IRestService>();
        }

        /// <summary>
        /// The order matters. GetCurrency looks up details.currencyID, which GetAreaDetailsForArea
        /// fills, and GetProductsForArea selects the first product, which copies the currency
        /// symbol into the display.
        /// </summary>
        private async Task OnPageLoad()
        {
            // get area details
            await GetAreaDetailsForArea();

            await GetCurrency();

            await GetProductsForArea();
        }

        private async Task GetCurrency()
        {
            try
            {
                ShowLoading("Loading...");

                var resp = await _api.Reservations_GetReservationCurrencyTypes();

                if (resp.status.success)
                {
                    if (resp.currencies.Count > 0)
                    {
                        // Takes the first currency whose typeID equals the area's currencyID and
                        // converts its text to a symbol. An empty list leaves the previous value.
                        CurrencyIdentifier = resp.currencies.Where(x => x.typeID.Equals(details.currencyID)).Select(y => y.type).FirstOrDefault();
                        CurrencyIdentifier = CurrencyFormatter.ConvertCurrencyTextToCurrencySymbol(CurrencyIdentifier);
                    }
                }
                else ShowTimedPopupError(resp.status.response);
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
        /// Shows no loading indicator. On failure it shows the server message and leaves
        /// AreaDetailsContent unchanged.
        /// </summary>
        private async Task GetAreaDetailsForArea()
        {

            try
            {
                var resp = await _api.Reservation_GetAreaDetailsForArea(Area.areaID);

                if (resp.status.success)
                {
                    AreaDetailsContent = resp.details;
                }
                else ShowTimedPopupError(resp.status.response);

            }
            catch (Exception ex)
            {
                CrashError(ex);
            }

        }

        private async Task GetProductsForArea()
        {

            try
            {
                ShowLoading("Loading...");

                var resp = await _api.Reservation_GetProductsForArea(Area.areaID);

                if (resp.status.success)
                {
                    // Products is set before SelectedIndex because the index setter reads
                    // Products[0]. An empty list leaves both unchanged.
                    if (resp.products.Count > 0)
                    {
                        Products = resp.products;
                        SelectedIndex = 0;
                    }
                }
                else ShowTimedPopupError(resp.status.response);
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
        /// Used by both ApplyPromocodeCommand and NextPage. It sends the current product, start
        /// date and promo code, and ProductIsValid passes the result back to callers.
        /// </summary>
        public async Task ValidateProductSelection()
        {
            try
            {
                ShowLoading("Loading...");

                List<ProductSelection> _products = new List<ProductSelection>();

                // One product with quantity 1. The end date is one month after dateFrom. A null or
                // empty promo code is sent as an empty string.
                var _prod = new ProductSelection(area.areaID, products[SelectedIndex].productID, 1, dateFrom, dateFrom.AddMonths(1), (string.IsNullOrEmpty(promocode)) ? "" : promocode, new List<string>());

                _products.Add(_prod);

                var resp = await _api.Reservation_ValidateProductSelection(_products);

                // Set only when a response arrives. An exception skips it and keeps the previous
                // value, which is why NextPage clears it first.
                ProductIsValid = resp.status.success;

                if (ProductIsValid)
                {
                    // On success the server's total replaces the single product price on screen,
                    // so a promo discount shows in Price.
                    productSelectionResponse = resp;
                    CurrencyIdentifier = currencySymbol;
                    Price = resp.totalPrice.ToString("##.00");
                }
                else ShowTimedPopupError(resp.status.response);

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
        /// Limits the start date to between today and one year ahead. Picking a date only updates
        /// DateFrom; the price is checked again only through ApplyPromocodeCommand or NextPage.
        /// </summary>
        private void ShowDatePicker()
        {
            var config = new DatePromptConfig
            {
                OkText = "Ok",
                CancelText = "Cancel",
                IsCancellable = true,
                MinimumDate = DateTime.Today,
                MaximumDate = DateTime.Today.AddYears(1),
                Title = "Reservation Start Date",
                OnAction = (result) =>
                {
                    DateFrom = result.SelectedDate;
                }
            };
            UserDialogs.Instance.DatePrompt(config);
        }

        /// <summary>
        /// Clearing ProductIsValid first means an exception thrown during validation also keeps the
        /// user on step one.
        /// </summary>
        private async Task NextPage()
        {

            // check selection once more before moving to the next page
            ProductIsValid = false;
            await ValidateProductSelection();

            // This checks the result of the call just made, so a failed revalidation stays on
            // this step.
            if (ProductIsValid)
            {

                // The snapshot holds the currency symbol, area details, validation response and
                // product name, which step two and the confirmation use.
                SelectedReservationSettings _reservation = new SelectedReservationSettings() { currencySymbol = CurrencyIdentifier, details = details, prod = productSelectionResponse, productName = productName };

                SelectedReservation = _reservation;

                // Also saves the snapshot as JSON in Settings.
                Settings.SelectedReservation = JsonConvert.SerializeObject(_reservation);

                HideAllDisplayPanes();
                ShowParkStepTwo = true;

                ShowStepTwoSummary();
            }
        }

        private async Task BackToMainPage()
        {
            await Navigation.PopToRootAsync();
        }

        /// <summary>
        /// Copies the snapshot back into the bound fields. The price shown is the first product's
        /// price from the validation response, not the total. details is written as a field, so no
        /// change notification is raised for AreaDetailsContent; a null snapshot value becomes an
        /// empty AreaDetails.
        /// </summary>
        private void ShowStepTwoSummary()
        {
            ProductName = SelectedReservation.productName;
            details = SelectedReservation.details ?? new AreaDetails();
            currencySymbol = SelectedReservation.currencySymbol;
            Price = SelectedReservation.prod.products[0].price.ToString("##.00");
            CurrencyIdentifier = currencySymbol;
            Title = "Step 2/3";
        }

        private void GoBackToStepOne()
        {
            HideAllDisplayPanes();

            ShowParkStepOne = true;
        }


        /// <summary>
        /// ShowLoading is called before the try, and the finally hides it on every path through the
        /// try.
        /// </summary>
        private async Task ConfirmProductSelection()
        {
            ShowLoading("Confirming Selection...");

            try
            {
                List<ProductSelection> _products = new List<ProductSelection>();

                var prod = SelectedReservation.prod;

                // Rebuilds the selection from the product details the server validated, so the
                // area, dates and promo code are the server's, not the current page fields. The
                // promo code is lower-cased and trimmed: " Save10 " becomes "save10".
                var _prod = new ProductSelection(prod.products[0].productDetails.areaID, prod.products[0].productDetails.productID, 1, prod.products[0].productDetails.from, prod.products[0].productDetails.to, prod.products[0].productDetails.promoCode.ToLower().Trim(), new List<string>());

                _products.Add(_prod);

                var resp = await _api.Reservation_ConfirmProductSelection(new ReservationConfirm(_products, AddAncillaryServices()));

                if (resp.status.success)
                {
                    ConfirmedReservationID = resp.confirmedReservationID;
                    Price = resp.totalPrice.ToString("##.00");
                    HideAllDisplayPanes();
                    // Step-three data and the payment commands are loaded before the pane appears.
                    // An exception from that loading reaches the catch below, and the pane stays
                    // hidden.
                    await StepThreeOnPageLoad();
                    ShowParkStepThree = true;
                }
                else ShowTimedPopupError(resp.status.response);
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
        /// Turns each ticked service into a selection flagged true with the text "N/A". With none
        /// ticked, an empty list is sent.
        /// </summary>
        private List<AncillaryServiceSelection> AddAncillaryServices()
        {
            List<AncillaryServiceSelection> ancillaryServices = new List<AncillaryServiceSelection>();

            var services = GetSelectedServices();

            if (services.Count > 0)
            {
                foreach (var service in services)
                {
                    var item = new AncillaryServiceSelection(service.serviceID, true, "N/A");
                    ancillaryServices.Add(item);
                }
            }

            return ancillaryServices;
        }

        /// <summary>
        /// Builds a new collection on each call from the wrappers whose IsSelected is set.
        /// </summary>
        private ObservableCollection<AncillaryService> GetSelectedServices()
        {
            return new ObservableCollection<AncillaryService>(AncillaryServices.Where(p => p.IsSelected).Select(p => p.Item).ToList());
        }

        /// <summary>
        /// Also reached from the back button while the terms pane is shown.
        /// </summary>
        private void GoBackToStepThree()
        {
            Title = "Step 3/3";
            HideAllDisplayPanes();

            ShowParkStepThree = true;
        }

        /// <summary>
        /// Reached only through ShowTermsAndConditions.
        /// </summary>
        private void GoToTerms()
        {
            Title = "Terms and Conditions";

            HideAllDisplayPanes();

            ShowTerms = true;
        }

        /// <summary>
        /// GetAccountDetails and GetStoredCards have no try of their own. Their exceptions skip the
        /// HideLoading below and rise to ConfirmProductSelection, whose finally hides the
        /// indicator. The payment commands are created only after the three loads finish.
        /// </summary>
        private async Task StepThreeOnPageLoad()
        {
            ShowLoading("Loading...");

            Title = "Step 3/3";

            await GetAccountDetails();
            await GetStoredCards();
            await GetStoredCreditAreas();

            NewCardCommand = new Command(async () => await ValidateNewCard(), () => canExecute);

            StoredCardCommand = new Command(async () => await ValidateStoredCard(), () => canExecute);

            StoredCreditCommand = new Command(async () => await ValidateStoredCredit(), () => canExecute);

            HideLoading();
        }

        /// <summary>
        /// Opens the terms pane only when the area details carry terms text; otherwise the command
        /// does nothing.
        /// </summary>
        private async Task ShowTermsAndConditions()
        {
            try
            {
                if (!string.IsNullOrEmpty(details.termsAndConditions))
                    GoToTerms();
            }
            catch (Exception ex)
            {
                CrashError(ex);
            }
        }

        /// <summary>
        /// Uses an AccountDetailsViewModel to fetch contact details. A null result keeps the
        /// current ContactDetails.
        /// </summary>
        async Task GetAccountDetails()
        {
            var vm = new AccountDetailsViewModel();

            await vm.GetAccountDetails();

            if (vm.ContactDetails != null)
            {
                ContactDetails = vm.ContactDetails;
            }
        }

        /// <summary>
        /// Uses only the first stored card. HasStoredCard is only ever set true here.
        /// </summary>
        async Task GetStoredCards()
        {
            var vm = new PaymentViewModel();

            await vm.GetStoredCards();

            if (vm.storedCardsResponse.storedCards.Count > 0)
            {
                StoredCard = vm.storedCardsResponse.storedCards[0];
                HasStoredCard = true;
            }
        }

        /// <summary>
        /// Shows the stored-credit option when the request succeeds and a returned area matches
        /// details.area.areaID, the area from the loaded details.
        /// </summary>
        async Task GetStoredCreditAreas()
        {
            try
            {
                ReservationStoredCreditAreaListRequest request = new ReservationStoredCreditAreaListRequest() { userReference = Settings.UserAuthenticationToken };

                var resp = await _api.Reservation_StoredCreditAreaList(request);

                if (resp.status.success && resp.areas.Any(val => val.area.areaID.Equals(details.area.areaID)))
                {
                    ShowStoredCredit = true;
                }
            }
            catch (Exception ex)
            {
                CrashError(ex);
            }
        }

        private void CanPayNewCard(bool value)
        {
            // canExecute is shared by all three payment commands, and each command's CanExecute
            // predicate reads it; ChangeCanExecute makes the bound control re-read it.
            canExecute = value;
            ((Command)NewCardCommand).ChangeCanExecute();
        }

        /// <summary>
        /// A failed check returns before the flag changes, so the button stays enabled and
        /// IsValid's popup explains the problem.
        /// </summary>
        public async Task ValidateNewCard()
        {
            if (!IsValid()) return;

            CanPayNewCard(false);

            await Payment_NewCard();
        }

        /// <summary>
        /// Here the local details is the ReservationDetails part of the request, and it hides the
        /// AreaDetails field of the same name.
        /// </summary>
        public async Task Payment_NewCard()
        {
            try
            {
                ShowLoading("Loading...");

                ReservationDetails details = new ReservationDetails();
                // Sent as true. Through ValidateNewCard, this point is reached only after IsValid
                // has checked AgreeTerms.
                details.acceptsAreaTermsAndConditions = true;
                details.acceptsMarketing = acceptsMarketing;
                details.agentID = string.Empty;
                details.confirmedReservationID = confirmedReservationID;
                details.deliveryAddress = contactDetails;

                ReturnURI returnURIs = new ReturnURI();
                returnURIs.successURI = "https://payment/reservationbooking_success";

                // The registration is trimmed and upper-cased: " ab12 cde " becomes "AB12 CDE".
                var request = new ReservationPaymentNewCardRequest() { userReference = Settings.UserAuthenticationToken, reservationDetails = details, returnURIs = returnURIs, vrn = VehicleRegistration.Trim().ToUpper() };

                var resp = await _api.Reservation_Payment_NewCard(request);

                if (resp.status.success)
                {
                    // On success the user continues on the payment gateway page opened at the
                    // returned redirect URI; the reservation detail page is not opened here.
                    await Navigation.PushAsync(new PaymentGatewayPage(resp.paymentHandlingRedirectURI, "Secure Payment"));
                }
                else UserDialogs.Instance.Alert(resp.status.response);

            }
            catch (Exception ex)
            {
                CrashError(ex);
            }
            finally
            {
                HideLoading();
                // Re-enables the commands whatever the result, including after the gateway page
                // has been pushed.
                CanPayNewCard(true);
            }
        }

        /// <summary>
        /// Uses the same flag as CanPayNewCard, but only StoredCardCommand is told to re-read it;
        /// the other commands see the new value the next time they are queried.
        /// </summary>
        private void CanPayStoredCard(bool value)
        {
            canExecute = value;
            ((Command)StoredCardCommand).ChangeCanExecute();
        }

        public async Task ValidateStoredCard()
        {
            if (!IsValid()) return;

            CanPayStoredCard(false);

            await Payment_StoredCard();
        }

        /// <summary>
        /// Builds the same reservation details as Payment_NewCard but sends the selected stored
        /// card's ID. This response exposes success and response directly, not under status.
        /// </summary>
        private async Task Payment_StoredCard()
        {
            try
            {
                ShowLoading("Loading...");

                ReservationDetails resdetails = new ReservationDetails();
                resdetails.acceptsAreaTermsAndConditions = true;
                resdetails.acceptsMarketing = acceptsMarketing;
                resdetails.agentID = string.Empty;
                resdetails.confirmedReservationID = confirmedReservationID;
                resdetails.deliveryAddress = contactDetails;

                var request = new ReservationPaymentStoredCardRequest(Settings.UserAuthenticationToken, VehicleRegistration.Trim().ToUpper(), storedCard.storedCardID, resdetails);

                var resp = await _api.Reservation_Payment_StoredCard(request);

                if (resp.success)
                {
                    // Stored-card payment needs no redirect, so success goes straight to the
                    // detail page for the confirmed reservation.
                    await Navigation.PushAsync(new ReservationDetailPage(confirmedReservationID, "Reservation Details"));
                }
                else UserDialogs.Instance.Alert(resp.response);

            }
            catch (Exception ex)
            {
                CrashError(ex);
            }
            finally
            {
                HideLoading();
                CanPayStoredCard(true);
            }
        }

        private void CanPayStoredCredit(bool value)
        {
            canExecute = value;
            ((Command)StoredCreditCommand).ChangeCanExecute();
        }

        public async Task ValidateStoredCredit()
        {
            if (!IsValid()) return;

            CanPayStoredCredit(false);

            await Payment_StoredCredit();
        }


        /// <summary>
        /// Same request shape as the stored-card payment, without a card ID. GetStoredCreditAreas
        /// decided whether this option is shown.
        /// </summary>
        private async Task Payment_StoredCredit()
        {
            try
            {
                ShowLoading("Loading...");

                ReservationDetails resdetails = new ReservationDetails();
                resdetails.acceptsAreaTermsAndConditions = true;
                resdetails.acceptsMarketing = acceptsMarketing;
                resdetails.agentID = string.Empty;
                resdetails.confirmedReservationID = confirmedReservationID;
                resdetails.deliveryAddress = contactDetails;

                var request = new ReservationPaymentStoredCreditRequest() { reservationDetails = resdetails, userReference = Settings.UserAuthenticationToken, vrn = VehicleRegistration.Trim().ToUpper() };

                var resp = await _api.Reservation_Payment_StoredCredit(request);

                if (resp.success)
                {
                    await Navigation.PushAsync(new ReservationDetailPage(confirmedReservationID, "Reservation Details"));
                }
                else UserDialogs.Instance.Alert(resp.response);

            }
            catch (Exception ex)
            {
                CrashError(ex);
            }
            finally
            {
                HideLoading();
                CanPayStoredCredit(true);
            }
        }

        /// <summary>
        /// Shows a Yes/No dialog and returns true only when Yes is chosen.
        /// </summary>
        public async Task<bool> ConfirmPayment()
        {
            string message = string.Format(K.warning_AreYouSure_Payment);
            return await UserDialogs.Instance.ConfirmAsync(message: message, title: "Payment", cancelText: "No", okText: "Yes");
        }

        /// <summary>
        /// Ensures the contact details, vehicle registration and terms agreement are entered.
        /// </summary>
        public bool IsValid()
        {
            // Checks run in order and stop at the first failure, so only one popup appears: with
            // an empty first name and an empty email, only the first-name message shows.
            // IsNullOrEmpty counts a value made only of spaces as entered.
            if (string.IsNullOrEmpty(ContactDetails.firstName))
            {
                ShowTimedPopupError(K.warning_FirstnameRequired);
                return false;
            }

            if (string.IsNullOrEmpty(ContactDetails.lastName))
            {
                ShowTimedPopupError(K.warning_LastnameRequired);
                return false;
            }

            if (string.IsNullOrEmpty(ContactDetails.email))
            {
                ShowTimedPopupError(K.warning_EmailAddressRequired);
                return false;
            }

            if (string.IsNullOrEmpty(VehicleRegistration))
            {
                ShowTimedPopupError(K.warning_VRNRequired);
                return false;
            }

            if (!agreeTerms)
            {
                ShowTimedPopupError(K.warning_TermsAgreementRequired);
                return false;
            }

            return true;
        }
    }
}
