/*
 * Manages a user's additional vehicles and their car-park access. GetVehicles merges the server's
 * vehicle list with the primary registration, which is marked with friendID -1, and puts that
 * entry first. Add, edit and delete validate or confirm as needed, call the matching IRestService
 * endpoint and pop the page on success. After an edit with tolling enabled, a toll tag matching
 * the pre-edit registration prompts a switch to the tolling tab. Car-park access commands change
 * the current vehicle's status, then re-query it to refresh the buttons and text.
 */
using System;
using System.Windows.Input;
using System.Linq;
using CalraRa.ResponseModels;
using CalraRa.Models;
using CalraRa.RequestModels;
using CalraRa.Service;
using System.Threading.Tasks;
using Acr.UserDialogs;
using CalraRa.ResponseModels.VehicleManagement;
using CalraRa.Shared.Models.VehicleManagement;
using CalraRa.Shared.Models.VehicleManagement.Request;
using CalraRa.Shared.Models.VehicleManagement.Response;
using MvvmHelpers;
using Microsoft.Maui;
using Microsoft.Maui.Controls;

namespace CalraRa.ViewModels
{
    public class AdditionalVehicleVM : ViewModelBase
    {

        /// <summary>
        /// Resolved from the service container in both constructors.
        /// </summary>
        IRestService _api;


        AdditionalVehicle additionalVehicle = new AdditionalVehicle();
        public AdditionalVehicle AdditionalVehicle
        {
            get => this.additionalVehicle;
            set => this.SetProperty(ref this.additionalVehicle, value);
        }


        /// <summary>
        /// Holds the vehicle as it was when the edit page opened, and UpdateVehicle matches toll
        /// tag registrations against this copy rather than the edited values.
        /// </summary>
        AdditionalVehicle additionalVehicleBeforeAnyChanges = new AdditionalVehicle();
        public AdditionalVehicle AdditionalVehicleBeforeAnyChanges
        {
            get => this.additionalVehicleBeforeAnyChanges;
            set => this.SetProperty(ref this.additionalVehicleBeforeAnyChanges, value);
        }

        VehicleDescriptionResponse vehicleDescriptionResponse = new VehicleDescriptionResponse();

        /// <summary>
        /// The list bound by the vehicle screen, which GetVehicles clears and then refills with a
        /// single ReplaceRange.
        /// </summary>
        public ObservableRangeCollection<AdditionalVehicle> vehicleList { get; } = new ObservableRangeCollection<AdditionalVehicle>();
        /// <summary>
        /// Filled by GetParkedVehicles when the server reports success.
        /// </summary>
        public ObservableRangeCollection<AdditionalVehicleParkedInfo> parkedVehicleList { get; } = new ObservableRangeCollection<AdditionalVehicleParkedInfo>();





        bool noVehiclesFound = false;
        public bool NoVehiclesFound
        {
            get => this.noVehiclesFound;
            set => this.SetProperty(ref this.noVehiclesFound, value);
        }

        bool showDeactivate;
        public bool ShowDeactivate
        {
            get => showDeactivate;
            set => SetProperty(ref showDeactivate, value);
        }

        bool showActivate;
        public bool ShowActivate
        {
            get => showActivate;
            set => SetProperty(ref showActivate, value);
        }

        bool showCarParkAccessAbout;
        public bool ShowCarParkAccessAbout
        {
            get => showCarParkAccessAbout;
            set
            {
                SetProperty(ref showCarParkAccessAbout, value);
            }
        }

        /// <summary>
        /// True only when Settings allows car-park access in this app and the stored app-control
        /// settings do not have on_parking_offstreet_anpr set to false. Both are read again on
        /// every get, so nothing is cached.
        /// </summary>
        public bool ShowCarParkAccessControls
        {
            get
            {
                var showIt = Settings.ShowCarParkAccessInThisApp();
                if (Settings.DeserializeAndReturnAppControlSettingsResponse().appSettings.on_parking_offstreet_anpr == false)
                {
                    return false;
                }

                return showIt;
            }

        }

        string carParkAccessNotice = string.Empty;
        public string CarParkAccessNotice
        {
            get => carParkAccessNotice;
            set => SetProperty(ref carParkAccessNotice, value);
        }


        string accessStatusTxt = string.Empty;
        public string AccessStatusTxt
        {
            get => accessStatusTxt;
            set => SetProperty(ref accessStatusTxt, value);
        }


