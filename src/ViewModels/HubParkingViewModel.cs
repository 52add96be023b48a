/*
 * Drives hub parking setup for one zone: choosing a duration, choosing a vehicle and looking up
 * the price. Setting SelectedIndex reads the duration at that index from Zone and starts a price
 * request. Only the most recent request's response is kept in _lastPricedEvent and used for
 * ParkingRate. PaymentConfirmCommand packs the zone, the chosen duration, the vehicle and that
 * last price into a HubParkingSummary and pushes HubParkVehicleTwoPage. ChangeVehicleCommand opens
 * AdditionalVehiclePage modally and hands it this view model.
 */
using System.Windows.Input;
using CommunityToolkit.Mvvm.ComponentModel;
using CalraRa.HubModels.Request;
using CalraRa.Models;
using CalraRa.Service;
using CalraRa.Service.Interfaces;
using CalraRa.Shared.HubModels;
using CalraRa.Shared.HubModels.Response;
using CalraRa.Shared.Models.VehicleManagement;

namespace CalraRa.ViewModels;

public class HubParkingViewModel : ViewModelBase
{
    private IRestService _api;
    private IHubService  _hub;
    /// <summary>
    /// Zone must be assigned before SelectedIndex, because the SelectedIndex setter reads Zone.
    /// Since selectedIndex starts at -1, assigning 0 counts as a change, so construction already
    /// starts a price lookup.
    /// </summary>
    public HubParkingViewModel(INavigation navigation, HubZoneDetail _zone) : base(navigation)
    {
        _api       = ServiceHelper.GetService<IRestService>();
        _hub       = ServiceHelper.GetService<IHubService>();
        Zone       = _zone;
        SelectedIndex = 0;
        ChangeVehicleCommand = new Command(async () => await ChangeVehicle());
        PaymentConfirmCommand = new Command(PaymentConfirmPage);
    }

    public ICommand ChangeVehicleCommand { get; set; }

    /// <summary>
    /// Serves both as the last accepted price result and as the identity token that
    /// GetParkingEventPrice compares to discard replies that arrive out of date.
    /// </summary>
    private HubParkingPriceResponse _lastPricedEvent = new HubParkingPriceResponse();
    public  ICommand                PaymentConfirmCommand { get; set; }

    private HubZoneDetail _zone = new HubZoneDetail();
    public HubZoneDetail Zone
    {
        get => _zone;
        set => SetProperty(ref _zone, value);
    }

    public CustomParkVehicleSelection vehicleSelection = new CustomParkVehicleSelection();

    public CustomParkVehicleSelection VehicleSelection
    {
        get => vehicleSelection;
        set => SetProperty(ref vehicleSelection, value);
    }
    
    /// <summary>
    /// -1 means no vehicle is selected yet; GetVehicleRegistration sets it to 0 once a primary
    /// registration is found.
    /// </summary>
    private int _selectedVehicleIndex = -1;
    public int SelectedVehicleIndex
    {
        get => _selectedVehicleIndex;
        set
        {
            if (_selectedVehicleIndex != value)
            {
                _selectedVehicleIndex = value;

                OnPropertyChanged("SelectedVehicleIndex");
            }
        }
    }

    private bool hasDurations;
    public bool HasDurations
    {
        get => hasDurations;
        set => SetProperty(ref hasDurations, value);
    }

    private bool hasOnlyOneDuration;
    public bool HasOnlyOneDuration
    {
        get => hasOnlyOneDuration;
        set => SetProperty(ref hasOnlyOneDuration, value);
    }
    
    private string defaultDuration = string.Empty;
    public string DefaultDuration
    {
        get => defaultDuration;
        set => SetProperty(ref defaultDuration, value);
    }

    /// <summary>
    /// Each read recomputes HasDurations, HasOnlyOneDuration and DefaultDuration. For example,
    /// three durations give HasDurations true, HasOnlyOneDuration false and an empty default.
    /// Exactly one duration sets its description as the default and selects index 0. A null list
    /// returns an empty list and leaves the flags unchanged.
    /// </summary>
    public List<HubDuration> Durations
    {
        get
        {
            var returnList = Zone.ReturnListOfDurations(Zone);
            if (returnList != null)
            {
                DefaultDuration    = string.Empty;
                HasDurations       = returnList.Count() > 1;
                HasOnlyOneDuration = returnList.Count() == 1;
                if (HasOnlyOneDuration)
                {
                    DefaultDuration = returnList[0].description ?? "";
                    SelectedIndex   = 0;
                }
            }
            else
            {
                returnList = new List<HubDuration>();
            }

            return returnList;
        }
    }
    
