/*
 * Shows a vehicle list for ANPR car-park access, backed by a CarParkAccessViewModel that is both
 * the page's binding context and the target of its event handlers. The intro is shown on
 * construction and again from either toolbar item, data reloads each time the page appears, tapped
 * vehicles open an edit page, and the back button opens the side menu.
 */
using System;
using System.Linq;
using Microsoft.Maui.Controls;

using CalraRa.Models;
using CalraRa.ViewModels;

namespace CalraRa;

public partial class CarParkAccessANPRPage : ContentPage
{
    private CarParkAccessViewModel vm;

    public CarParkAccessANPRPage()
    {
        InitializeComponent();

        // The view model receives this page's Navigation so it can push pages itself.
        BindingContext = vm = new CarParkAccessViewModel(Navigation);

        vm.ShowCarParkAccessANPRIntroPageCommand.Execute(false);
    }

    protected override async void OnAppearing()
    {
        base.OnAppearing();

        // Runs on every appearance, so returning from a pushed edit page reloads the data.
        await vm.OnPageLoad();
    }

    private void cvVehicles_SelectionChanged(object sender, SelectionChangedEventArgs e)
    {
        // Clearing SelectedItem below raises this event again with an empty selection, which exits
        // here.
        if (e.CurrentSelection.FirstOrDefault() is not CustomANPRView selectedItem)
        {
            return;
        }

        ((CollectionView)sender).SelectedItem = null;

        // Navigate to the appropriate page based on the friendID
        if (selectedItem.vehicle.friendID == -1)
        {
            // A friendID of -1 opens the registration change page; any other value edits that
            // vehicle.
            Navigation.PushAsync(new ChangeRegistrationPage());
        }
        else
        {
            Navigation.PushAsync(new AdditionalVehicleEditPage(selectedItem.vehicle));
        }
    }

    private void tbShowInfoBox_Clicked(object sender, EventArgs e)
    {
        vm.ShowCarParkAccessANPRIntroPageCommand.Execute(false);
    }

    private void tbShowInfoBoxText_Clicked(object sender, EventArgs e)
    {
        vm.ShowCarParkAccessANPRIntroPageCommand.Execute(false);
    }

    protected override bool OnBackButtonPressed()
    {
        // Returning true cancels the default back navigation, so the side menu opens instead.
        Dispatcher.Dispatch(() =>
        {
            vm.ProgrammaticallyOpenFlyoutSideMenu();
        });

        return true;
    }
}
