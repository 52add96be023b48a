/*
 * Backs the first step of parking in a zone. Given the zone details, it offers durations, an
 * optional SMS expiry reminder, a vehicle change and an optional future start time, and keeps
 * ParkingRate current by querying the REST service. The constructor stores Zone and calls
 * ApplyLogic, which selects the first duration (and so fetches a rate) or fetches a rate directly
 * when the zone has no durations. ParkingRate holds the server rate plus the SMS cost while the
 * reminder is on: toggling the reminder adjusts it locally, and each fetch recomputes it from the
 * server rate. NextPage packs the choices into a ParkingSummary for ParkVehicleTwoPage.
 */
using CalraRa.Helpers;
using CalraRa.Models;
using CalraRa.Models.Parking;
using CalraRa.ResponseModels;
using CalraRa.Service;
using System.Windows.Input;

namespace CalraRa.ViewModels
{
    public class ParkingViewModel : ViewModelBase
    {
        #region Properties

        /// <summary>
        /// Gates ChangeVehicleCommand and is false while the vehicle page is being pushed.
        /// </summary>
        private bool canExecute = true;
        private ZoneExtendedDetails zone = new ZoneExtendedDetails();
        /// <summary>
        /// This public field also backs VehicleSelection, and NextPage reads its vrn and id.
        /// </summary>
        public Shared.Models.VehicleManagement.CustomParkVehicleSelection vehicleSelection = new Shared.Models.VehicleManagement.CustomParkVehicleSelection();
        private int selectedVehicleIndex = -1;
        private bool hasDurations;
        private bool showSms;        
        private bool _showParkInFutureControls = Settings.ShowParkInFuture;
        private bool _parkInFutureSelected;
        /// <summary>
        /// The default start time is now plus AppConfig.ParkInTheFutureMinutes as a time of day, so
        /// 14:50:30 plus 15 minutes gives 15:05:30.
        /// </summary>
        private TimeSpan _time = new TimeSpan(DateTime.Now.AddMinutes(AppConfig.ParkInTheFutureMinutes).Hour, DateTime.Now.AddMinutes(AppConfig.ParkInTheFutureMinutes).Minute, DateTime.Now.AddMinutes(AppConfig.ParkInTheFutureMinutes).Second);
        /// <summary>
        /// The date picker range runs from the moment of construction to ten years later.
        /// </summary>
        private DateTime _minDate = DateTime.Now;
        private DateTime _maxDate = DateTime.Now.AddYears(10);
        private DateTime _selectedDate = DateTime.Now;
        private bool smsExpiryReminder;
        private int selectedIndex = -1;
        private string selectedDurationText = "";
        /// <summary>
        /// Kept as a string: it is sent as-is for an immediate rate and parsed with int.Parse for a
        /// future rate. A zone without durations keeps "0".
        /// </summary>
        private string selectedDurationValue = "0";
        private string expiryReminderText = "";
        private decimal parkingRate;
        private IRestService _api;
        public ZoneExtendedDetails Zone
        {
            get { return zone; }
            set { SetProperty(ref zone, value, nameof(Zone)); }
        }
		
		public Shared.Models.VehicleManagement.CustomParkVehicleSelection VehicleSelection
        {
            get { return vehicleSelection; }
            set { SetProperty(ref vehicleSelection, value, nameof(VehicleSelection)); }
        }

        public int SelectedVehicleIndex
        {
            get => selectedVehicleIndex;
            set
            {
                if (selectedVehicleIndex != value)
                {
                    selectedVehicleIndex = value;
                    OnPropertyChanged(nameof(SelectedVehicleIndex));
                }
            }
        }

        public bool HasDurations
        {
            get { return hasDurations; }
            set { SetProperty(ref hasDurations, value, nameof(HasDurations)); }
        }

        public bool ShowSms
        {
            get { return showSms; }
            set { SetProperty(ref showSms, value, nameof(ShowSms)); }
        }

        public bool ShowParkInFutureControls
        {
            get { return _showParkInFutureControls; }
        }

        public bool ParkInFutureSelected
        {
            get { return _parkInFutureSelected; }
            set { SetProperty(ref _parkInFutureSelected, value, nameof(ParkInFutureSelected)); }
        }

        public string ParkInFutureLabelText
        {
            get { return K.info_ParkInFutureCheckbox; }
        }
        
