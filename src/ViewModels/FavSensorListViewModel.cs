/*
 * Holds bindable state for a favourite sensors list: the sensors shown, the text shown when the
 * list is empty, and flags for which of the two to show. Nothing here fills ListZones or sets the
 * flags.
 */
using Microsoft.Maui.Controls;
using MvvmHelpers;
using CalraRa.Models;
using CalraRa.ResponseModels;
using CalraRa.Models.SpacefinderModels;
using CalraRa.Service;
using Acr.UserDialogs;


namespace CalraRa.ViewModels
{
    public class FavSensorListViewModel : ViewModelBase
    {
        public MvvmHelpers.ObservableRangeCollection<Sensor> ListZones { get; set; } = new MvvmHelpers.ObservableRangeCollection<Sensor>();

        public FavSensorListViewModel(INavigation navigation) : base(navigation)
        {

        }

        /// <summary>
        /// A plain auto-property, so unlike the others it raises no change notification.
        /// </summary>
        public string curOrderACTION { get; set; }

        private string favSpacesListingPageEmptyText = K.sNothingInFavList;
        public string FavSpacesListingPageEmptyText { get => favSpacesListingPageEmptyText; set => SetProperty(ref favSpacesListingPageEmptyText, value); }
        private bool isFavListEmpty = false;
        public bool IsFavSpacesListingPageEmpty { get => isFavListEmpty; set => SetProperty(ref isFavListEmpty, value); }

        private bool showFavList = true;
        public bool ShowFavList { get => showFavList; set => SetProperty(ref showFavList, value); }





    }
}
