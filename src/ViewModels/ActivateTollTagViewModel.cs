/*
 * Drives toll tag activation. GetVehicleClasses fills VehicleClasses from the tolling service and
 * selects the first entry. ActivateTag then validates the serial number and registration, builds a
 * TollTagDetails from the form and posts it. SelectedIndex indexes into the vehicleClasses field,
 * so the classes have to be loaded before activation. On success a StatusPage showing the server
 * message is pushed; a failed status shows a timed popup and exceptions go to CrashError.
 */
using System;
using System.Collections.Generic;
using System.Windows.Input;
using Acr.UserDialogs;
using CalraRa.Models;
using CalraRa.Service;
using Microsoft.Maui;
using Microsoft.Maui.Controls;

namespace CalraRa.ViewModels
{
    public class ActivateTollTagViewModel : ViewModelBase
    {
        IRestService _api;

        public ActivateTollTagViewModel(INavigation navigation) : base(navigation)
        {
            Title = "Activate Tag";
            _api = ServiceHelper.GetService<IRestService>();
        }

        List<TollingVehicleTypes> vehicleClasses = new List<TollingVehicleTypes>();
        public List<TollingVehicleTypes> VehicleClasses
        {
            get => vehicleClasses; set => this.SetProperty(ref this.vehicleClasses, value);
        }

        string vehicleRegistration = "";

        public string VehicleRegistration
        {
            get => this.vehicleRegistration; set => this.SetProperty(ref this.vehicleRegistration, value);
        }

        string serialNumber = "";

        public string SerialNumber
        {
            get => this.serialNumber; set => this.SetProperty(ref this.serialNumber, value);
        }

        string tagNotes = "";

        public string TagNotes
        {
            get => this.tagNotes; set => this.SetProperty(ref this.tagNotes, value);
        }

        /// <summary>
        /// -1 means no class is selected yet, and a successful GetVehicleClasses sets it to 0.
        /// </summary>
        int selectedIndex = -1;

        public int SelectedIndex
        {
            get => this.selectedIndex; set => this.SetProperty(ref this.selectedIndex, value);
        }



        #region Commands

        public ICommand GetVehicleClassesCommand => new Command(async () => await GetVehicleClasses());

        public ICommand ActivateTagCommand => new Command(async () => await ActivateTag());

        #endregion



        /// <summary>
        /// Reads the backing fields directly and checks the serial number before the registration,
        /// so only the first missing value is reported.
        /// </summary>
        public bool IsValid()
        {
         

            if (string.IsNullOrEmpty(this.serialNumber))
            {
                this.ShowTimedPopupError("serial number is required", true);
                return false;
            }
            else if (string.IsNullOrEmpty(this.vehicleRegistration))
            {
                this.ShowTimedPopupError("vehicle registration is required", true);
                return false;
            }
            else
                return true;
        }


        public async Task GetVehicleClasses()
        {
            try
            {
                ShowLoading("Loading...");

                TollingVehicleTypesResponse r = await _api.Tolling_GetVehicleTypes();


                if (r.status.success)
                {
                    VehicleClasses = r.classes;

                    // Selects the first class, so ActivateTag has an index to read after a
                    // successful load.
                    SelectedIndex = 0;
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

            return;
        }


        async Task ActivateTag()
        {

            bool isValid = IsValid();
            if (!isValid)
            {
                return;
            }

            try
            {
                ShowLoading("Loading...");


                // The registration is upper-cased and trimmed, so " ab12 cde" becomes "AB12 CDE",
                // and a null TagNotes is sent as "". The class ID is read at SelectedIndex, so an
                // index of -1 (classes never loaded) throws here and ends in CrashError.
                var td = new TollTagDetails(serialNumber, vehicleClasses[selectedIndex].vehicleClassID, vehicleRegistration.ToUpper().Trim(), TagNotes ?? "");
                var r = new ActivateTollTagRequest()
                { tollTagDetails = td };


                var res = await this._api.Tolling_ActivateTollTag(r);

                if (res.success)
                {
                    // Pushes onto the navigation stack that was given to the constructor.
                    await Navigation.PushAsync(new StatusPage(res.response));
                }
                else
                {
                    ShowTimedPopupError(res.response, true);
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

            return;
        }


    }
}
