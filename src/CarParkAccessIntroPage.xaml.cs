/*
 * Binds the page to a view model built from its navigation and display text, and sends hardware
 * back presses to that view model's close command.
 */
using CalraRa.ViewModels;

namespace CalraRa;

public partial class CarParkAccessIntroPage : ContentPage
{
    CarParkAccessIntroViewModel vm;
    public CarParkAccessIntroPage(string displayText)
	{
		InitializeComponent();
        BindingContext = vm = new CarParkAccessIntroViewModel(Navigation, displayText);
    }

    protected override bool OnBackButtonPressed()
    {
        vm.ClosePageCommand.Execute(false);

        // Returning true cancels the default back navigation, so closing is left to the command.
        return true;
    }
}
