/*
 * Binds a password-reset view model to the page, and the send button passes the email field's text
 * to it.
 */
using CalraRa.ViewModels;

namespace CalraRa;
public partial class ForgotPasswordPage : ContentPage
{
	ForgotPasswordViewModel viewModel;

    public ForgotPasswordPage()
    {
        InitializeComponent();
        BindingContext = viewModel = new ForgotPasswordViewModel(Navigation);
    }

    async void btnSend_Clicked(object sender, EventArgs e)
    {
        await viewModel.SendResetEmail(txtEmail.Text);
    }
}
