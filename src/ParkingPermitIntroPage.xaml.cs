/*
 * Code-behind for the parking permit intro page: builds its view model with the page's navigation
 * and routes the hardware back button through it.
 */
using CalraRa.ViewModels;

namespace CalraRa;

public partial class ParkingPermitIntroPage : ContentPage
{
    private ParkingPermitIntroViewModel vm;

    public ParkingPermitIntroPage()
    {
        InitializeComponent();
        vm = new ParkingPermitIntroViewModel(Navigation);
        BindingContext = vm;
    }

    protected override bool OnBackButtonPressed()
    {
        vm.ClosePageCommand.Execute(false);
        // Returning true cancels the default back navigation, so closing is left to the view
        // model's close command.
        return true;
    }

}
