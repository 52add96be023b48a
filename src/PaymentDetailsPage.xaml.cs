/*
 * Binds the page to a view model that loads stored cards on construction, and makes back open the
 * side menu.
 */
namespace CalraRa
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class PaymentDetailsPage : ContentPage
	{
		ViewModels.PaymentDetailsViewModel vm;

		public PaymentDetailsPage()
		{
			InitializeComponent();
			BindingContext = vm = new ViewModels.PaymentDetailsViewModel(Navigation);

			vm.GetStoredCardsCommand.Execute(false);
		}

		protected override bool OnBackButtonPressed()
		{
			Dispatcher.Dispatch(new Action(() =>
			{
				vm.ProgrammaticallyOpenFlyoutSideMenu();
			}));

			// Returning true consumes the press, so the page stays.
			return true;
		}
	}
}
