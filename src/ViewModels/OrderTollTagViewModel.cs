/*
 * Drives a two-panel toll tag order form and then hands the collected values to a third page. The
 * first panel loads account plans through the REST service, and picking a plan by index copies its
 * URL, name and ID into bound properties. Moving on loads the user's account details and the
 * vehicle classes, then swaps the ShowPageOne and ShowPageTwo flags so the view shows the second
 * panel. The final command checks the registration, contact fields and vehicle class, then pushes
 * the third page with the chosen plan, contact details, vehicle class, parking and EV flags, and
 * payment type.
 */
using System.Windows.Input;
using CalraRa.Models;
using CalraRa.ResponseModels;
using CalraRa.Service;

namespace CalraRa.ViewModels;

public class OrderTollTagViewModel : ViewModelBase
{
    private List<TollingAccountTypes> accountTypesList = new List<TollingAccountTypes>();
    private string accountTypeUrl = "";
    private string planName = "";
    /// <summary>
    /// Stays -1 until a plan is selected; the SelectedIndex setter is the only code here that
    /// overwrites it.
    /// </summary>
    private int planID = -1;

    /// <summary>
    /// The two panel flags are always set as an opposite pair by PageTwo and PageBackToOne, and the
    /// constructor starts with the first panel visible.
    /// </summary>
    private bool showPageOne;
    private bool showPageTwo;

    private IRestService _api;

    public OrderTollTagViewModel(INavigation navigation) : base(navigation)
    {
        Title = "TollTag Order";
        _api = ServiceHelper.GetService<IRestService>();
        // Set through the property rather than the field so that the binding is notified of the
        // starting panel.
        ShowPageOne = true;

    }

    public bool ShowPageOne
    {
        get { return showPageOne; }
        set { SetProperty(ref showPageOne, value); }
    }

    public bool ShowPageTwo
    {
        get { return showPageTwo; }
        set { SetProperty(ref showPageTwo, value); }
    }

    public List<TollingAccountTypes> AccountTypesList
    {
        get { return accountTypesList; }
        set { SetProperty(ref accountTypesList, value); }
    }

    public string AccountTypeUrl
    {
        get { return accountTypeUrl; }
        set { SetProperty(ref accountTypeUrl, value); }
    }

    public string PlanName
    {
        get { return planName; }
        set { SetProperty(ref planName, value); }
    }

    public int PlanID
    {
        get { return planID; }
        set { SetProperty(ref planID, value); }
    }

    private int selectedIndex = -1;

    /// <summary>
    /// The value must be a valid index into accountTypesList when it is set, because the setter
    /// indexes the list directly to copy the plan's URL, name and ID. Setting the same index again
    /// does nothing, so the plan fields are not refreshed.
    /// </summary>
    public int SelectedIndex
    {
        get { return selectedIndex; }
        set
        {
            if (selectedIndex != value)
            {
                selectedIndex = value;
                OnPropertyChanged(nameof(SelectedIndex));

                AccountTypeUrl = accountTypesList[selectedIndex].accountTypeURL;
                PlanName = accountTypesList[selectedIndex].accountType;
                PlanID = accountTypesList[selectedIndex].accountTypeID;
            }
        }
    }

    /// <summary>
    /// Each read of these expression-bodied properties builds a new Command instance that wraps the
    /// async method.
    /// </summary>
    public ICommand GetAccountTypesCommand => new Command(async () => await GetAccountTypes());

    public ICommand NavigateURLCommand => new Command(async () => await NavigateToWebsiteInfoPage());

    public ICommand NextPageCommand => new Command(async () => await PageTwo());

    /// <summary>
    /// The list is replaced only when the call succeeds and returns at least one plan. A failure
    /// status or an empty list leaves the earlier list in place with no message, an exception goes
    /// to CrashError, and the loader is hidden in finally in every case.
    /// </summary>
    async Task GetAccountTypes()
    {
        try
        {
            ShowLoading("Loading...");

            TollingAccountTypesResponse response = await _api.Tolling_GetAccountTypes();
            if (response.status.success)
            {
                if (response.accountTypes.Count > 0)
                {
                    // The list must be assigned before SelectedIndex, because the setter reads
                    // accountTypesList. If the index is already 0 from an earlier load, the
                    // equality guard skips the setter body, so PlanName and PlanID keep the values
                    // taken from the old list.
                    AccountTypesList = response.accountTypes;
                    SelectedIndex = 0;
                }
            }

        }
        catch (Exception Ex)
        {
            CrashError(Ex);
        }
        finally
        {
            HideLoading();
        }
    }

    /// <summary>
    /// Opens the configured tolling plans info address in the system-preferred browser with its
    /// title bar hidden.
    /// </summary>
    public async Task NavigateToWebsiteInfoPage()
    {
        var url = Settings.TollingPlansInfoURI;
        BrowserLaunchOptions options = new BrowserLaunchOptions()
        {
            TitleMode = BrowserTitleMode.Hide,
            LaunchMode = BrowserLaunchMode.SystemPreferred
        };

        await Browser.OpenAsync(url, options);
    }


