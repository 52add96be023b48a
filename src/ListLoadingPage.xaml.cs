/*
 * Lists areas for the loading-bay sensor type through a view model bound to the page. Each time
 * the page appears, it either goes straight to the "listloadingsensors" route when an area ID is
 * stored and jumping is enabled, or asks the view model to load the list. Picking an area stores
 * its ID in Settings before navigating.
 */
using CalraRa.Models.SpacefinderModels;
using CalraRa.ViewModels;

namespace CalraRa;

public partial class ListLoadingPage : ContentPage
{
    SensorCityListViewModel vm;

    public ListLoadingPage()
    {
        InitializeComponent();

        BindingContext = vm = new SensorCityListViewModel(Navigation, K.key_SensorType_ListLoadingBay);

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

        if (Settings.SelectedSensorAreaID > 0 && Settings.JumpToSelectedSensorArea)
        {
            await Shell.Current.GoToAsync("listloadingsensors");
        }
        else
        {
            vm.GetCitiesCommand.Execute(false);
        }
    }

    private async void LvCities_ItemSelected(object sender, SelectedItemChangedEventArgs e)
    {
        // Clearing SelectedItem raises this event again with null, which ends here.
        if (lvCities.SelectedItem is not SensorArea a)
        {
            return;
        }

        // Stored before navigating, so a later OnAppearing with jumping enabled goes straight to
        // this area.
        Settings.SelectedSensorAreaID = a.sensorAreaID;
        await Shell.Current.GoToAsync("listloadingsensors");
        lvCities.SelectedItem = null;
    }

    protected override bool OnBackButtonPressed()
    {
        Dispatcher.Dispatch(() => vm.ProgrammaticallyOpenFlyoutSideMenu());
        // Returning true stops the back button from leaving the page, and the side menu opens
        // instead.
        return true;
    }
}
