/*
 * Loads the user's purchased parking permits into an observable collection and shows their count
 * in the title. OnPageLoad raises the loading and refreshing flags, awaits GetPermitList, writes
 * the count and then lowers both flags. GetPermitList replaces the collection on a non-empty
 * success. It clears the collection and sets ErrorMessage on an empty success, and on a failure
 * status it sets ErrorMessage but leaves the collection unchanged.
 */
using MvvmHelpers.Commands;
using CalraRa.Models;
using CalraRa.Service;

namespace CalraRa.ViewModels;

public class ParkingPermitListViewModel : ViewModelBase
{
    private string title;
    public string Title
    {
        // Returns an empty string while no title is set, so bindings never see null.
        get { return title ?? ""; }
        set { SetProperty(ref title, value); }
    }

    private string errorMessage;
    public string ErrorMessage
    {
        get { return errorMessage; }
        set { SetProperty(ref errorMessage, value); }
    }

    private bool isRefreshing;

    public bool IsRefreshing
    {
        get { return isRefreshing; }
        set { SetProperty(ref isRefreshing, value); }
    }

    private IRestService _api;

    public MvvmHelpers.ObservableRangeCollection<ParkedDetail> PermitCollection { get; set; } = new MvvmHelpers.ObservableRangeCollection<ParkedDetail>();

    /// <summary>
    /// Passes no navigation object to the base, and nothing in this model navigates.
    /// </summary>
    public ParkingPermitListViewModel() : base(null)
    {
        Title = K.title_ParkingPermits;
        _api = ServiceHelper.GetService<IRestService>();
    }

    public AsyncCommand GetPermitListCommand => new AsyncCommand(OnPageLoad);


    async Task<PermitPurchasedListResponse> GetPermitList()
    {
        PermitPurchasedListResponse response = new PermitPurchasedListResponse();

        try
        {
            response = await _api.Parking_Permit_GetPurchasedPermits();

            if (response.status.success)
            {
                // An empty list clears the earlier contents and shows the server message
                // instead.
                if (response.list.Count > 0)
                {
                    PermitCollection.ReplaceRange(response.list);
                }
                else
                {
                    PermitCollection.Clear();
                    ErrorMessage = response.status.response;
                }
            }
            else
            {
                ErrorMessage = response.status.response;
            }

        }
        catch (Exception Ex)
        {
            CrashError(Ex);
        }

        return response;
    }

    public async Task OnPageLoad()
    {
        ShowLoading("Loading...");
        IsRefreshing = true;

        await GetPermitList();

        // Counts whatever the collection holds after the fetch, for example "Parking Permits (3)",
        // and this replaces the constructor's title. After a failure the count still reflects the
        // earlier contents.
        Title = String.Format("Parking Permits ({0})", PermitCollection.Count);

        HideLoading();
        IsRefreshing = false;
    }

}
