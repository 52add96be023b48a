/*
 * Binds the page to a new view model that starts loading the permit list on construction, and
 * makes the back button open the side menu.
 */
using CalraRa.ViewModels;

namespace CalraRa;

public partial class ParkingPermitListPage : ContentPage
{
    ParkingPermitListViewModel vm;
    public ParkingPermitListPage()
    {
        InitializeComponent();

        vm = new ParkingPermitListViewModel();
        BindingContext = vm;

        // Not awaited, so construction finishes while the list loads.
        vm.GetPermitListCommand.ExecuteAsync();
    }
    
    protected override bool OnBackButtonPressed()
    {
        Dispatcher.Dispatch(() =>
        {
            vm.ProgrammaticallyOpenFlyoutSideMenu();
        });
        // True marks the back press as handled, so the page stays open.
        return true;
    }
}
