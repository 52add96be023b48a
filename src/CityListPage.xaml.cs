/*
 * Shows a city list bound to a view model built with this page's Navigation and Dispatcher,
 * rerunning its load command on each appearance. Tapping a city stores its ID and hub flag in
 * Settings, then routes to "zonelist".
 */
using CalraRa.ViewModels;

namespace CalraRa
{
    public partial class CityListPage : ContentPage
    {
        private CityListViewModel vm;

        public CityListPage()
        {
            InitializeComponent();

            BindingContext = vm = new(Navigation, Dispatcher);
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            vm.OnPageLoadCommand.Execute(null);
        }

        private async void cvAreas_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var cityItem = e.CurrentSelection.FirstOrDefault() as Models.CustomCity;
            var collectionView = sender as CollectionView;

            if (cityItem == null)
                return;

            // Clearing the selection lets the same city be tapped again; the resulting
            // null-selection event exits at the check above.
            collectionView.SelectedItem = null;

            Settings.SelectedCityID = cityItem.City.cityID;
            Settings.SelectedCityIDIsOnTheHub = cityItem.isHubZone;

            await Shell.Current.GoToAsync("zonelist");

        }

        protected override bool OnBackButtonPressed()
        {
            var onZoneCityList = Settings
                .DeserializeAndReturnAppControlSettingsResponse()
                .appSettings
                .on_zoneCityList;

            if (onZoneCityList)
                Dispatcher.Dispatch(new Action(() => { vm.ProgrammaticallyOpenFlyoutSideMenu(); }));

            // Returning true consumes the back press, so the page stays and only the flyout opens.
            return onZoneCityList;
        }
    }
}