    /// <summary>
    /// Awaits the account details and then the vehicle classes one after the other. The panels
    /// switch only after both calls finish, so the second panel opens with whatever those calls
    /// filled in.
    /// </summary>
    async Task PageTwo()
    {
        await GetAccountDetails();
        await GetVehicleClasses();

        ShowPageOne = false;
        ShowPageTwo = true;
    }

    /// <summary>
    /// This is a read-only pass-through of a setting and raises no change notification, so the view
    /// reads it only when it binds.
    /// </summary>
    public bool ShowEVTollingControls
    {
        get { return Settings.EVTollingShow; }
    }

    private string vehicleRegistration = "";

    public string VehicleRegistration
    {
        get { return vehicleRegistration; }
        set { SetProperty(ref vehicleRegistration, value); }
    }

    private List<TollingVehicleTypes> vehicleClasses = new List<TollingVehicleTypes>();

    public List<TollingVehicleTypes> VehicleClasses
    {
        get { return vehicleClasses; }
        set { SetProperty(ref vehicleClasses, value); }
    }

    private int selectedIndexVehicleClass = -1;

    /// <summary>
    /// Follows the same pattern as SelectedIndex: it needs a valid index into vehicleClasses and
    /// copies the class ID and description into VehicleClassID and VehicleClassName.
    /// </summary>
    public int SelectedIndexVehicleClass
    {
        get { return selectedIndexVehicleClass; }
        set
        {
            if (selectedIndexVehicleClass != value)
            {
                selectedIndexVehicleClass = value;
                OnPropertyChanged(nameof(SelectedIndexVehicleClass));

                VehicleClassID = vehicleClasses[selectedIndexVehicleClass].vehicleClassID;
                VehicleClassName = vehicleClasses[selectedIndexVehicleClass].vehicleDescription;
            }
        }
    }

    private List<EVClassification> evClasses = new List<EVClassification>();

    public List<EVClassification> EVClasses
    {
        get { return evClasses; }
        set { SetProperty(ref evClasses, value); }
    }

    private int selectedEVClassIndex = -1;

    public int SelectedEVClassIndex
    {
        get { return selectedEVClassIndex; }
        set
        {
            if (selectedEVClassIndex != value)
            {
                selectedEVClassIndex = value;
                OnPropertyChanged(nameof(SelectedEVClassIndex));
            }
        }
    }

    private bool acceptEVTermsConditions = false;

    public bool AcceptEVTermsConditions
    {
        get { return acceptEVTermsConditions; }
        set { SetProperty(ref acceptEVTermsConditions, value); }
    }

    /// <summary>
    /// Starts as an empty object, so IsValid can read its fields even if account details never
    /// loaded.
    /// </summary>
    private ContactDetails contactDetails = new ContactDetails();

    public ContactDetails ContactDetails
    {
        get { return contactDetails; }
        set { SetProperty(ref contactDetails, value); }
    }

    private bool showMarketing;

    public bool ShowMarketing
    {
        get { return showMarketing; }
        set { SetProperty(ref showMarketing, value); }
    }

    private bool isOffStreetParking = false;

    public bool IsOffStreetParking
    {
        get { return isOffStreetParking; }
        set { SetProperty(ref isOffStreetParking, value); }
    }

    private bool showOffStreetParking;

    public bool ShowOffStreetParking
    {
        get { return showOffStreetParking; }
        set { SetProperty(ref showOffStreetParking, value); }
    }


    /// <summary>
    /// These are plain auto-properties with no change notification. VehicleClassID stays 0 until a
    /// class is selected, and IsValid treats 0 as no selection.
    /// </summary>
    public int VehicleClassID { get; set; }
    public string VehicleClassName { get; set; }
    public int AccountPaymentTypeID { get; set; }

    public ICommand GetVehicleClassesCommand => new Command(async () => await GetVehicleClasses());
    public ICommand GetAccountDetailsCommand => new Command(async () => await GetAccountDetails());
    public ICommand FinalPageCommand => new Command(async () => await PageThree());

    public ICommand ShowEVTermsConditionsCommand => new Command(async () => await NavigateToEVTermsAndConditionsPage());
    public ICommand BackToOnePageCommand => new Command(async () => await PageBackToOne());

