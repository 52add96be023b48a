using CalraRa.ViewModels;
using CalraRa.Models;
namespace CalraRa;

public partial class TransactionsPage : ContentPage
{
	TransactionViewModel vm;
	public TransactionsPage()
	{
		InitializeComponent();

		// The view model takes this page's Navigation to push pages itself.
		vm = new TransactionViewModel(Navigation);

		//Binding vm to the content of the view to prevent context errors.
		BindingContext = vm;

		lvTransactions.ItemSelected += LvTransactions_ItemSelected;
	}

	/// <summary>
	/// This is the ItemSelected event handler for the list view delcared above.
	/// </summary>
	/// <param name="sender">The ItemSelected event sender.</param>
	/// <param name="e">The event run when an item is selected from the list view.</param>
	private async void LvTransactions_ItemSelected(object sender, SelectedItemChangedEventArgs e)
	{
		if (!(lvTransactions.SelectedItem is Transaction transaction))
		{
			return;
		}

		//Navigate to detail page of selected transaction
		TransactionDetailPage TransactionDetailPage = new TransactionDetailPage(transaction);
		// The selection is cleared only after the push completes; clearing it raises ItemSelected
		// again with a null item, which the type check above ignores.
		await Navigation.PushAsync(TransactionDetailPage);

		//Reset selected/tapped transaction field
		lvTransactions.SelectedItem = null;
	}

	/// <summary>
	/// The page appearing event.
	/// </summary>
	protected override void OnAppearing()
	{
		base.OnAppearing();

		//Add the ItemTapped event to the list view, so the selected item always resets to null after tapping the item.
		lvTransactions.ItemTapped += ListViewTapped;

		//Check transaction count and if zero fetch all transactions.
		if (vm.transactions.Count == 0)
		{
			vm.GetTransactionsCommand.Execute(false);
		}
	}

	/// <summary>
	/// The page disappearing event.
	/// </summary>
	protected override void OnDisappearing()
	{
		base.OnDisappearing();

		//Remove the manual handling of the ItemTapped event to the list view. 
		lvTransactions.ItemTapped -= ListViewTapped;
	}

	/// <summary>
	/// The event handler for the Item tapped event of the list view.
	/// </summary>
	/// <param name="sender">The Item Tapped event sender.</param>
	/// <param name="e">The event sent when an item is tapped in the list view.</param>
	private void ListViewTapped(object sender, ItemTappedEventArgs e)
	{
		//Apparently itemtapped event fires after itemselected, call as even handler to set selected item to 
		//null. This will force the itemselected event to fire every time the list view is tapped.
		if (!(sender is ListView lView))
		{
			return;
		}
		lView.SelectedItem = null;
	}

	/// <summary>
	/// The event run to filter the transactions by the period chosen from the filter toolbar item.
	/// </summary>
	/// <param name="sender">The FilterButton clicked sender</param>
	/// <param name="e">The EventArgs sent from Filter button on click event.</param>
	private async void FilterItem_Clicked(object sender, EventArgs e)
	{
		//Call a modal action sheet and add buttons
		var result = await DisplayActionSheet("Choose Transaction Period", "Cancel", null, 
		"Last 7 Days (Default)", "Last month", "Last 3 months", "Last 6 months", "Last 12 months");

		// The action sheet can return null when dismissed without a button, so nothing is changed.
		if (result != null)
		{
			DateTime fromDate = DateTime.Now.AddDays(-7);
			switch (result)
			{
				case "Last 7 Days (Default)":
					fromDate = DateTime.Now.AddDays(-7);
					break;
				case "Last month":
					fromDate = DateTime.Now.AddMonths(-1);
					break;
				case "Last 3 months":
					fromDate = DateTime.Now.AddMonths(-3);
					break;
				case "Last 6 months":
					fromDate = DateTime.Now.AddMonths(-6);
					break;
				case "Last 12 months":
					fromDate = DateTime.Now.AddMonths(-12);
					break;

				// Cancel and any unlisted text leave the current period and list unchanged.
				default:
					return;
			}
			//Check dates : Not expensive operation to fetch transactions if the date is the same
			if (DateTime.Compare(vm.fromDate.Date, fromDate.Date) != 0)
			{
				vm.fromDate = fromDate;
				vm.GetTransactionsCommand.Execute(false);
			}
		}
	}


	protected override bool OnBackButtonPressed()
	{
		// The hardware back press is consumed (true) so the page is never popped; opening the
		// flyout is dispatched to run after the handler returns.
		Dispatcher.Dispatch(() => vm.ProgrammaticallyOpenFlyoutSideMenu());
		return true;
	}

}