    private int selectedIndex = -1;
    private decimal selectedDurationValue;
    private string selectedDurationText = string.Empty;
    public int SelectedIndex
    {
        get => selectedIndex;
        set
        {
            if (selectedIndex != value)
            {
                selectedIndex = value;
                OnPropertyChanged("SelectedIndex");

                // A null list or an index outside the list (such as -1) throws here and is
                // ignored. The previous duration value and text then remain, and the price lookup
                // below uses them.
                try
                {
                    var selectedDuration = Zone.ReturnListOfDurations(Zone);
                    selectedDurationValue = selectedDuration[selectedIndex].duration;
                    selectedDurationText  = selectedDuration[selectedIndex].description;
                }
                catch
                {
                }

                // The returned task is not awaited, so the setter returns before the price
                // arrives.
                GetParkingEventPrice(Zone.zone.zoneID, selectedDurationValue);
            }
        }
    }

    private string expiryReminderText = "";
    public string ExpiryReminderText
    {
        get => expiryReminderText;
        set => SetProperty(ref expiryReminderText, value);
    }

    private decimal parkingRate;
    public decimal ParkingRate
    {
        get => parkingRate;
        set => SetProperty(ref parkingRate, value);
    }

    /// <summary>
    /// Each call stores a new empty response in _lastPricedEvent as its token before awaiting. When
    /// a later call replaces that token, this reply is returned without touching ParkingRate. For
    /// example, selecting 60 and then 120 minutes quickly drops a 60-minute reply that arrives
    /// late. After a failed status, the token object stays as the last event.
    /// </summary>
    public async Task<HubParkingPriceResponse> GetParkingEventPrice(int zoneID, decimal duration)
    {
        var response = new HubParkingPriceResponse();
        var pending  = response;
        _lastPricedEvent = response;

        try
        {
            var hubPriceRequest = new HubParkingPriceRequest { duration = duration, zoneID = zoneID };

            response = await _hub.ParkingEventPrice(hubPriceRequest);

            // A newer lookup has started since this one; its result takes precedence.
            if (!ReferenceEquals(_lastPricedEvent, pending))
            {
                return response;
            }

            if (!response.status.success)
            {
                ShowTimedPopupError(response.status.response, true);
                return response;
            }

            ParkingRate       = response.response.price;
            _lastPricedEvent = response;
        }
        catch (Exception exp)
        {
            CrashError(exp);
        }

        return response;
    }

    /// <summary>
    /// The primary vehicle gets id -1, which later becomes the summary's friendID. Nothing changes
    /// when no registration is found.
    /// </summary>
    public async Task GetVehicleRegistration()
    {
        var custVM      = new RegistrationViewModel(Navigation);
        await custVM.GetVehicleRegistration();
        if (!string.IsNullOrEmpty(custVM.VehicleRegistration))
        {
            VehicleSelection = new CustomParkVehicleSelection()
            {
                displayText = custVM.VehicleRegistration + " - Primary Vehicle", 
                id = -1, 
                vrn = custVM.VehicleRegistration
            };
            SelectedVehicleIndex = 0;
        }
    }

    private void CanChangeVehicle(bool value)
    {
        ((Command)ChangeVehicleCommand).ChangeCanExecute();
    }

    /// <summary>
    /// This is async void because it runs as a Command action. It reads backing fields directly, so
    /// the summary holds whatever duration and price were last stored, including an empty price
    /// response if no lookup succeeded.
    /// </summary>
    private async void PaymentConfirmPage()
    {
        var sumDetails = new HubParkingSummary()
                         {
                             zone       = Zone,
                             durationName = selectedDurationText,
                             durationValue = selectedDurationValue,
                             vehicleRegistration = vehicleSelection.vrn,
                             hasDurations        = hasDurations,
                             priceDetails        = _lastPricedEvent.response,
                             friendID            = vehicleSelection.id
            
        };
        await Navigation.PushAsync(new HubParkVehicleTwoPage(sumDetails));
    }

    /// <summary>
    /// The re-enable step runs once PushModalAsync completes, which is when the modal has been
    /// shown, not when it closes.
    /// </summary>
    public async Task ChangeVehicle()
    {
        CanChangeVehicle(false);

        var changeVehiclePage = new AdditionalVehiclePage();
        changeVehiclePage.isModal          = true;
        // Passing this view model lets the modal page reach the parking screen that opened it.
        changeVehiclePage.hubParentViewModel = this;
        await Navigation.PushModalAsync(new NavigationPage(changeVehiclePage) { BarTextColor = K.whitecolor });

        CanChangeVehicle(true);
    }
}
