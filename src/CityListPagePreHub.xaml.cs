/*
 * Shows a city list bound to a CityListViewModel and reloads it each time the page appears.
 * Picking a city saves its ID in Settings and opens the zone list route. The back button opens the
 * side menu or leaves normally, based on an app control setting.
 */
using CalraRa.Helpers;
using CalraRa.Models;
using CalraRa.Services;
using CalraRa.ViewModels;
using System.Runtime.CompilerServices;


namespace CalraRa;

public partial class CityListPagePreHub : ContentPage
{
    CityListViewModel vm;

    public CityListPagePreHub()
    {
        InitializeComponent();

        this.BindingContext = vm = new CityListViewModel(this.Navigation, this.Dispatcher);

        // Clearing the selection after a tap lets the same city be picked again.
        lvCities.ItemTapped += (sender, e) => { lvCities.SelectedItem = null; };
        lvCities.ItemSelected += LvCities_ItemSelected;
    }

    protected override void OnAppearing()
    {
        base.OnAppearing();
        vm.GetCitiesCommand.Execute(false);
    }

    private async void LvCities_ItemSelected(object sender, SelectedItemChangedEventArgs e)
    {
        var city = lvCities.SelectedItem as City;
        // Setting SelectedItem to null raises ItemSelected again with no item, and this guard ends
        // that extra call.
        if (city == null) return;
        Settings.SelectedCityID = city.cityID;
        await Shell.Current.GoToAsync("zonelist");
        lvCities.SelectedItem = null;
    }

    protected override bool OnBackButtonPressed()
    {
        var appControlSettings = Settings.DeserializeAndReturnAppControlSettingsResponse();
        var backButtonPressedFlag = appControlSettings.appSettings.on_zoneCityList;
        if (backButtonPressedFlag)
        {
            Dispatcher.Dispatch(() =>
            {
                vm.ProgrammaticallyOpenFlyoutSideMenu();
            });
        }
        // Returning true handles the back press, so the page stays open; false lets the default
        // back navigation run.
        return backButtonPressedFlag;
    }

    private void LvCities_ItemTapped(object sender, ItemTappedEventArgs e)
    {
        lvCities.SelectedItem = null;
    }

}
