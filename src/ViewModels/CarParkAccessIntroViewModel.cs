/*
 * Backs a modal page that shows a text passed in by the caller and then closes itself. The text is
 * set once through the field at construction, and ClosePageCommand pops the modal from the
 * navigation it was given.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using Microsoft.Maui.Controls;
using CalraRa.Service;
using MvvmHelpers;
using Acr.UserDialogs;
using CalraRa.Models.SpacefinderModels;
using CalraRa.ResponseModels;
using CalraRa.Models;
using Newtonsoft.Json;


namespace CalraRa.ViewModels
{
    public class CarParkAccessIntroViewModel : ViewModelBase
    {
        private string displayInfo = "";
        public string DisplayInfo { get => displayInfo; set => SetProperty(ref displayInfo, value); }
        public ICommand ClosePageCommand => new Command(async () => await ClosePage());

        public CarParkAccessIntroViewModel(INavigation navigation, string displayText) : base(navigation)
        {
            this.displayInfo = displayText;
        }

        private async Task ClosePage()
        {
            await Navigation.PopModalAsync();
        }

    }
}