        /// <summary>
        /// Starts with the read-info caption, and ShowCarParkAccessAboutDetails swaps it with the
        /// hide-info caption each time the notice is toggled.
        /// </summary>
        string carParkAccessNoticeBtnTxt = K.carParkAccessNoticeBtnTxtReadInfo;
        public string CarParkAccessNoticeBtnTxt
        {
            get => carParkAccessNoticeBtnTxt;
            set => SetProperty(ref carParkAccessNoticeBtnTxt, value);
        }
        #region Commands

        public ICommand AddVehicleCommand => new Command(async () => await AddVehicleHelper());

        public ICommand GetVehiclesCommand => new Command(async () => await GetVehicles());

        public ICommand UpdateVehicleCommand => new Command(async () => await UpdateVehicleHelper());

        public ICommand DeleteVehicleCommand => new Command(async () => await ConfirmVehicleDeletion());

        public ICommand NavigateAddPageCommand => new Command(async () => { await NavigateToAddPage(); });

        public ICommand ActivateAccessCommand => new Command(async () => { await ActivateCarParkAccess(); });

        public ICommand DeactivateAccessCommand => new Command(async () => { await DeactivateCarParkAccess(); });

        public ICommand ShowCarParkAccessAboutCommand => new Command(() => { ShowCarParkAccessAboutDetails(); });

        public ICommand InitCarParkAccessStatusCommand => new Command(async () => { await InitCarParkAccessStatus(); });


        #endregion


        /// <summary>
        /// Falls back to the current vehicle's registration when none is passed, and delegates the
        /// check to a new CarParkAccessViewModel on each call.
        /// </summary>
        public async Task<bool> HasCarParkAccessActive(string vrn = "")
        {
            CarParkAccessViewModel cp = new CarParkAccessViewModel();

            if (string.IsNullOrEmpty(vrn))
            {
                vrn = AdditionalVehicle.vrn;
            }

            return await cp.HasCarParkAccess(vrn);

        }

        /// <summary>
        /// Exactly one of the activate and deactivate controls is shown, and the status text is the
        /// shared prefix followed by "Active" or "Not active".
        /// </summary>
        async Task InitCarParkAccessStatus()
        {
            var hasAccess = await HasCarParkAccessActive();
            ShowActivate = !hasAccess;
            ShowDeactivate = hasAccess;

            AccessStatusTxt = hasAccess ? $"{K.carParkAccessStatusPrefix}Active" : $"{K.carParkAccessStatusPrefix}Not active";
        }

        async Task ActivateCarParkAccess()
        {
            RCResponse r = await CarParkAccessSettings(AdditionalVehicle.vrn, true);
            await HandleCarParkAccessStatusChangeResult(r);
        }

        /// <summary>
        /// true calls the activate endpoint and false the deactivate one, and both receive the same
        /// request built by PopulateUserRequest.
        /// </summary>
        public async Task<RCResponse> CarParkAccessSettings(string vrn, bool setAsActive)
        {
            if (setAsActive)
            {
                return await _api.VelsaVel_ActivateVRN(PopulateUserRequest(vrn));
            }

            return await _api.VelsaVel_DeActivateVRN(PopulateUserRequest(vrn));
        }

        VRNActiveStatusChangeRequest PopulateUserRequest(string _vrn)
        {
            VRNActiveStatusChangeRequest r = new VRNActiveStatusChangeRequest();
            r.vrn = _vrn;
            // The stored authentication token serves as the user reference.
            r.userReference = Settings.UserAuthenticationToken;
            return r;
        }

        /// <summary>
        /// On success the status is fetched from the server again instead of being flipped locally,
        /// so the controls show what the server reports. An empty response message shows no popup
        /// in either branch.
        /// </summary>
        async Task HandleCarParkAccessStatusChangeResult(RCResponse r)
        {

            if (r.success)
            {
                if (!string.IsNullOrEmpty(r.response))
                {
                    ShowSuccessPopup(r.response);
                }

                await InitCarParkAccessStatus();
            }
            else
            {
                if (!string.IsNullOrEmpty(r.response))
                {
                    ShowTimedPopupError(r.response, true);
                }
            }
        }

        async Task DeactivateCarParkAccess()
        {
            RCResponse r = await CarParkAccessSettings(AdditionalVehicle.vrn, false);
            await HandleCarParkAccessStatusChangeResult(r);
        }

        /// <summary>
        /// Toggles the notice and keeps the button caption in step: when shown the caption offers
        /// to hide the info, and when hidden it offers to read it.
        /// </summary>
        void ShowCarParkAccessAboutDetails()
        {
            ShowCarParkAccessAbout = !this.ShowCarParkAccessAbout;
            if (ShowCarParkAccessAbout)
            {
                CarParkAccessNoticeBtnTxt = K.carParkAccessNoticeBtnTxtHideInfo;
            }
            else
            {
                CarParkAccessNoticeBtnTxt = K.carParkAccessNoticeBtnTxtReadInfo;
            }



        }