        public TimeSpan SelectedTime
        {
            get => _time;

            set => SetProperty(ref _time, value, nameof(SelectedTime));
        }

        public DateTime MinDate
        {
            get => _minDate;

            set => SetProperty(ref _minDate, value, nameof(MinDate));
        }

        public DateTime MaxDate
        {
            get => _maxDate;

            set => SetProperty(ref _maxDate, value, nameof(MaxDate));
        }
        public DateTime SelectedDate
        {
            get => _selectedDate;

            set => SetProperty(ref _selectedDate, value, nameof(SelectedDate));
        }

        public bool SMSExpiryReminder
        {
            get { return smsExpiryReminder; }
            set
            {
                if (smsExpiryReminder != value)
                {
                    SetProperty(ref smsExpiryReminder, value, nameof(SMSExpiryReminder));
                    OnPropertyChanged(nameof(SelectedIndex));
                    // Adjusts the price locally with no server call. A rate of 2.00 with an SMS
                    // cost of 0.20 becomes 2.20 when switched on and 2.00 again when switched off.
                    UpdatePrice(SMSExpiryReminder);
                }
            }
        }

        public int SelectedIndex
        {
            get { return selectedIndex; }
            set
            {
                if (selectedIndex != value)
                {
                    selectedIndex = value;
                    OnPropertyChanged(nameof(SelectedIndex));
                    try
                    {
                        // Any exception while reading the duration is swallowed, so the previous
                        // duration value and text stay and the rate is still fetched.
                        selectedDurationValue = Zone.availability.durations[selectedIndex].duration;
                        selectedDurationText = Zone.availability.durations[selectedIndex].description;
                    }
                    catch { }
                    // The fetched rate keeps the SMS cost while the reminder is on.
                    GetParkingRateCommand.Execute(false);
                }
            }
        }


        public string ExpiryReminderText
        {
            get { return expiryReminderText; }
            set { SetProperty(ref expiryReminderText, value, nameof(ExpiryReminderText)); }
        }

        public decimal ParkingRate
        {
            get { return parkingRate; }
            set { SetProperty(ref parkingRate, value, nameof(ParkingRate)); }
        }

        public ICommand ChangeVehicleCommand { get; set; }
        #endregion
        #region Constructor

        public ParkingViewModel(Microsoft.Maui.Controls.INavigation navigation, ZoneExtendedDetails zone) : base(navigation)
        {
            _api = ServiceHelper.GetService<IRestService>();
            
            Zone = zone;
            ChangeVehicleCommand = new Microsoft.Maui.Controls.Command(async () => await ChangeVehicle(), () => canExecute);
            ApplyLogic();
        }

        #endregion
        private void ApplyLogic()
        {
            // A zone with no durations still gets a rate, fetched with the default duration "0".
            if (Zone.availability.durations.Count > 0)
            {
                HasDurations = true;
                SelectedIndex = 0;
            }
            else
            {
                GetParkingRateCommand.Execute(false);
            }
            if (Zone.smsReminderAvailable)
            {
                ShowSms = true;
                ExpiryReminderText = string.Format("Sms Expiry Reminder ({0})", CurrencyFormatter.OutputToCurrency((decimal)Zone.smsCost));
            }
            else
            {
                ShowSms = false;
            }
        }

        /// <summary>
        /// Works from the current ParkingRate, so it relies on that value already matching the
        /// reminder's previous state.
        /// </summary>
        private void UpdatePrice(bool isSmsIncluded)
        {
            if(isSmsIncluded)
            {
                ParkingRate = parkingRate + (decimal)zone.smsCost;
            }
            else
            {
                ParkingRate = parkingRate - (decimal)zone.smsCost;
            }
        }

