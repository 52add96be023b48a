/*
 * Lists car park access tags through a toll-tag view model, which the page builds with its own
 * navigation and binds as its context. The constructor and both info-box taps push a modal intro
 * page. Each appearance and each refresh reload the view model. Picking a tag opens its detail
 * page, and the back button opens the side menu.
 */
using CalraRa.ViewModels;
using System.Windows.Input;

namespace CalraRa;

	public partial class CarParkAccessTagPage : ContentPage
	{
		ManageTollTagsViewModel vm;
		private bool isRefreshing;

		public CarParkAccessTagPage()
		{
			InitializeComponent();
			// The view model is also kept in a field, so loading, refreshing and back-button
			// handling all use this one instance.
			BindingContext = vm = new ManageTollTagsViewModel(Navigation);

			ShowCarParkAccessTagIntroPage();
		}

		// Override OnAppearing Method
		protected async override void OnAppearing()
		{
			base.OnAppearing();
			await vm.OnPageLoad();
		}

		// PullToRefresh
		public ICommand ShowCarParkAccessTagIntroPageCommand => new Command(async () => await ShowCarParkAccessTagIntroPage());
		public ICommand RefreshCommand => new Command(async () => await RefreshPageAsync());

		public bool IsRefreshing
		{
			get => isRefreshing;
			set
			{
				isRefreshing = value;
				OnPropertyChanged();
			}
		}

		private async Task RefreshPageAsync()
		{
			// The flag is raised before the reload and lowered after it, so the refresh indicator
			// stops once the data is loaded.
			IsRefreshing = true;
			await vm.OnPageLoad();
			IsRefreshing = false;
		}

		private async Task ShowCarParkAccessTagIntroPage()
		{
			await Navigation.PushModalAsync(new CarParkAccessIntroPage(Settings.CarParkAccessTAGInfo));
		}

		private void cvTollTags_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			var item = e.CurrentSelection.FirstOrDefault() as Models.CustomTollTagView;
			if (item == null)
				return;

			// Deselect Item
			((CollectionView)sender).SelectedItem = null;

			// Show detail page
			Navigation.PushAsync(new ManageTollTagsDetailPage(item));
		}
		private void tbShowInfoBox_Clicked(object sender, EventArgs e)
		{
			_ = ShowCarParkAccessTagIntroPage();
		}
		private void tbShowInfoBoxText_Clicked(object sender, EventArgs e)
		{
			_ = ShowCarParkAccessTagIntroPage();
		}

		protected override bool OnBackButtonPressed()
		{
			Dispatcher.Dispatch(() => {
				vm.ProgrammaticallyOpenFlyoutSideMenu();
			});
			// Returning true consumes the press, so the page is not popped.
			return true;
		}
	}