    /// <summary>
    /// Unlike GetAccountTypes, a failure status here shows the server's message in a popup. An
    /// empty class list is still ignored without a message.
    /// </summary>
    async Task GetVehicleClasses()
    {
        try
        {
            ShowLoading("Loading...");

            TollingVehicleTypesResponse response = await _api.Tolling_GetVehicleTypes();
            if (response.status.success)
            {
                if (response.classes.Count > 0)
                {
                    VehicleClasses = response.classes;
                    SelectedIndexVehicleClass = 0;
                }
            }
            else
            {
                ShowTimedPopupError(response.status.response, true);
            }

        }
        catch (Exception Ex)
        {
            CrashError(Ex);
        }
        finally
        {
            HideLoading();
        }
    }

    async Task PageBackToOne()
    {
        ShowPageOne = true;
        ShowPageTwo = false;
    }


    /// <summary>
    /// Uses a new AccountDetailsViewModel to fetch the account. On success it copies the payment
    /// type ID and, when present, the contact details. Null contact details keep the object already
    /// held, and there is no loader or exception handling in this method.
    /// </summary>
    async Task GetAccountDetails()
    {
        AccountDetailsViewModel model = new AccountDetailsViewModel();

        LoginResponse _account = await model.GetAccountDetails();

        if (_account.status.success)
        {
            AccountPaymentTypeID = _account.details.paymentInfo.paymentTypeID;
            if (_account.details.contactDetails != null)
            {
                ContactDetails = _account.details.contactDetails;
            }
        }

    }

    /// <summary>
    /// Opens the EV terms and conditions address in the same way as the plans info page.
    /// </summary>
    public async Task NavigateToEVTermsAndConditionsPage()
    {
        var url = Settings.EVTollingTermsAndConditionsURI;
        BrowserLaunchOptions options = new BrowserLaunchOptions()
        {
            TitleMode = BrowserTitleMode.Hide,
            LaunchMode = BrowserLaunchMode.SystemPreferred
        };

        await Browser.OpenAsync(url, options);
    }

    /// <summary>
    /// Builds the declaration from the selected EV class and the typed registration, with an empty
    /// serial number. On an exception the method returns the freshly constructed RCResponse instead
    /// of a server reply.
    /// </summary>
    async Task<RCResponse> DeclareEV()
    {
        RCResponse response = new RCResponse();

        try
        {
            TollTagEVDeclarationRequest data = new TollTagEVDeclarationRequest
            {
                evClassID = evClasses[selectedEVClassIndex].evClassID,
                serialNumber = "",
                vrn = vehicleRegistration,
            };

            response = await _api.Tolling_EV_Update(data);
            if (!response.success)
            {
                ShowTimedPopupError(response.response, true);
            }
        }
        catch (Exception Ex)
        {
            CrashError(Ex);
        }

        return response;
    }

    /// <summary>
    /// Returns a newly constructed response if the call throws, so the caller always gets an object
    /// back.
    /// </summary>
    async Task<EVClassTypesResponse> GetEVVehiceClasses()
    {
        EVClassTypesResponse response = new EVClassTypesResponse();

        try
        {
            response = await _api.Tolling_EV_Classes();
        }
        catch (Exception Ex)
        {
            CrashError(Ex);
        }

        return response;
    }

    /// <summary>
    /// Replaces EVClasses only when the response holds at least one class type, and it does not
    /// look at a status.
    /// </summary>
    async Task PopulateEVClasses()
    {
        var response = await GetEVVehiceClasses();

        if (response.classTypes.Count > 0)
        {
            EVClasses = response.classTypes;
        }
    }



    async Task PageThree()
    {
        if (!IsValid()) return;

        // The registration is uppercased and then trimmed, for example " ab12 cde " becomes "AB12
        // CDE". All other values are passed exactly as they stand at this moment.
        var page = new OrderTollTagThreePage(PlanName, PlanID, ContactDetails, VehicleRegistration.ToUpper().Trim(),  VehicleClassID, VehicleClassName, IsOffStreetParking,  AcceptEVTermsConditions, AccountPaymentTypeID);
        await Navigation.PushAsync(page);
    }

    /// <summary>
    /// Runs the checks in a fixed order and stops at the first failure, so only one popup appears.
    /// For example, a missing registration is reported even when the name is also empty. A
    /// registration made only of spaces passes, because IsNullOrEmpty does not trim.
    /// </summary>
    public bool IsValid()
    {
        if (string.IsNullOrEmpty(vehicleRegistration))
        {
            ShowTimedPopupError("Vehicle registration is required.", true);
            return false;
        }

        if (string.IsNullOrEmpty(ContactDetails.firstName))
        {
            ShowTimedPopupError("first name is required.", true);
            return false;
        }

        if (string.IsNullOrEmpty(ContactDetails.lastName))
        {
            ShowTimedPopupError("last name is required.", true);
            return false;
        }

        if (string.IsNullOrEmpty(ContactDetails.addressLine1))
        {
            ShowTimedPopupError("address is required", true);
            return false;
        }

        if (VehicleClassID == 0)
        {
            ShowTimedPopupError("Please select a Vehicle Class", true);
            return false;
        }
        return true;
    }

}