        public AdditionalVehicleVM(INavigation navigation) : base(navigation)
        {

            _api = ServiceHelper.GetService<IRestService>();


            CarParkAccessNotice = Settings.CarParkAccessANPRInfo;

        }
        /// <summary>
        /// Edit-page constructor, in which the model passed in is bound and edited directly.
        /// </summary>
        public AdditionalVehicleVM(INavigation navigation, AdditionalVehicle model) : base(navigation)
        {
            AdditionalVehicle = model;
            // A copy: the edit page changes the model, and the toll tag check reads the vehicle as it was.
            AdditionalVehicleBeforeAnyChanges = new AdditionalVehicle { vrn = model.vrn, label = model.label, friendID = model.friendID, dateCreated = model.dateCreated, dateEdited = model.dateEdited };


            _api = ServiceHelper.GetService<IRestService>();


            CarParkAccessNotice = Settings.CarParkAccessANPRInfo;


        }

        public bool isModal { get; set; }


        /// <summary>
        /// The primary vehicle, when there is one, is appended after the server's entries.
        /// Exceptions from either call go to CrashError, and an empty response is returned instead.
        /// </summary>
        public async Task<AdditionalVehicleListResponse> VehicleList()
        {


            try
            {
                var r = await _api.AdditionalVehicle_List();

                //now add rego from user profile 
                var vr = await GetPrimaryRegistration();
                if (vr != null)
                {
                    r.friends.Add(vr);
                }

                return r;
            }
            catch (Exception ex)
            {
                CrashError(ex);
            }

            return new AdditionalVehicleListResponse();
        }



