/*
 * Drives the detail screen for one toll tag. From here the user can edit its registration and
 * vehicle class, add, deactivate or reactivate off-street car park access, and declare an EV
 * class. Every request reads its serial number and registration from the tag passed to the
 * constructor, and the constructor sets the access buttons from that tag once. Vehicle classes and
 * EV classes are loaded on demand into lists, and SelectedIndex and SelectedEVClassIndex track the
 * picker positions in them. Each change request wraps its API call in a loading overlay, shows the
 * server's response text, and pops back one page when it succeeds.
 */
using System.Windows.Input;
using Microsoft.Maui.Controls;
using CalraRa.Models;

namespace CalraRa.ViewModels
{
    public class ManageTollTagsDetailViewModel : ViewModelBase
    {
        /// <summary>
        /// Replaced by the constructor. Every request in this class reads serialNumber and vrn from
        /// TollTag.tollTag.tagDetails.
        /// </summary>
        CustomTollTagView tolltag = new CustomTollTagView();
        public CustomTollTagView TollTag
        {
            get { return tolltag; }
            set { SetProperty(ref tolltag, value); }
        }

        /// <summary>
        /// Filled by GetVehicleClasses. UpdateTag takes the class ID at SelectedIndex from this
        /// list.
        /// </summary>
        List<TollingVehicleTypes> vehicleClasses = new List<TollingVehicleTypes>();
        public List<TollingVehicleTypes> VehicleClasses
        {
            get { return vehicleClasses; }
            set { SetProperty(ref vehicleClasses, value); }
        }

        List<EVClassification> evClasses = new List<EVClassification>();
        public List<EVClassification> EVClasses
        {
            get { return evClasses; }
            set { SetProperty(ref evClasses, value); }
        }

        //carpark access
        public bool ShowCarParkAccessControls
        {
            // Evaluated on every read, with no change notification. It is true only when the
            // app-control settings enable on_parking_offstreet_tag and ShowCarParkAccessInThisApp
            // also returns true.
            get
            {
                var b = Settings.ShowCarParkAccessInThisApp();
                var apps = Settings.DeserializeAndReturnAppControlSettingsResponse();
                if(!apps.appSettings.on_parking_offstreet_tag)
                {
                    return false;
                }                
                return b;
            }
        }

        string tagFeeNotice = string.Empty;
        /// <summary>
        /// Reads Settings.EVTollingShow directly on each access; there is no backing field or
        /// notification.
        /// </summary>
        public bool ShowEVTollingControls
        {
            get 
            {
                return Settings.EVTollingShow;
            }
        }

        /// <summary>
        /// Comes straight from Settings and has no setter, so this class never raises a change for
        /// it.
        /// </summary>
        public string TagFeeNotice
        {
            get
            {
                return Settings.AccessTagMonthlyFeeNotice;

            }
           
        }

        /// <summary>
        /// Set by ShowTagAccessControls to "Active" or "Not Active".
        /// </summary>
        string tagAccessStatusTxt = "";
        public string TagAccessStatusTxt
        {
            get { return tagAccessStatusTxt; }
            set { SetProperty(ref tagAccessStatusTxt, value); }
        }

        /// <summary>
        /// Set by GetAssignedEVTags when this tag's serial number appears among the EV-assigned
        /// tags.
        /// </summary>
        bool evApproved = false;
        public bool EVApproved
        {
            get { return evApproved; }
            set { SetProperty(ref evApproved, value); }
        }

        /// <summary>
        /// ShowDeactivate, ShowAddAccess and ShowActivate are set together by
        /// ShowTagAccessControls, so exactly one of them is true.
        /// </summary>
        bool showDeactivate;
        public bool ShowDeactivate
        {
            get { return showDeactivate; }
            set { SetProperty(ref showDeactivate, value); }
        }

        bool showAddAccess;
        public bool ShowAddAccess
        {
            get { return showAddAccess; }
            set { SetProperty(ref showAddAccess, value); }
        }

        bool showActivate;
        public bool ShowActivate
        {
            get { return showActivate; }
            set { SetProperty(ref showActivate, value); }
        }

