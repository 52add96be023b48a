/*
 * Runs the second step of buying a parking permit. On page load it fetches every permit purchase
 * option from the REST service. It keeps the options whose type matches selectedPermitTypeID as
 * duration choices and preselects the first zone and duration. Choosing a duration looks the full
 * option up again by its userPermitOptionID to refresh Price. NextPage checks the choices and the
 * email, then pushes ParkingPermitPageThree with vrn, the option id, the zone id, the email and
 * the price. This class reads vrn, selectedPermitTypeID and zonesList but does not assign them, so
 * whoever creates it must set them before the page loads or moves on.
 */
using System.Windows.Input;
using CalraRa.Models;
using CalraRa.Service;

namespace CalraRa.ViewModels
{
    internal class ParkingPermitPageTwoViewModel : ViewModelBase
    {
        #region Properties

        /// <summary>
        /// -1 means nothing is chosen yet, and IsValid rejects that value for both indexes.
        /// </summary>
        private int selectedZoneIndex = -1;
        private int selectedDurationIndex = -1;
        private string email;
        private decimal price;
        /// <summary>
        /// Holds the labels shown as duration choices. SelectedDurationIndex indexes into this
        /// list, and each entry carries the option id used to find the full option and its price.
        /// </summary>
        private List<PermitDurationCustom> permitDurations = new List<PermitDurationCustom>();
        private IRestService _api;
        public int SelectedZoneIndex
        {
            get => selectedZoneIndex;
            set
            {
                if (selectedZoneIndex != value)
                {
                    selectedZoneIndex = value;
                    OnPropertyChanged(nameof(SelectedZoneIndex));
                }
            }
        }

        public int SelectedDurationIndex
        {
            get => selectedDurationIndex;
            set
            {
                if (selectedDurationIndex != value)
                {
                    selectedDurationIndex = value;
                    OnPropertyChanged(nameof(SelectedDurationIndex));
                    // Every real change of duration reprices at once, so setting this to 0 on load
                    // produces the first price.
                    UpdatePrice();
                }
            }
        }

        public string Email
        {
            get => email;
            set => SetProperty(ref email, value, nameof(Email));
        }

        public decimal Price
        {
            get => price;
            set => SetProperty(ref price, value, nameof(Price));
        }

        public List<PermitDurationCustom> PermitDurations
        {
            get => permitDurations;
            set => SetProperty(ref permitDurations, value, nameof(PermitDurations));
        }

        /// <summary>
        /// Holds the whole unfiltered option list from the last successful load, which
        /// ReturnSpecifiedPermitOption searches.
        /// </summary>
        List<PermitPurchaseOption> permitPurchaseOptions { get; set; }
        public string vrn { get; set; }
        public int selectedPermitTypeID { get; set; }
        public List<Zone> zonesList { get; set; }
        #endregion
        public ParkingPermitPageTwoViewModel(Microsoft.Maui.Controls.INavigation navigation) : base(navigation)
        {
            Title = K.title_ParkingPermit;

            _api = ServiceHelper.GetService<IRestService>();
        }

        private async Task<PermitPurchaseOptionResponse> GetPermitPurchaseOptions()
        {
            var output = new PermitPurchaseOptionResponse();
            try
            {
                // If the call throws, the error is reported and the freshly built empty response
                // is returned instead.
                output = await _api.Parking_Permit_PermitPurchaseOptions();
            }
            catch (Exception ex)
            {
                CrashError(ex);
            }
            return output;
        }

        public ICommand InitCommand
        {
            get
            {
                return new Microsoft.Maui.Controls.Command(async () =>
                {
                    await OnPageLoad();
                });
            }
        }
        public async Task OnPageLoad()
        {
            ShowLoading("Loading...");

            var r = await GetPermitPurchaseOptions();
            if (r.status.success)
            {
                Email = Settings.EncryptedEmailAddress;
                // Order matters here: the durations must exist before SelectedDurationIndex is
                // set, because its setter calls UpdatePrice, which indexes PermitDurations. For
                // example, with three matching options, PermitDurations gets three entries and
                // index 0 prices the first one.
                permitPurchaseOptions = r.list;
                PopulateDurations(r.list);
                SelectedZoneIndex = 0;
                SelectedDurationIndex = 0;
            }
            else
            {
                ShowTimedPopupError(r.status.response, true);
            }

            HideLoading();
        }

        /// <summary>
        /// Turns the selected duration into its full option by reading the option id from
        /// PermitDurations and taking the first option with that id. Before any load it returns a
        /// new empty option, and FirstOrDefault yields null when no id matches.
        /// </summary>
        private PermitPurchaseOption ReturnSpecifiedPermitOption()
        {
            var selectedPermitOption = new PermitPurchaseOption();
            if (permitPurchaseOptions is not null && permitPurchaseOptions.Count > 0)
            {
                var selectedPermitOptionID = PermitDurations[SelectedDurationIndex].userPermitOptionID;
                selectedPermitOption = permitPurchaseOptions.Where(x => x.userPermitOptionID.Equals(selectedPermitOptionID)).FirstOrDefault();
            }
            return selectedPermitOption;
        }

        private void UpdatePrice()
        {
            var opt = ReturnSpecifiedPermitOption();
            if (opt != null)
            {
                Price = opt.price;
            }
        }

        private void PopulateDurations(List<PermitPurchaseOption> list)
        {
            var durations = new List<PermitDurationCustom>();
            // Filters by permit type. Options of types 1, 1 and 2 with selectedPermitTypeID 1 give
            // two duration entries.
            var selectedPermitOption = list.Where(x => x.type.permitTypeID.Equals(selectedPermitTypeID)).ToList();
            foreach (var item in selectedPermitOption)
            {
                var duration = new PermitDurationCustom();
                // Builds the label from the duration number, a space and the duration type text,
                // so duration 6 with type text X becomes "6 X".
                duration.userPermitDurationType = "" + item.duration + " " + item.durationType.userPermitDurationType;
                duration.userPermitOptionID = item.userPermitOptionID;
                durations.Add(duration);
            }
            PermitDurations = durations;
        }

        public ICommand NextPageCommand
        {
            get
            {
                return new Microsoft.Maui.Controls.Command(async () =>
                {
                    await NextPage();
                });
            }
        }

        private async Task NextPage()
        {
            if (!IsValid())
            {
                return;
            }

            // The zone id comes from zonesList at SelectedZoneIndex, and the email and price are
            // taken from their backing fields.
            var page = new ParkingPermitPageThree(vrn, ReturnSpecifiedPermitOption().userPermitOptionID, zonesList[SelectedZoneIndex].zoneID, email, price);
            await Navigation.PushAsync(page);
        }

        /// <summary>
        /// Checks zone, then duration, then email. The first failure shows its popup and returns
        /// false.
        /// </summary>
        public bool IsValid()
        {
            if (selectedZoneIndex == -1)
            {
                ShowTimedPopupError("Please select permit zone", true);
                return false;
            }
            if (selectedDurationIndex == -1)
            {
                ShowTimedPopupError("Please select permit duration", true);
                return false;
            }
            if (string.IsNullOrEmpty(email))
            {
                ShowTimedPopupError("Please provide an email address, we will send the permit receipt to this address", true);
                return false;
            }
            return true;
        }
    }
}