        public async Task GetVehicles()
        {
            try
            {
                ShowLoading("Loading...");
                NoVehiclesFound = false;
                vehicleList.Clear();

                var r = await VehicleList();

                // When a primary registration exists, friends holds at least that entry, so
                // NoVehiclesFound is set only when there are neither additional vehicles nor a
                // primary registration.
                if (r.friends.Count > 0)
                {

                    // Ordering descending on a bool puts true first, so the primary entry
                    // (friendID -1) leads the list. The LINQ sort is stable, so the other vehicles
                    // keep the server's order.
                    vehicleList.ReplaceRange(r.friends.OrderByDescending(x => (x.friendID.Equals(-1))).ToList());
                }
                else
                {
                    NoVehiclesFound = true;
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


        /// <summary>
        /// Builds an entry for the user's own registration, with friendID -1 as the primary marker
        /// and the registration upper-cased.
        /// </summary>
        async Task<AdditionalVehicle> GetPrimaryRegistration()
        {
            AdditionalVehicle av = null;

            // Reuses RegistrationViewModel's lookup, passing it this view model's Navigation.
            RegistrationViewModel vm = new RegistrationViewModel(Navigation);
            await vm.GetVehicleRegistration();
            if (!string.IsNullOrEmpty(vm.VehicleRegistration))
            {
                av = new AdditionalVehicle()
                {
                    friendID = -1,
                    label = K.sPrimaryVehicleLabel,
                    vrn = vm.VehicleRegistration.ToUpper()
                };
            }

            // When no registration exists, this returns null.
            return av;


        }

        /// <summary>
        /// After a successful edit with tolling on, each toll tag registration is compared to the
        /// pre-edit registration, ignoring case and surrounding spaces, so " ab12cd" matches
        /// "AB12CD".
        /// </summary>
        async Task UpdateVehicle()
        {
            try
            {
                ShowLoading("Loading...");

                // friendID selects which stored vehicle changes, and the registration is sent
                // upper-cased and trimmed.
                EditVehicleRequest ar = new EditVehicleRequest()
                {
                    friendID = AdditionalVehicle.friendID,
                    label = AdditionalVehicle.label,
                    vrn = AdditionalVehicle.vrn.ToUpper().Trim()
                };

                var r = await _api.AdditionalVehicle_Edit(ar);

                if (r.success)
                {
                    ShowSuccessPopup(r.response);
                    if (Settings.DeserializeAndReturnAppControlSettingsResponse().appSettings.on_tolling)
                    {
                        var tollTagsResponse = await _api.Tolling_GetUserTollTags();

                        if (tollTagsResponse != null)
                        {
                            if (tollTagsResponse.status.success)
                            {

                                foreach (TollTag tt in tollTagsResponse.tags)
                                {
                                    if (!string.IsNullOrEmpty(tt.tagDetails.vrn) && tt.tagDetails.vrn.Trim().ToLowerInvariant() == AdditionalVehicleBeforeAnyChanges.vrn.Trim().ToLowerInvariant())
                                    {
                                        // Yes switches to the tolling tab, the loop goes on over
                                        // the remaining tags, and the page is popped afterwards.
                                        // No pops the page and returns at once.
                                        bool ans = await ConfirmDialog(K.confirm_TollingVRNMatch_Title, K.confirm_TollingVRNMatch_Message, K.confirm_TollingVRNMatch_Yes, K.confirm_TollingVRNMatch_No);
                                        if (ans)
                                        {
                                            // Casts Shell.Current to AppShell, so this branch
                                            // needs the running shell to be that type.
                                            var tab = ((AppShell)Shell.Current).GetManageTollingTab();
                                            Shell.Current.CurrentItem = tab;
                                        }
                                        else
                                        {
                                            await Navigation.PopAsync();
                                            return;
                                        }
                                    }
                                }
                                //just go back if one not found
                                await Navigation.PopAsync();
                            }
                        }
                        else
                        {
                            // Pops only when no tag response came back; a response whose status is
                            // unsuccessful leaves the page open.
                            await Navigation.PopAsync();
                        }

                    }
                    else
                    {
                        await Navigation.PopAsync();
                    }
                }
                else
                {
                    ShowTimedPopupError(r.response, true);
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

        /// <summary>
        /// Validation runs before any loading indicator or request, so an empty registration shows
        /// only the warning.
        /// </summary>
        async Task UpdateVehicleHelper()
        {
            bool validInput = Validate();
            if (!validInput)
            {
                return;
            }

            await UpdateVehicle();

        }

        async Task DeleteVehicle()
        {
            try
            {
                ShowLoading("Loading...");
                RemoveVehicleRequest ar = new RemoveVehicleRequest()
                {
                    friendID = AdditionalVehicle.friendID
                };

                var r = await _api.AdditionalVehicle_Remove(ar);

                if (r.success)
                {
                    // The page is popped before the success popup is shown.
                    await Navigation.PopAsync();
                    ShowSuccessPopup(r.response);
                }
                else
                {
                    ShowTimedPopupError(r.response, true);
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


        async Task AddVehicle()
        {
            try
            {
                ShowLoading("Loading...");

                // No friendID is sent for a new vehicle, and the registration is upper-cased and
                // trimmed.
                AddVehicleRequest ar = new AddVehicleRequest()
                {
                    label = AdditionalVehicle.label,
                    vrn = AdditionalVehicle.vrn.ToUpper().Trim()
                };

                var r = await _api.AdditionalVehicle_Add(ar);

                // The add endpoint wraps its result in status, while edit and remove return
                // success and response directly.
                if (r.status.success)
                {
                    ShowSuccessPopup(r.status.response);
                    await Navigation.PopAsync();
                   
                }
                else
                {
                    ShowTimedPopupError(r.status.response, true);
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

        async Task AddVehicleHelper()
        {
            bool validInput = Validate();
            if (!validInput)
            {
                return;
            }

            await AddVehicle();

        }


        public async Task GetParkedVehicles()
        {
            try
            {
                ShowLoading("Loading...");

                var r = await _api.AdditionalVehicle_Parked_List();

                // An unsuccessful status leaves the existing list as it is and shows no message.
                if (r.status.success)
                {
                    // An empty result clears the list.
                    if (r.parkedFriends.Count > 0)
                    {
                        parkedVehicleList.ReplaceRange(r.parkedFriends);
                    }
                    else
                    {
                        parkedVehicleList.Clear();
                    }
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



        public async Task NavigateToAddPage()
        {
            await Navigation.PushAsync(new AdditionalVehicleAddPage());
        }

        /// <summary>
        /// Deletion runs only when the user answers Yes in the Acr.UserDialogs confirmation; No
        /// does nothing.
        /// </summary>
        async Task ConfirmVehicleDeletion()
        {
            string message = $"Are you sure you wish to delete this vehicle?";

            bool answer = await UserDialogs.Instance.ConfirmAsync(message, "Delete Vehicle?", "Yes", "No");

            if (answer)
            {
                await DeleteVehicle();
            }
        }

        /// <summary>
        /// Only the registration is checked, so an empty label is accepted. A whitespace-only
        /// registration passes here and is trimmed later.
        /// </summary>
        bool Validate()
        {
            bool valid = true;

            if (string.IsNullOrEmpty(AdditionalVehicle.vrn))
            {
                ShowTimedPopupError(K.warning_VRNRequired, true);
                valid = false;
            }


            return valid;
        }

    }
}
