/*
 * Binds a view model to the page, reloads account details each time the page appears, and makes
 * the back button open the side menu.
 */
using CalraRa.Controls;
using CalraRa.ViewModels;

namespace CalraRa;

public partial class AccountDetailsPage : ContentPage
{
	private AccountDetailsViewModel vm;

    public AccountDetailsPage()
	{
		InitializeComponent();
        BindingContext = vm = new AccountDetailsViewModel(Navigation);
    }

    protected override void OnAppearing()
    {
        base.OnAppearing();
        vm.GetAccountDetailsCommand.Execute(false);
    }
    protected override bool OnBackButtonPressed()
    {
        Dispatcher.Dispatch(() =>
        {
            vm.ProgrammaticallyOpenFlyoutSideMenu();
        });

        // Returning true marks the back press as handled, so the page is not popped.
        return true;
    }
}
