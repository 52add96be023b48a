/*
 * Loads the user's completed reservations from IRestService and fills in each row's area name by
 * looking up every distinct area once. It then publishes the rows to the bindable reservations
 * collection. The title shows the row count, and with no rows the service's status message is
 * exposed for an empty-state view.
 */
using Acr.UserDialogs;
using MvvmHelpers;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;

namespace CalraRa.ViewModels;
using CalraRa.Service;
using CalraRa.Models;
using CalraRa.Models.Reservation;

public class ReservationHistoryViewModel : ViewModelBase
{

    #region properties
    private bool noReservationsFound;
    public bool NoReservationsFound
    {
        get { return noReservationsFound; }
        set { SetProperty(ref noReservationsFound, value); }
    }

    private string noReservationsFoundMessage = "";
    public string NoReservationsFoundMessage
    {
        get { return noReservationsFoundMessage; }
        set { SetProperty(ref noReservationsFoundMessage, value); }
    }

    /// <summary>
    /// Filled wholesale through ReplaceRange rather than item by item.
    /// </summary>
    public ObservableRangeCollection<ReservationOverview> reservations { get; } = new ObservableRangeCollection<ReservationOverview>();
    #endregion properties

    private IRestService _api;

    public ReservationHistoryViewModel(INavigation navigation) : base(navigation)
    {
        Title = AppConfig.title_ReservationHistory;
        _api = ServiceHelper.GetService<IRestService>();
    }
    #region services
    private ICommand getReservationsCommand;
    /// <summary>
    /// Unlike the per-read commands in the other view models, this one is created on first access
    /// and cached.
    /// </summary>
    public ICommand GetReservationsCommand => getReservationsCommand ??= new Command(async () => await GetReservatonHistory());
    #endregion services

    private async Task GetReservatonHistory()
    {
        try
        {
            ShowLoading("Loading...");
            var response = await _api.Reservations_GetCompletedReservationsOverview();
            // Area lookups are made only when there is at least one row.
            if (response.productsOverview.Count > 0)
            {
                var areasResponse = await GetAreas(response);
                reservations.ReplaceRange(areasResponse.productsOverview);
            }
            else
            {
                NoReservationsFound = true;
                NoReservationsFoundMessage = response.status.response;
            }
            // Uses the count as returned, so three rows give the configured title followed by "
            // (3)".
            Title = String.Format(AppConfig.title_ReservationHistory + " ({0})", response.productsOverview.Count);
        }
        catch (Exception ex)
        {
           CrashError(ex);
        }
        finally { HideLoading(); }
    }

    #region methods

    #region area names
    public async Task<CompletedReservationsResponse> GetAreas(CompletedReservationsResponse r)
    {
        // Distinct keeps lookups to one per area: rows in areas 5, 5 and 7 cause two requests, not
        // three.
        var uniqueRows = r.productsOverview.Select(x => x.areaID).Distinct();
        var responseMapped = await FetchAndPopulate(uniqueRows);
        foreach (var row in r.productsOverview)
        {
            // Rows whose area lookup failed get a null name through FirstOrDefault; the same
            // response object is changed in place and returned.
            row.areaName = responseMapped.areas.Where(x => x.areaID.Equals(row.areaID)).Select(y => y.areaName).FirstOrDefault();
        }
        return r;
    }

    private async Task<AreaProductList> FetchAndPopulate(IEnumerable<int> areaIDs)
    {
        var ar = new AreaDetailsResponse();
        var result = new AreaProductList();
        // Requests run one after another, and a failed status leaves that area out rather than
        // stopping the loop.
        foreach (var item in areaIDs)
        {
            ar = await _api.Reservation_GetAreaDetailsForArea(item);
            if (ar.status.success)
            {
                result.areas.Add(ar.details.area);
            }
        }
        return new AreaProductList(result.areas);
    }
    #endregion area names
    #endregion methods
}
