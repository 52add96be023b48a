/*
 * Registration page whose XAML bindings resolve against a view model given this page's navigation.
 */
using CalraRa.ViewModels;

namespace CalraRa;
public partial class RegisterPage : ContentPage
{
    RegisterViewModel vm;
    public RegisterPage()
    {
        InitializeComponent();

        // Set after InitializeComponent so bindings attach to the created controls.
        BindingContext = vm = new RegisterViewModel(Navigation);
    }
}
