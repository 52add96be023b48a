/*
 * Page bound to a RegistrationViewModel that gets this page's Navigation, which reruns the view
 * model's car park access status command every time the page appears.
 */
using CalraRa.ViewModels;

namespace CalraRa;

public partial class ChangeRegistrationPage : ContentPage
{
    readonly RegistrationViewModel vm;

    public ChangeRegistrationPage()
    {
        InitializeComponent();
        BindingContext = vm = new RegistrationViewModel(Navigation);
    }

    protected override void OnAppearing()
    {
        base.OnAppearing();
        vm.InitCarParkAccessStatusCommand.Execute(null);
    }
}
