/*
 * Fetches the current parking sessions from the REST service and shows them through
 * ParkingStatusCollection, while IsParked and IsNotParked switch the view between the list and a
 * message. The command runs OnPageLoad, which shows a loading indicator, empties the collection,
 * fetches and hides the indicator. When the call succeeds with no sessions, or the service reports
 * failure, the server's response text goes to NotParkedMessage. Exceptions are passed to
 * CrashError.
 */
using MvvmHelpers;
using CalraRa.Models;
using CalraRa.ResponseModels;
using CalraRa.Service;
using System.Collections.Specialized;
using System.Windows.Input;

namespace CalraRa.ViewModels
{
    public class ParkingStatusViewModel : ViewModelBase
    {
        #region Properties
        private bool isParked;
        private string notParkedMessage;
        private bool isRefreshing;
        private IRestService _api;
        public ObservableRangeCollection<ParkedDetails> ParkingStatusCollection { get; set; } = new ObservableRangeCollection<ParkedDetails>();

        public string NotParkedMessage
        {
            get { return notParkedMessage; }
            set { SetProperty(ref notParkedMessage, value, nameof(NotParkedMessage)); }
        }

        public bool IsParked
        {
            get { return isParked; }
            set
            {
                // IsNotParked reads the same field, so a real change to IsParked must also notify
                // IsNotParked.
                if (SetProperty(ref isParked, value, nameof(IsParked)))
                    OnPropertyChanged(nameof(IsNotParked));
            }
        }

        public bool IsNotParked
        {
            get { return !isParked; }
            // Stores the inverse in the shared isParked field but raises change only for
            // IsNotParked.
            set { SetProperty(ref isParked, !value, nameof(IsNotParked)); }
        }

        /// <summary>
        /// IsBusy is backed by the field named isRefreshing.
        /// </summary>
        public bool IsBusy
        {
            get { return isRefreshing; }
            set { SetProperty(ref isRefreshing, value, nameof(IsBusy)); }
        }
        #endregion
        #region Constructor

        /// <summary>
        /// Passes no navigation, so this view model cannot push pages itself.
        /// </summary>
        public ParkingStatusViewModel() : base(null)
        {
            _api = ServiceHelper.GetService<IRestService>();
        }

        public ICommand GetParkingStatusCommand
        {
            get
            {
                return new Microsoft.Maui.Controls.Command(async () =>
                {
                    await OnPageLoad();
                });
            }
        }

        #endregion

        public async Task GetParkingStatusList()
        {
            try
            {
                ParkingStatusResponse list = await _api.Parking_GetParkingStatusList();
                if (list.status.success)
                {
                    ParkingStatusCollection.Clear();
                    // Parked status comes from the count alone: one or more sessions means parked.
                    IsParked = list.parked.Count > 0;
                    if (IsParked)
                    {
                        // Adding the whole batch with the Add action raises a single collection
                        // change instead of one per item.
                        ParkingStatusCollection.AddRange(list.parked, NotifyCollectionChangedAction.Add);
                    }
                    else
                    {
                        NotParkedMessage = list.status.response;
                    }
                }
                else
                {
                    // On a failed status only the message is set, and IsParked keeps its previous
                    // value.
                    NotParkedMessage = list.status.response;
                }
            }
            catch (Exception ex)
            {
                CrashError(ex);
            }
        }

        public async Task OnPageLoad()
        {
            ShowLoading("Loading...");
            ParkingStatusCollection.Clear();
            await GetParkingStatusList();
            HideLoading();
        }
    }
}