        /// <summary>
        /// Each read returns a new Command, and the parameter passed to Execute is ignored by the
        /// parameterless action.
        /// </summary>
        public ICommand GetParkingRateCommand
        {
            get
            {
                return new Microsoft.Maui.Controls.Command(async () =>
                {
                    await GetParkingRate();
                });
            }
        }
        private int lastRateRequest;
        private async Task GetParkingRate()
        {
            // Replies may come back out of order; only the newest request's rate is shown.
            var request = ++lastRateRequest;
            try
            {
                ParkingRateResponse reponse;
                // A future start sends the duration as an int, the zone id and the combined start
                // date. An immediate start sends the zone id and the duration as strings.
                if (ParkInFutureSelected)
                {
                    reponse = await _api.Parking_GetParkingRateFuture(new ParkingRateFutureRequest()
                    {
                        duration = int.Parse(selectedDurationValue),
                        zoneID = Zone.zone.zoneID,
                        startDate = SelectedFutureParkingDatetime()
                    });
                }
                else
                {
                    reponse = await _api.Parking_GetParkingRate(Zone.zone.zoneID.ToString(), selectedDurationValue);
                }
                // If requests 1 and 2 are both outstanding and reply 1 arrives after request 2 was
                // sent, request 1 no longer equals lastRateRequest 2 and its rate is dropped. A
                // failed status leaves ParkingRate unchanged.
                if (reponse.status.success && request == lastRateRequest)
                {
                    // Recomputes from the server rate and adds the SMS cost only while the
                    // reminder is on, so the local toggle adjustments do not pile up.
                    ParkingRate = reponse.rate.rate + (SMSExpiryReminder ? (decimal)zone.smsCost : 0);
                }
            }
            catch (Exception ex)
            {
                CrashError(ex);
            }
        }

        /// <summary>
        /// Asks a RegistrationViewModel for the primary registration. When one comes back, the
        /// selection is replaced by an entry with id -1 labelled as the primary vehicle.
        /// </summary>
        public async Task GetVehicleRegistration()
        {
            var vm = new RegistrationViewModel(Navigation);
            await vm.GetVehicleRegistration();
            if (!string.IsNullOrEmpty(vm.VehicleRegistration))
            {
                VehicleSelection = new CalraRa.Shared.Models.VehicleManagement.CustomParkVehicleSelection()
                {
                    displayText = vm.VehicleRegistration + " - Primary Vehicle",
                    id = -1,
                    vrn = vm.VehicleRegistration
                };
                SelectedVehicleIndex = 0;
            }
        }

        void CanChangeVehicle(bool value)
        {
            canExecute = value;
            ((Microsoft.Maui.Controls.Command)ChangeVehicleCommand).ChangeCanExecute();
        }
        public async Task ChangeVehicle()
        {
            // Disabling the command blocks a second tap while the modal page is pushed. It is
            // re-enabled once PushModalAsync completes, which happens when the page is shown, not
            // when it is closed.
            CanChangeVehicle(false);
            AdditionalVehiclePage page = new AdditionalVehiclePage();
            page.isModal = true;
            // The vehicle page gets this view model as its parent.
            page.parentViewModel = this;
            await Navigation.PushModalAsync(new Microsoft.Maui.Controls.NavigationPage(page) { BarTextColor = K.whitecolor });
            CanChangeVehicle(true);
        }

        private DateTime SelectedFutureParkingDatetime()
        {
            // Takes the date part and adds only the hours and minutes, so a time of 09:30:45 gives
            // 09:30:00 on the selected date.
            return SelectedDate.Date.AddHours(SelectedTime.Hours).AddMinutes(SelectedTime.Minutes);
        }

        private bool isValid()
        {
            if (ParkInFutureSelected)
            {
                // Allows five minutes of slack, so a start up to five minutes in the past still
                // passes.
                if (SelectedFutureParkingDatetime() < DateTime.Now.AddMinutes(-5))
                {
                    ShowTimedPopupError(K.warning_DateIsInThePast, true);
                    return false;
                }
            }
            return true;
        }

        public ICommand NextPageCommand
        {
            get
            {
                return new Microsoft.Maui.Controls.Command(() =>
                {
                    NextPage();
                });
            }
        }

        private async void NextPage()
        {
            if (!isValid()) return;

            // The summary is built from backing fields, and parkInTheFutureDate is filled in even
            // when parking in the future is not selected.
            ParkingSummary summary = new ParkingSummary()
            {
                zone = zone,
                durationName = selectedDurationText,
                durationValue = selectedDurationValue,
                vehicleRegistration = vehicleSelection.vrn,
                sms = SMSExpiryReminder,
                hasDurations = hasDurations,
                price = parkingRate,
				friendID = vehicleSelection.id,
                parkInTheFutureSelected = ParkInFutureSelected,
                parkInTheFutureDate = SelectedFutureParkingDatetime()
            };
            await Navigation.PushAsync(new ParkVehicleTwoPage(summary));
        }
    }
}
