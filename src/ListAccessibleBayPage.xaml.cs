using CalraRa.Models.SpacefinderModels;
using CalraRa.ViewModels;

namespace CalraRa;

public partial class ListAccessibleBayPage : ContentPage
{
    private SensorCityListViewModel vm;
    public ListAccessibleBayPage()
    {
        InitializeComponent();

        BindingContext = vm = new SensorCityListViewModel(this.Navigation, K.key_SensorType_ListAccessible);

        // Clearing the selection on every tap lets the same area fire ItemSelected again when
        // tapped twice.
        lvCities.ItemTapped += (sender, e) =>
        {
            lvCities.SelectedItem = null;
        };

        lvCities.ItemSelected += LvCities_ItemSelected;
    }

    protected async override void OnAppearing()
    {
        base.OnAppearing();

        vm.ShowAreaList = true;

        // When an area ID is stored and the jump flag is set, the list is skipped and the sensors
        // route opens directly; otherwise the cities are reloaded.
        if (Settings.SelectedSensorAreaID > 0 && Settings.JumpToSelectedSensorArea)
        {
            await Shell.Current.GoToAsync("listaccessiblesensors");
        }
        else
        {
            vm.GetCitiesCommand.Execute(false);
        }
    }

    async void LvCities_ItemSelected(object sender, SelectedItemChangedEventArgs e)
    {
        // Clearing SelectedItem below raises this handler again with null, which returns here.
        if (lvCities.SelectedItem is not SensorArea area) return;

        Settings.SelectedSensorAreaID = area.sensorAreaID;

        await Shell.Current.GoToAsync("listaccessiblesensors");

        lvCities.SelectedItem = null;
    }

    protected override bool OnBackButtonPressed()
    {
        // Returning true consumes the back press, so it opens the flyout menu instead of leaving
        // the page.
        Dispatcher.Dispatch(() => vm.ProgrammaticallyOpenFlyoutSideMenu());

        return true;
    }
}