        /// <summary>
        /// Starts at -1, meaning no vehicle class is selected. The setter raises PropertyChanged
        /// only when the index actually changes.
        /// </summary>
        int selectedIndex = -1;
        public int SelectedIndex
        {
            get { return selectedIndex; }
            set
            {
                if (selectedIndex != value)
                {
                    selectedIndex = value;
                    OnPropertyChanged(nameof(SelectedIndex));
                }
            }
        }

        /// <summary>
        /// Same -1 start and change check as SelectedIndex, but indexing EVClasses. UpdateEV
        /// rejects any value outside that list.
        /// </summary>
        int selectedEVClassIndex = -1;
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


        readonly IRestService _api;
        /// <summary>
        /// Title shows the tag's registration; for example, a vrn of ABC123 gives
        /// "TollTag(ABC123)". The access buttons are decided here from the passed tag and are not
        /// recomputed anywhere else in this class.
        /// </summary>
        public ManageTollTagsDetailViewModel(INavigation navigation, CustomTollTagView tollTag) : base(navigation)
        {
            _api = CalraRa.Service.ServiceHelper.GetService<IRestService>();
            TollTag = tollTag;
            Title = $"TollTag({tollTag.tollTag.tagDetails.vrn})";
            ShowTagAccessControls();
        }

        /// <summary>
        /// Each command getter returns a new Command that awaits the matching method.
        /// </summary>
        public ICommand UpdateTagCommand => new Command(async () => await UpdateTag());
        public ICommand GetVehicleClassesCommand => new Command(async () => await GetVehicleClasses());
        public ICommand AddTagAccessCommand => new Command(async () => await AddTagAccess());
        public ICommand DeactivateTagAccessCommand => new Command(async () => await DeactivateTagAccess());
        public ICommand ActivateTagAccessCommand => new Command(async () => await ActivateTagAccess());
        public ICommand UpdateEVCommand => new Command(async () => await UpdateEV());
        public ICommand ShowCarParkAccessTagIntroPageCommand => new Command(async () => await ShowCarParkAccessTagIntroPage());

        /// <summary>
        /// Opens the intro page modally, passing the info text held in
        /// Settings.CarParkAccessTAGInfo.
        /// </summary>
        private async Task ShowCarParkAccessTagIntroPage()
        {
            var promptmsg = Settings.CarParkAccessTAGInfo;
            await Navigation.PushModalAsync(new CarParkAccessIntroPage(promptmsg));
        }

        /// <summary>
        /// Borrows an ActivateTollTagViewModel on the same Navigation to load the class list, then
        /// preselects the tag's current class. With classes A, B and C and a tag in class B,
        /// SelectedIndex becomes 1. If the tag's class is not in the list, FindIndex gives -1. An
        /// empty list leaves both the previous list and the selection unchanged.
        /// </summary>
        public async Task GetVehicleClasses()
        {
            var model = new ViewModels.ActivateTollTagViewModel(Navigation);
            await model.GetVehicleClasses();
            if (model.VehicleClasses.Count > 0)
            {
                VehicleClasses = model.VehicleClasses;
                //find index
                SelectedIndex = model.VehicleClasses.FindIndex(X => X.vehicleClassID.Equals(TollTag.tollTag.tagDetails.vehicleClassID));
            }
        }


