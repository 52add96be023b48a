/*
 * Binds the page to a view model it creates, reruns the model's load step on every appearance, and
 * makes the back button open the side menu instead.
 */
namespace CalraRa;

using System;

using CalraRa.ViewModels;
public partial class ParkingStatusPage : ContentPage {
    ParkingStatusViewModel vm;
    public ParkingStatusPage() {
        InitializeComponent();
        BindingContext = vm = new ParkingStatusViewModel();
    }
    protected override async void OnAppearing() {
        base.OnAppearing();
        await vm.OnPageLoad();
    }
    protected override bool OnBackButtonPressed() {
        Dispatcher.Dispatch(() => {
            vm.ProgrammaticallyOpenFlyoutSideMenu();
        });
        // Returning true consumes the back press, so the default back navigation is skipped.
        return true;
    }
}
