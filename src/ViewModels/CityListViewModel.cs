/*
 * Loads parking areas for a city picker by merging the service's own cities with hub merchants
 * into AreasCollection, and separately loads a plain city list into Cities. GetAllAreasIncludeHUB
 * runs on page load and on refresh. It fetches the own cities first and asks the hub only when
 * that succeeds. Hub merchants are turned into cities by id and name, and each is added only when
 * no listed city has the same name. GetParkingCities fills Cities and the title. The helpers catch
 * their own exceptions and return a response object, with errors shown as popups or crash reports.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Dispatching;
using MvvmHelpers;
using CalraRa.Models;
using CalraRa.Service;
using CalraRa.ResponseModels;
using CalraRa.Shared.HubModels;
using CalraRa.Shared.HubModels.Response;
using CalraRa.Service.Interfaces;


namespace CalraRa.ViewModels
{
    public class CityListViewModel : ViewModelBase
    {
        private readonly IDispatcher dispatcherProvider;
        public CityListViewModel(INavigation navigation, IDispatcher dispatcher) : base(navigation)
        {
            Title = K.title_CitiesPage;
            this.dispatcherProvider = dispatcher;
            _api = ServiceHelper.GetService<IRestService>();
            _hub = ServiceHelper.GetService<IHubService>();
        }

        private IRestService _api;
        private IHubService _hub;

        public MvvmHelpers.ObservableRangeCollection<CustomCity> AreasCollection { get; set; } = new MvvmHelpers.ObservableRangeCollection<CustomCity>();
        public ICommand GetCitiesCommand => new Command(async () => await GetParkingCities());
        public MvvmHelpers.ObservableRangeCollection<City> Cities { get; set; } = new MvvmHelpers.ObservableRangeCollection<City>();
        public ICommand GetParkingAreasRefreshCommand => new Command(async () => await GetAllAreasIncludeHUB());

        public ICommand OnPageLoadCommand => new Command(async () => await GetAllAreasIncludeHUB());


        private async Task GetAllAreasIncludeHUB()
        {
            try
            {
                ShowLoading();


                List<CustomCity> masterList = new List<CustomCity>();

                //get calrara cities
                ParkingCitiesResponse pr = await this.GetParkingCitiesCalraRa();
                if (pr.status.success)
                {
                    foreach (City item in pr.cities)
                    {
                        masterList.Add(new CustomCity(item));
                    }

                    //get hub cities
                    HubMerchantListResponse hr = await this.GetParkingCitiesHub();
                    if (hr.status.success)
                    {
                        bool loopflag = true;
                        foreach (HubMerchant item in hr.merchants)
                        {
                            // Each merchant becomes a city whose id is the merchant id and whose
                            // name is the merchant name.
                            CustomCity newCity = new CustomCity(new City(_cityID: item.merchantID, item.merchantName), loopflag);

                            bool found = false;
                            foreach (CustomCity masterItem in masterList)
                            {
                                // Names match case-insensitively after trimming. masterList
                                // already holds hub cities added earlier, so a merchant repeating
                                // an earlier merchant's name is skipped as well.
                                if (masterItem.City.city.ToLowerInvariant().Trim() == newCity.City.city.ToLowerInvariant().Trim())
                                {
                                    found = true;
                                    break;
                                }
                            }

                            if(found == false)
                            {
                                masterList.Add(newCity);
                            }
                        }
                    }
                }

                // An empty result leaves the previous collection as it was.
                if(masterList.Count > 0)
                {
                    // Sorted by name with the default string comparison: own cities Dublin and
                    // Cork plus hub merchants "cork " and Galway give Cork, Dublin, Galway.
                    AreasCollection.ReplaceRange(masterList.OrderBy(x => x.City.city).ToList());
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

        private async Task GetParkingCities()
        {
            try
            {
                ShowLoading();

                ParkingCitiesResponse r = await _api.Parking_GetParkingCitiesForCountry(countryID: "3");
                if (r.status.success)
                {
                    if (r.cities.Count > 0)
                    {
                        List<City> ls = r.cities;

                        // When a city is selected it moves to the front and the rest keep their
                        // order: with SelectedCityID 12, ids 4, 12, 9 become 12, 4, 9.
                        if (Settings.SelectedCityID > 0)
                        {
                            ls = r.cities.OrderByDescending(x => x.cityID.Equals(Settings.SelectedCityID)).ToList();
                        }

                       

                        Cities.ReplaceRange(ls);
                    }
                }
                else
                {
                    ShowTimedPopupError(r.status.response);
                }

                // The title is set after both branches, so after a failure it shows the count of
                // whatever Cities already held.
                Title = $"{K.title_CitiesPage} ({Cities.Count})";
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

        private async Task<HubMerchantListResponse> GetParkingCitiesHub()
        {
            HubMerchantListResponse r = new HubMerchantListResponse();
            try
            {
                // With hub zones turned off, no request is made and the new empty response is
                // returned.
                if (Settings.ShowHubZonesInThisApp())
                {
                    r = await _hub.MerchantListAll();
                }

            }
            catch (Exception ex)
            {
                CrashError(ex);
            }
            return r;
        }

        private async Task<ParkingCitiesResponse> GetParkingCitiesCalraRa()
        {
            ParkingCitiesResponse r = new ParkingCitiesResponse();
            try
            {
                r = await _api.Parking_GetParkingCitiesForCountry(countryID: "3");
                if (r.status.success)
                {
                    return r;
                }
                else
                {
                    // On failure the popup is shown here, but the response is still returned, so
                    // the caller checks status.success itself.
                    ShowTimedPopupError(r.status.response);
                }

            }
            catch (Exception ex)
            {
                CrashError(ex);
            }
            return r;
        }

    }
}
