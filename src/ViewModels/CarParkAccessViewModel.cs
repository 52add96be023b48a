/*
 * Builds the user's vehicle list for car park access, pairing each vehicle with the locations its
 * plate is assigned to and, when it has any, with the account QR code image address. OnPageLoad
 * drives the flow: it fetches vehicles through GetVehicles, then the QR code, then the
 * assigned-location list, and merges them into ANPRCollection and the page title. Each fetch
 * helper catches its own exceptions; the location and QR helpers return a fresh response object
 * instead of throwing. AssignedAccessLocationList and HasCarParkAccess apply the same plate
 * matching to a single plate.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Microsoft.Maui.Controls;
using MvvmHelpers;
using CalraRa.Models;
using CalraRa.Service;
using CalraRa.Shared.Models.VehicleManagement;
using CalraRa.Shared.Models.VehicleManagement.Response;



namespace CalraRa.ViewModels
{
    public class CarParkAccessViewModel : ViewModelBase
    {
        private IRestService _api;

        public CarParkAccessViewModel() : base()
        {
            _api = ServiceHelper.GetService<IRestService>();
            // Starts hidden; only GetVehicles can turn it on.
            ShowNoVehiclesAddnewOneBtn = false;
        }

        public CarParkAccessViewModel(INavigation navigation) : base(navigation)
        {
            Title = "My Vehicles";
            _api = ServiceHelper.GetService<IRestService>();
            ShowNoVehiclesAddnewOneBtn = false;
        }

        public ObservableRangeCollection<CustomANPRView> ANPRCollection { get; } = new ObservableRangeCollection<CustomANPRView>();

        public ICommand ShowCarParkAccessANPRIntroPageCommand => new Command(async () => await ShowCarParkAccessANPRIntroPage());
        public ICommand GetVehiclesCommand => new Command(async () => await OnPageLoad());
        public ICommand NavigateAdditionalVehiclePageCommand => new Command(async () => await Navigation.PushAsync(new AdditionalVehicleAddPage()));
        public ICommand RefreshCommand => new Command(async () => await RefreshPageAsync());

        private bool showNoVehiclesAddnewOneBtn;
        public bool ShowNoVehiclesAddnewOneBtn
        {
            get => showNoVehiclesAddnewOneBtn;
            set { showNoVehiclesAddnewOneBtn = value; OnPropertyChanged(nameof(ShowNoVehiclesAddnewOneBtn)); }
        }

        private bool isRefreshing;

        public bool IsRefreshing
        {
            get
            {
                return isRefreshing;
            }

            set
            {
                isRefreshing = value;
                OnPropertyChanged(nameof(IsRefreshing));
            }
        }

        private async Task RefreshPageAsync()
        {
            // Drives the pull-to-refresh indicator around a full reload.
            IsRefreshing = true;
            await OnPageLoad();
            IsRefreshing = false;
        }

        public async Task<AdditionalVehicleListResponse> GetVehicles()
        {
            AdditionalVehicleListResponse vehicleListResponse = new AdditionalVehicleListResponse();

            ShowLoading();
            try
            {
                // The vehicle list comes from AdditionalVehicleVM, built with this page's
                // navigation, rather than from _api directly.
                AdditionalVehicleVM _vm = new AdditionalVehicleVM(Navigation);
                vehicleListResponse = await _vm.VehicleList();
                if(vehicleListResponse != null)
                {
                    // The add-vehicle button shows only for a successful response with no
                    // vehicles. A failed response sets it false, and a null response leaves it
                    // unchanged.
                    ShowNoVehiclesAddnewOneBtn = vehicleListResponse.status.success && vehicleListResponse.friends.Count == 0;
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
            return vehicleListResponse;
        }

        private async Task ShowCarParkAccessANPRIntroPage()
        {
            await Navigation.PushModalAsync(new CarParkAccessIntroPage(Settings.CarParkAccessANPRInfo));
        }


        ////////////////////api calls
        public async Task<OffStreetVelsaVelAssignedLocationResponse> GetCarParkAccessANPRList()
        {
            OffStreetVelsaVelAssignedLocationResponse r;
            try
            {
               r = await _api.VelsaVel_ActiveVRNList();
            }
            catch (Exception ex)
            {
                CrashError(ex);
                // A fresh response is returned in place of the exception, so callers go on to read
                // its status.
                r = new OffStreetVelsaVelAssignedLocationResponse();
            }
            return r;
        }

        public async Task<List<OffStreetVelsaVelLocationAssigned>> AssignedAccessLocationList(string thisVRN)
        {
            OffStreetVelsaVelAssignedLocationResponse r = await this.GetCarParkAccessANPRList();
            // Plates match case-insensitively after trimming, and then one entry is kept per
            // locations value. Example: for thisVRN "ab12", the entries ("AB12 ", X), ("ab12", X),
            // ("AB12", Y) and ("CD34", X) give two results: the first X entry and the Y entry.
            if(r.status.success && r.vrnLocationList.Count > 0)
            {
                //remove any duplicate locations assigned to this VRN
                return r.vrnLocationList.Where(p => p.vrn.ToLowerInvariant().Trim() == thisVRN.ToLowerInvariant().Trim()).GroupBy(p => p.locations).Select(grp => grp.FirstOrDefault()).ToList();
            }
            else
            {
                // A failed or empty service response gives an empty list, which HasCarParkAccess
                // reads as no access.
                return new List<OffStreetVelsaVelLocationAssigned>();
            }
        }

        public async Task<bool> HasCarParkAccess(string thisVRN)
        {
            List<OffStreetVelsaVelLocationAssigned> assignesLocations = await this.AssignedAccessLocationList(thisVRN);
            return assignesLocations.Count > 0;
        }



        public async Task<VelsaVelAPIQrCodeResponse> GetCarParkAccessANPRQRCode()
        {
            VelsaVelAPIQrCodeResponse r;
            try
            {
                r = await _api.VelsaVel_QRCode();
            }
            catch (Exception ex)
            {
                CrashError(ex);
                // The fallback carries a failed status instead of throwing, so the page load
                // continues past the QR fetch.
                r = new VelsaVelAPIQrCodeResponse(new RCResponse(_success: false));
            }
            return r;
        }


        public async Task OnPageLoad()
        {
            try
            {
                ShowLoading();
                // Cleared first, so a failed load leaves the list empty rather than showing stale
                // vehicles.
                ANPRCollection.Clear();

                //get vehicle list
                List<CustomANPRView> response = new List<CustomANPRView>();
                AdditionalVehicleListResponse vehiclesResponse = await this.GetVehicles();

                VelsaVelAPIQrCodeResponse velsaVelQrCodeResponse = await this.GetCarParkAccessANPRQRCode();


                // With no vehicles, or a failed vehicle fetch, response stays empty and the
                // collection is replaced with nothing.
                if (vehiclesResponse.status.success && vehiclesResponse.friends.Count > 0)
                {
                    CustomANPRView r;

                    //get assigned locations for car park access
                    OffStreetVelsaVelAssignedLocationResponse vrnLocationResponse = await this.GetCarParkAccessANPRList();
                    if (vrnLocationResponse.status.success && vrnLocationResponse.vrnLocationList.Count > 0)
                    {


                        //create Custom ANPR for those lacking access and those having one
                        foreach (AdditionalVehicle item in vehiclesResponse.friends)
                        {
                            r = new CustomANPRView();
                            r.vehicle = item;

                            //remove any duplicate locations assigned to this VRN
                            IEnumerable<OffStreetVelsaVelLocationAssigned> assignedLocations = (from p in vrnLocationResponse.vrnLocationList
                                                                                             where p.vrn.ToLowerInvariant().Trim() == item.vrn.ToLowerInvariant().Trim()
                                                                                             group p by p.locations into grp select grp.FirstOrDefault());


                            //has anpr access and there are assigned locations
                            r.hasANPRAccess = assignedLocations?.Count() > 0 ? true : false;
                            if (r.hasANPRAccess)
                            {
                                // Every vehicle with access shows the same account QR code, as the
                                // address of its image: the code URL-encoded after the QR base address.
                                // No code gives an empty string.
                                r.qrCode = string.IsNullOrEmpty(velsaVelQrCodeResponse.qrcode) ? string.Empty : Settings.QRCodeBaseURL + Uri.EscapeDataString(velsaVelQrCodeResponse.qrcode);
                                // Locations and the QR code are set only for vehicles with access;
                                // the others keep the defaults of a new CustomANPRView.
                                r.assignedLocations = assignedLocations.ToList();
                            }


                            response.Add(r);
                        }
                    }
                    else
                    {
                        // Location data failed or was empty, so every vehicle is listed without
                        // access details.
                        foreach (AdditionalVehicle item in vehiclesResponse.friends)
                        {
                            r = new CustomANPRView();
                            r.vehicle = item;
                            response.Add(r);
                        }
                    }
                }

                // Vehicles with friendID -1 sort first, and the rest keep their order because
                // OrderByDescending is stable: ids 5, -1, 7 become -1, 5, 7.
                ANPRCollection.ReplaceRange(response.OrderByDescending(x => x.vehicle.friendID.Equals(-1)).ToList());
                // The title shows the count, for example "My Vehicles(3)" for three vehicles.
                Title = string.Format("My Vehicles({0})", ANPRCollection.Count);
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
}
