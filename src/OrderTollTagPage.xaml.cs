/*
 * Page code-behind that builds its view model, binds it, loads account types at construction,
 * refocuses the plan and vehicle class controls when their arrows are tapped, and opens the flyout
 * menu on back.
 */
using CalraRa.ViewModels;

namespace CalraRa;

public partial class OrderTollTagPage : ContentPage
{
	OrderTollTagViewModel vm;

	public OrderTollTagPage()
	{
		InitializeComponent();
		BindingContext = vm = new OrderTollTagViewModel(Navigation);

        vm.GetAccountTypesCommand.Execute(false);
    }

    public OrderTollTagPage(bool _isOffStreetParking = false)
    {
        InitializeComponent();
        BindingContext = vm = new OrderTollTagViewModel(Navigation);
        // Set before GetAccountTypesCommand runs, so the flag is already in place when account
        // types load.
        vm.IsOffStreetParking = _isOffStreetParking;
        vm.GetAccountTypesCommand.Execute(false);
    }

    void AccountTypesArrow_OnTapped(object sender, EventArgs e)
    {
        ddlPlan.Unfocus();
        ddlPlan.Focus();
    }

    void VehicleClassArrow_OnTapped(object sender, EventArgs e)
    {
        ddlVehicleClass.Unfocus();
        ddlVehicleClass.Focus();
    }

    protected override bool OnBackButtonPressed()
    {
        Dispatcher.Dispatch(() =>
        {
            vm.ProgrammaticallyOpenFlyoutSideMenu();
        });
        // Returning true consumes the back press, so the page stays and the menu opens instead.
        return true;
    }

}
