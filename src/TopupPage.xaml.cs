/*
 * Binds the top-up screen to a view model, runs its loading commands at construction, and makes
 * the back button open the side menu.
 */
using CalraRa.ViewModels;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Xaml;

namespace CalraRa
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TopupPage : ContentPage
    {
        TopupViewModel vm;

        public TopupPage()
        {
            InitializeComponent();

            // The view model is kept in a field so the back-button handler can reach it.
            BindingContext = vm = new TopupViewModel(Navigation);
            vm.GetTopupAmountsCommand.Execute(false);
            vm.GetStoredCardsCommand.Execute(false);
            vm.GetBalanceCommand.Execute(false);
            var appControl = Settings.DeserializeAndReturnAppControlSettingsResponse();
            if (appControl.appSettings.on_calraRaTopUpFee)
            {
                TippServiceFee.IsVisible = false;
                PMServiceFee.IsVisible = true;                
            }
        }

        protected override bool OnBackButtonPressed()
        {
            Dispatcher.Dispatch(() => vm.ProgrammaticallyOpenFlyoutSideMenu());
            // Returning true consumes the back press, so the page is not popped.
            return true;
        }
    }
}