        /// <summary>
        /// Validation runs before the overlay is shown, so a missing registration returns without
        /// any loading state to undo.
        /// </summary>
        async Task UpdateTag()
        {
            if (!IsValid())
            {
                return;
            }

            try
            {
                // The request keeps the tag's serial number and takes the class ID from the
                // picker. It normalises the registration, so " abc123 " is sent as "ABC123", and
                // sends a null third-party reference as an empty string.
                ShowLoading("Updating...");
                //build model
                TollTagDetails tagDetails = new TollTagDetails(
                TollTag.tollTag.tagDetails.serialNumber,
                VehicleClasses[selectedIndex].vehicleClassID,
                TollTag.tollTag.tagDetails.vrn.Trim().ToUpper(),
                TollTag.tollTag.tagDetails.thirdPartyReference ?? ""
                );

                UpdateTollTagRequest UpdateTollTagRequest = new UpdateTollTagRequest { tollTagDetails = tagDetails };
                var results = await _api.Tolling_UpdateTollTag(UpdateTollTagRequest);
                // On success the page is popped. On failure the server's response text is shown
                // and the user stays on this page to retry.
                if (results.success)
                {
                    await Navigation.PopAsync();
                }
                else
                {
                    ShowTimedPopupError(results.response);
                }
            }
            catch (Exception ex)
            {
                CrashError(ex);
            }
            finally
            {
                // Placed in finally so the overlay is cleared after a success, a failure response
                // or an exception.
                HideLoading();
            }
        }


