/*
 * A MAUI page that lists parking zones from a view model, filters them by search text, opens a
 * parking page for the chosen zone, shows zone colour definitions and routes to a map. The view
 * model is built once in the constructor, and its ListZones collection feeds the list each time
 * the page appears.
 */
using Microsoft.Maui.Controls.Xaml;
using CalraRa.Helpers;
using CalraRa.Models;
using CalraRa.Services;
using CalraRa.ViewModels;

namespace CalraRa;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class ZoneListPagePreHub : ContentPage
{
    private ZoneListViewModel vm;

    public ZoneListPagePreHub()
    {
        InitializeComponent();
        BindingContext = vm = new ZoneListViewModel();

        lvAreas.ItemTapped += (sender, e) =>
        {
            // Clearing the selection lets the same zone be picked again; this raises ItemSelected
            // with null, which the handler ignores.
            lvAreas.SelectedItem = null;
        };

        lvAreas.ItemSelected += LvAreas_ItemSelected;
    }

    protected override async void OnAppearing()
    {
        base.OnAppearing();

        // Zones are fetched only while the list is empty, so returning from a pushed page reuses
        // them.
        if (vm.ListZones.Count == 0)
        {
            await vm.GetParkingZonesForCity();
            lvAreas.ItemsSource = vm.ListZones;
        }
        else
        {
            lvAreas.ItemsSource = vm.ListZones;
        }
    }

    private async void LvAreas_ItemSelected(object sender, SelectedItemChangedEventArgs e)
    {
        ZoneExtendedDetails item = lvAreas.SelectedItem as ZoneExtendedDetails;
        if (item == null) { return; }

        await Navigation.PushAsync(new ParkVehiclePageOne(item), true);
    }

    private void MainSearchBar_TextChanged(object sender, TextChangedEventArgs e)
    {
        string keyword = MainSearchBar.Text;
        if (!string.IsNullOrEmpty(keyword))
        {
            // Matching is a case-insensitive substring test on zone name; a keyword of " Dock"
            // becomes "dock" and matches "Harbour dock".
            lvAreas.ItemsSource = vm.ListZones.Where(x => x.zone.zoneName.ToLower().Contains(keyword.ToLower().Trim()) == true);
        }
        else
        {
            lvAreas.ItemsSource = vm.ListZones;
        }
    }

    private async void tbZoneType_Clicked_1(object sender, EventArgs e)
    {
        StringToColourConverter converter = new();

        await DisplayActionSheet("Zone Definitions", "Close", null, converter.ReturnColourKeyForZonesListCalraRaApp());
    }

    private async void tbShowMap_Clicked(object sender, EventArgs e)
    {
        // When the current route contains "shell", the map route is resolved one level up with
        // "../".
        bool onAddShellNav = Microsoft.Maui.Controls.Shell.Current.CurrentState.Location.OriginalString.ToLower().Contains("shell");
        if (onAddShellNav)
        {
            await Shell.Current.GoToAsync("../zonemap");
        }
        else
        {
            await Shell.Current.GoToAsync("zonemap");
        }
    }

    protected override bool OnBackButtonPressed()
    {
        //get list of settings to determine if back button should do something else
        AppControlSettingsResponse SettingsResponse = Settings.DeserializeAndReturnAppControlSettingsResponse();

        // Returning true marks the back press as handled, so the page stays and the flyout opens
        // instead.
        bool AppOwnsBackButton = !SettingsResponse.appSettings.on_zoneCityList;

        //will open flyout menu if true
        if (AppOwnsBackButton)
        {
            Dispatcher.Dispatch(() =>
            {
                vm.ProgrammaticallyOpenFlyoutSideMenu();
            });
        }

        return AppOwnsBackButton;
    }
}
