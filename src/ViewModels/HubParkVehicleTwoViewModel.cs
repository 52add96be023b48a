/*
 * Confirms and pays for a hub parking event from stored credit, using the zone, duration,
 * registration and price values held in this view model's properties. The pay command first
 * disables itself and asks the user to confirm. It then nests a completion request inside a
 * stored-credit request and sends it through the hub service. On success it saves the server's
 * message to Settings and navigates to the "status" route; on failure it shows a timed error.
 * Helpers find or create an additional-vehicle friend ID for a registration, and ask for
 * confirmation when the vehicle already appears as parked.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using System.Windows.Input;
using CalraRa.HubModels.Request;
using CalraRa.Models;
using CalraRa.Service;
using CalraRa.Service.Interfaces;
using CalraRa.Shared.HubModels;
using CalraRa.Shared.HubModels.Request;
using CalraRa.Shared.HubModels.Response;
using CalraRa.Shared.Models.VehicleManagement;
using CalraRa.Shared.Models.VehicleManagement.Request;
using CalraRa.Shared.Models.VehicleManagement.Response;

namespace CalraRa.ViewModels;

public class HubParkVehicleTwoViewModel : ViewModelBase
{
    #region construct

    /// <summary>
    /// Gate read by PayStoredCreditCommand's can-execute delegate; it is changed through
    /// CanPayStoredCredit so the command also raises its change notification.
    /// </summary>
    private bool canExecute = true;
    private IRestService _api;
    private IHubService  _hub;

    public ICommand PayStoredCreditCommand { get; private set; }

    private HubZoneDetail zone = new HubZoneDetail();

    public HubZoneDetail Zone
    {
        get => zone;
        set => SetProperty(ref zone, value);
    }

    private bool hasDurations;

    public bool HasDurations
    {
        get => hasDurations;
        set => SetProperty(ref hasDurations, value);
    }

    private bool hasStoredCard;

    public bool HasStoredCard
    {
        get => hasStoredCard;
        set => SetProperty(ref hasStoredCard, value);
    }

    private string durationName = string.Empty;

    public string DurationName
    {
        get => durationName;
        set => SetProperty(ref durationName, value);
    }

    private decimal durationValue;

    public decimal DurationValue
    {
        get => durationValue;
        set => SetProperty(ref durationValue, value);
    }

    private string vehicleRegistration;

    public string VehicleRegistration
    {
        get => vehicleRegistration;
        set => SetProperty(ref vehicleRegistration, value);
    }

    private decimal price;

    public decimal Price
    {
        get => price;
        set => SetProperty(ref price, value);
    }

    private HubParkingPrice priceDetails = new HubParkingPrice();

    public HubParkingPrice PriceDetails
    {
        get => priceDetails;
        set => SetProperty(ref priceDetails, value);
    }

    public int friendID { get; set; }

    public HubParkVehicleTwoViewModel(INavigation navigation) : base(navigation)
    {
        _api       = ServiceHelper.GetService<IRestService>();
        _hub       = ServiceHelper.GetService<IHubService>();

        // The command stays enabled only while canExecute is true, which lets
        // PayStoredCreditValidate block repeat taps during a payment.
        PayStoredCreditCommand = new Command(async () => await PayStoredCreditValidate(), () => canExecute);
    }

    #endregion

    #region transfer to parking status page

    /// <summary>
    /// The message is written to Settings.StatusPageMessage before navigation starts, then Shell
    /// moves to the relative "status" route.
    /// </summary>
    private async Task TransferToStatusPage(string msg)
    {
        Settings.StatusPageMessage = msg;
        await Shell.Current.GoToAsync("status");
    }

    #endregion

    #region commands

    /// <summary>
    /// ChangeCanExecute makes bound controls query the predicate again; without it the button would
    /// keep its old enabled state even though the flag changed.
    /// </summary>
    private void CanPayStoredCredit(bool value)
    {
        canExecute = value;
        ((Command)PayStoredCreditCommand).ChangeCanExecute();
    }

    #endregion

    #region stored credit

    /// <summary>
    /// The loading indicator is shown and the command disabled before the confirmation dialog
    /// opens. Every exit path, including cancel and exceptions, passes through finally, so the
    /// button is always re-enabled and the indicator hidden afterwards.
    /// </summary>
    private async Task PayStoredCreditValidate()
    {
        try
        {
            ShowLoading("Loading...");

            CanPayStoredCredit(false);

            var confirmPayment = await ConfirmPayment("Confirm Payment", "default");
            if (!confirmPayment)
            {
                CanPayStoredCredit(true);
                return;
            }

            // eventPriceReference links this completion to the price quote in PriceDetails, and
            // vrn comes from the registration backing field.
            var hubCompleteReq = new HubParkEventCompleteRequest()
            {
                eventPriceReference = PriceDetails.eventPriceReference,
                externalEventReference = "Parked via CalraRa App",
                vrn = vehicleRegistration
            };

            // The int cast truncates the decimal duration toward zero, so 90.5 becomes 90 minutes;
            // the merchant and the zone are both taken from Zone.zone.
            var hubStoredCreditRequest = new ParkHubStoredCreditRequest()
            {
                hubParkingInfo = hubCompleteReq,
                durationMinutes = (int)DurationValue,
                hubMerchant = Zone.zone.merchant,
                hubZone = Zone.zone,
                hubPrice = PriceDetails.price

            };

            var response = await _hub.ParkingEventCompleteStoredCredit(hubStoredCreditRequest);
            // Only a success status leads to the status page; otherwise the server's response text
            // is shown in a timed popup and the user stays here.
            if (response.status.success)
            {
                await TransferToStatusPage(response.status.response);
            }
            else
            {
                ShowTimedPopupError(response.status.response, true);
            }
        }
        catch (Exception exp)
        {
            CrashError(exp);
        }
        finally
        {
            CanPayStoredCredit(true);
            HideLoading();
        }
    }

    #endregion

    #region get friends

    /// <summary>
    /// Any result of zero or less from the lookup triggers an add. The method returns 0 when no
    /// match is found and the add also reports failure.
    /// </summary>
    internal async Task<int> GetFriendIDFromVRN(string VRN)
    {
        var returnValue = 0;

        returnValue = await CheckExistingFriendIDFromVRN(VRN);
        if (returnValue <= 0)
        {
            returnValue = await AddFriendIDFromVRN(VRN);
        }
        return returnValue;
    }

    /// <summary>
    /// The comparison lowercases and trims both sides, so a stored "ab12cde " matches "AB12CDE".
    /// The first match wins, and 0 is returned when nothing matches.
    /// </summary>
    private async Task<int> CheckExistingFriendIDFromVRN(string VRN)
    {
        var _friendID = 0;

        var addVehicleResponse = await _api.AdditionalVehicle_List();

        foreach (var f in addVehicleResponse.friends)
        {
            if (f.vrn.ToLower().Trim() == VRN.ToLower().Trim())
            {
                _friendID = f.friendID;
                break;
            }
        }

        return _friendID;
    }

    /// <summary>
    /// Both label and vrn are set to the registration, and the friend ID is read only when the add
    /// reports success.
    /// </summary>
    private async Task<int> AddFriendIDFromVRN(string VRN)
    {
        var _friendID = 0;

        var addFriendsRequest = new AddVehicleRequest()
        {
            label = VRN,
            vrn   = VRN
        };

        var addFriendsResponse = await _api.AdditionalVehicle_Add(addFriendsRequest);

        if (addFriendsResponse.status.success)
        {
            _friendID = addFriendsResponse.friendID;
        }

        return _friendID;
    }

    #endregion

    #region confirm payment

    /// <summary>
    /// A msg of "default" in any letter case selects stock wording that includes the registration;
    /// any other text is shown as given. The result is the user's answer to the dialog.
    /// </summary>
    public async Task<bool> ConfirmPayment(string title, string msg)
    {
        string msgTSCs = "";

        if (msg.ToLowerInvariant().Equals("default"))
        {
            msgTSCs = string.Format("I confirm the vehicle registration ({0}) is correct and I wish to pay for this vehicle.", vehicleRegistration);
        }
        else
        {
            msgTSCs = msg;
        }

        var isConfirmed = await ConfirmDialog(title, msgTSCs, "Confirm", "Cancel");

        return isConfirmed;
    }

    #endregion

    #region vehicle parked

    /// <summary>
    /// The result is true when the status list is empty or has no match; otherwise it is the user's
    /// answer. Matching is case-insensitive substring containment of the registration in
    /// userReference, so "ab12cde" matches "Car AB12CDE".
    /// </summary>
    private async Task<bool> IsParked()
    {
        var result = true;

        var vm = new ParkingStatusViewModel();
        await vm.GetParkingStatusList();

        if(vm.ParkingStatusCollection.Count > 0)
        {
            var curPark = vm.ParkingStatusCollection.Where(item => item.userReference.ToLowerInvariant().Contains(vehicleRegistration.ToLowerInvariant())).FirstOrDefault();

            if(curPark != null)
            { 
                var displayMsg = string.Format("This vehicle is currently parked in zone ({0}) expires on ({1}).\n\nDo you wish to proceed and cancel the above parking event?",
                                                curPark.zoneName,
                                                curPark.expiryTime);
                result = await ConfirmPayment("Currently Parked", displayMsg);
            }
        }

        return result;
    }

    #endregion
}