        /// <summary>
        /// Asks for confirmation first and sends nothing if the user picks No. The request carries
        /// only the tag's serial number. On success the server's message is shown as a success
        /// popup before returning to the previous page.
        /// </summary>
        public async Task AddTagAccess()
        {
            var msg = $"Are you sure you wish to add this tag({TollTag.tollTag.tagDetails.serialNumber}) for off street parking?";
            var x = await ConfirmDialog("Off Street Parking", msg, "Yes", "No");
            if (x)
            {
                try
                {
                    ShowLoading("Adding Off Street Access...");
                    AccessTagRequest accessTag = new AccessTagRequest
                    {
                        serialNumber = TollTag.tollTag.tagDetails.serialNumber
                    };

                    var results = await _api.Tolling_AddAccessTag(accessTag);
                    if (results.success)
                    {
                        ShowSuccessPopup(results.response);
                        await Navigation.PopAsync();
                    }
                    else
                    {
                        ShowTimedPopupError(results.response);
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
        }

        /// <summary>
        /// Same confirm, request and pop flow as AddTagAccess, but calling the deactivate endpoint.
        /// </summary>
        public async Task DeactivateTagAccess()
        {
            var msg = $"Are you sure you wish to deactivate this tag({TollTag.tollTag.tagDetails.serialNumber}) for off street parking? This can take up to 1 business day.";
            var x = await ConfirmDialog("Off Street Parking", msg, "Yes", "No");
            if (x)
            {
                try
                {
                    ShowLoading("Deactivating Off Street Parking...");
                    AccessTagRequest accessTag = new AccessTagRequest
                    {
                        serialNumber = TollTag.tollTag.tagDetails.serialNumber
                    };
                    var results = await _api.Tolling_DeactivateAccessTag(accessTag);
                    if (results.success)
                    {
                        ShowSuccessPopup(results.response);
                        await Navigation.PopAsync();
                    }
                    else
                    {
                        ShowTimedPopupError(results.response);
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
        }

        /// <summary>
        /// Same flow again; activation goes through the reactivate endpoint with the serial number.
        /// </summary>
        public async Task ActivateTagAccess()
        {
            var msg = $"Are you sure you wish to activate this tag({TollTag.tollTag.tagDetails.serialNumber}) for off street parking? This can take up to 1 business day.";
            var x = await ConfirmDialog("Off Street Parking", msg, "Yes", "No");
            if (x)
            {
                try
                {
                    ShowLoading("Activating Off Street Parking...");
                    AccessTagRequest accessTag = new AccessTagRequest
                    {
                        serialNumber = TollTag.tollTag.tagDetails.serialNumber
                    };
                    var results = await _api.Tolling_ReactivateAccessTag(accessTag);
                    if (results.success)
                    {
                        ShowSuccessPopup(results.response);
                        await Navigation.PopAsync();
                    }
                    else
                    {
                        ShowTimedPopupError(results.response);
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
        }


        /// <summary>
        /// If the call throws, the exception goes to CrashError and a default-constructed response
        /// is returned, so callers get a response object instead of an exception.
        /// </summary>
        async Task<EVAssignedVehiclesResponse> GetEVAssignedTags()
        {
            EVAssignedVehiclesResponse response = new();
            try
            {
                response = await _api.Tolling_EV_GetAssignedVehicles();
            }
            catch (Exception ex)
            {
                CrashError(ex);
            }
            return response;
        }

        /// <summary>
        /// The bounds check covers the initial -1 and any index left over from an earlier, longer
        /// EVClasses list; with three classes, only 0 to 2 pass. The request pairs the chosen
        /// evClassID with the tag's serial number and registration. The method returns the server's
        /// response when the call completes, or a new empty one when validation fails or the call
        /// throws.
        /// </summary>
        async Task<RCResponse> UpdateEV()
        {
            RCResponse response = new();
            if (selectedEVClassIndex < 0 || selectedEVClassIndex >= evClasses.Count)
            {
                ShowTimedPopupError("Please select an EV class");
                return response;
            }
            try
            {
                TollTagEVDeclarationRequest TollTagEVDeclarationRequest = new TollTagEVDeclarationRequest
                {
                    evClassID = evClasses[selectedEVClassIndex].evClassID,
                    serialNumber = TollTag.tollTag.tagDetails.serialNumber,
                    vrn = TollTag.tollTag.tagDetails.vrn,
                };
                response = await _api.Tolling_EV_Update(TollTagEVDeclarationRequest);
                if (response.success)
                {
                    ShowSuccessPopup(response.response);
                    await Navigation.PopAsync();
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
            return response;
        }

        /// <summary>
        /// As in GetEVAssignedTags, exceptions are reported and a default response is returned in
        /// their place.
        /// </summary>
        async Task<EVClassTypesResponse> GetEVVehiceClasses()
        {
            EVClassTypesResponse response = new();
            try
            {
                response = await _api.Tolling_EV_Classes();
            }
            catch (Exception ex)
            {
                CrashError(ex);
            }
            return response;
        }



        /// <summary>
        /// Matches this tag against the EV-assigned list by serial number. A match marks the tag
        /// approved and skips loading classes. Otherwise EVApproved is false and the EV class list
        /// is loaded for the user to pick from.
        /// </summary>
        public async Task GetAssignedEVTags()
        {
            ShowLoading("Loading...");

            var evassigenedtags = await GetEVAssignedTags();


            var vehicleTag = evassigenedtags.tags.FirstOrDefault(x => x.tagDetails.serialNumber.Equals(TollTag.tollTag.tagDetails.serialNumber));
            if (vehicleTag != null)
            {
                EVApproved = true;
            }
            else
            {
                EVApproved = false;
                await PopulateEVClasses();
            }
            HideLoading();
        }

        async Task PopulateEVClasses()
        {
            var response = await GetEVVehiceClasses();
            // Replaces EVClasses only when classes came back, so an empty response keeps the
            // existing list, and SelectedEVClassIndex still refers to it.
            if(response.classTypes.Count > 0)
            {
                EVClasses = response.classTypes;
            }
        }

        #region helpers
        /// <summary>
        /// Only a null or empty registration counts as missing; the vehicle class selection is not
        /// checked here.
        /// </summary>
        public bool IsValid()
        {
            if (string.IsNullOrEmpty(TollTag.tollTag.tagDetails.vrn))
            {
                ShowTimedPopupError("vehicle registration is required");
                return false;
            }
            return true;
        }
        /// <summary>
        /// Maps the tag's access state to the status text and one visible button. An active access
        /// tag offers deactivate, an inactive access tag offers activate, and a tag without access
        /// offers add.
        /// </summary>
        public void ShowTagAccessControls()
        {
            if (TollTag.isAccessTag)
            {
                if (TollTag.accessTagActive)
                {
                    TagAccessStatusTxt = "Active";
                    ShowDeactivate = true;
                    ShowAddAccess = false;
                    ShowActivate = false;
                }
                else
                {
                    TagAccessStatusTxt = "Not Active";
                    ShowDeactivate = false;
                    ShowAddAccess = false;
                    ShowActivate = true;
                }
            }
            else
            {
                TagAccessStatusTxt = "Not Active";
                ShowDeactivate = false;
                ShowAddAccess = true;
                ShowActivate = false;
            }
        }
        #endregion
    }
}
