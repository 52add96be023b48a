/*
 * Binds a password-editing view model to the page and makes the back button open the side menu
 * instead.
 */
using CalraRa.ViewModels;

namespace CalraRa;
public partial class ChangePasswordPage : ContentPage
{
    EditPasswordViewModel vm;

    public ChangePasswordPage()
    {
        InitializeComponent();
        BindingContext = vm = new EditPasswordViewModel(Navigation);
    }

	protected override bool OnBackButtonPressed()
	{
        Dispatcher.Dispatch(() => {
            vm.ProgrammaticallyOpenFlyoutSideMenu();
        });
        // Returning true cancels the default back navigation.
        return true;
	}
}
