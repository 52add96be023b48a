/*
 * Binds a view model given this page's Navigation, and makes back open the side menu.
 */
#pragma warning disable

namespace CalraRa;

using CalraRa.Controls;
using CalraRa.ViewModels;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class UnsubscribePage : ContentPage
{
    UnsubscribeViewModel vm;
    public UnsubscribePage()
    {
        this.InitializeComponent();
        this.BindingContext = vm = new UnsubscribeViewModel(Navigation);
    }

    protected override bool OnBackButtonPressed()
    {
        Dispatcher.Dispatch(() =>
        {
            this.vm.ProgrammaticallyOpenFlyoutSideMenu();
        });
        // Returning true consumes the back press, so the page is not popped.
        return true;
    }
}
