/*
 * Builds its view model from the page's navigation, loads order items at once, reopens each
 * dropdown when its arrow is tapped, and turns the back button into opening the side menu.
 */
using CalraRa.ViewModels;

namespace CalraRa;

public partial class OrderTagHolderPage : ContentPage
{
	private readonly OrderTagHolderViewModel vm;
	public OrderTagHolderPage()
	{
		InitializeComponent();
		BindingContext = vm = new OrderTagHolderViewModel(base.Navigation);

		vm.GetOrderItemsCommand.Execute(false);
	}

	private void DDLArrow_OnTapped(object sender, EventArgs e)
	{
		// Unfocusing first means Focus runs even if the dropdown already holds focus.
		ddlOrderItems.Unfocus();
		ddlOrderItems.Focus();
	}

    private void DDLTagArrow_OnTapped(object sender, EventArgs e)
    {
        ddlTagSelect.Unfocus();
        ddlTagSelect.Focus();
    }

    protected override bool OnBackButtonPressed()
    {
        Dispatcher.Dispatch(() => vm.ProgrammaticallyOpenFlyoutSideMenu());
            // Returning true cancels the default back navigation.
            return true;
    }
    
}
