/*
 * Code-behind for a page that lists sensor areas through a view model. On appearing, it either
 * jumps straight to the sensor route for a previously chosen area or reloads the area list.
 * Picking an area stores its ID in Settings before navigating.
 */
using CalraRa.Models.SpacefinderModels;
using CalraRa.ViewModels;

namespace CalraRa;

public partial class ListEVChargingPage : ContentPage
{ 
    SensorCityListViewModel vm;
    public ListEVChargingPage()
    {
        InitializeComponent();

        BindingContext = vm = new SensorCityListViewModel(Navigation, K.key_SensorType_ListEV);

        lvCities.ItemTapped += (sender, e) =>
        {
            lvCities.SelectedItem = null;
        };
        
        lvCities.ItemSelected += LvCities_ItemSelected;
    }

    protected override async void OnAppearing()
    {
        base.OnAppearing();

        vm.ShowAreaList = true;

        // if selectedSensorAreaID is valid, and JumpToSelectedSensorArea is set, jump to the area
        if (Settings.SelectedSensorAreaID > 0 && Settings.JumpToSelectedSensorArea)
        {
            await Shell.Current.GoToAsync("listevchargingsensors");
        }
        else
        {
            vm.GetCitiesCommand.Execute(false);
        }
    }

    private async void LvCities_ItemSelected(object sender, SelectedItemChangedEventArgs e)
    {
        // Clearing SelectedItem raises ItemSelected again with null; this check returns early for
        // that call.
        if (lvCities.SelectedItem is not SensorArea city) // double cast to get the object and check if it's null in one go
            return;

        Settings.SelectedSensorAreaID = city.sensorAreaID;

        await Shell.Current.GoToAsync("listevchargingsensors");

        // Clearing after navigation lets the same area be picked again later.
        lvCities.SelectedItem = null;
    }
    
    protected override bool OnBackButtonPressed()
    {
        Dispatcher.Dispatch(() =>
        {
            vm.ProgrammaticallyOpenFlyoutSideMenu();
        });
        // Returning true consumes the back press, so the page is not popped; the flyout menu opens
        // instead.
        return true;
    }
}
