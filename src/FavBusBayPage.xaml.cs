/*
 * Lists the user's favourite bus bay sensors, lets the user filter them by title or reorder them,
 * and opens a details page for the picked sensor. Each time the page appears, it reloads the
 * favourites from Settings, gives each one a gold star and puts online sensors first. It also sets
 * the view model's empty-list flags. Searching and sorting leave vm.ListZones alone and only swap
 * lvAreas.ItemsSource for a new list built from it, so the next appearance clears any filter or
 * order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Xaml;
using CalraRa.Service;
using CalraRa.ViewModels;

namespace CalraRa;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class FavBusBayPage : ContentPage
{
    FavSensorListViewModel vm;
    readonly IDialogService _dialogService;

    public FavBusBayPage()
    {
        InitializeComponent();
        _dialogService = ServiceHelper.GetService<IDialogService>();
        // The page and its bindings share this one view model instance, which also gets the page's
        // Navigation.
        BindingContext = vm = new FavSensorListViewModel(Navigation);

        lvAreas.ItemTapped += LvAreas_ItemTapped;
        lvAreas.ItemSelected += LvAreas_ItemSelected;

    }

    protected override void OnAppearing()
    {
        base.OnAppearing();
        vm.ShowLoading("Loading...");

        List<Models.SpacefinderModels.Sensor> favourites = new List<Models.SpacefinderModels.Sensor>();
        // Ordering descending on the bool puts online sensors (true) ahead of offline ones, and
        // the stable sort keeps the saved order within each group.
        foreach (Models.SpacefinderModels.Sensor sensor in Settings.GetBusBayFavList().OrderByDescending(x => (x.sensorStatus.isOnline).Equals(true)).ToList())
        {
            sensor.Favourited = true;
            sensor.NotFavourited = false;
            sensor.StarColor = K.goldcolor;
            favourites.Add(sensor);
        }
        vm.ListZones.ReplaceRange(favourites);
        
        if (vm.ListZones.Count == 0)
        {
            vm.IsFavSpacesListingPageEmpty = true;
            vm.ShowFavList = false;
        }
        else
        {
            vm.IsFavSpacesListingPageEmpty = false;
            vm.ShowFavList = true;
        }

        // Setting this again here also drops any search filter or sort left from an earlier visit.
        lvAreas.ItemsSource = vm.ListZones;

        vm.HideLoading();
    }

    private async void LvAreas_ItemSelected(object sender, SelectedItemChangedEventArgs e)
    {
        // A null value comes back here when LvAreas_ItemTapped clears the selection, and that case
        // has to be skipped.
        var item = lvAreas.SelectedItem as Models.SpacefinderModels.Sensor;
        if (item == null)
        {
            return;
        }
        else
        {
            // The sensor and its type key are stored in Settings before the route change.
            Settings.SetSelectedSensor(item);
            Settings.SelectedSensorKey = K.key_SensorType_ListBusBay;
            await Shell.Current.GoToAsync("//favbus/detailsbusbay");
        }
    }

    private void MainSearchBar_TextChanged(object sender, TextChangedEventArgs e)
    {
        var keyword = MainSearchBar.Text;
        if (!string.IsNullOrEmpty(keyword))
        {
            // The match ignores case and leading or trailing spaces on both sides, so a keyword of
            // " main " matches a title of "Main Street".
            lvAreas.ItemsSource = vm.ListZones.Where(x => (x.sensorExtraInformation.title.ToLower().Trim()).Contains(keyword.ToLower().Trim())).ToList();
        }
        else
        {
            lvAreas.ItemsSource = vm.ListZones;
        }
    }

    private async void tbZoneType_Clicked_1(object sender, EventArgs e)
    {
        vm.ShowLoading("Loading...");
        var action = await _dialogService.DisplayActionSheet("Order by", "Close", null,
            "Street name", "Nearest to me", "Available");
        if (action != null)
        {
            // An empty order state becomes "default" so that the Contains checks below run on a
            // string that matches no option, and the first pick sorts ascending.
            if (String.IsNullOrEmpty(vm.curOrderACTION))
            {
                vm.curOrderACTION = "default";
            }

            // Picking the same option again while it is ascending reverses it. For example,
            // choosing "Street name" twice stores "street name asc" and then "street name desc".
            if (action.ToLowerInvariant().Contains("street"))
            {
                if (vm.curOrderACTION.Contains("street") && vm.curOrderACTION.ToLowerInvariant().Contains(" asc"))
                {
                    lvAreas.ItemsSource = vm.ListZones.OrderByDescending(x => (x.sensorExtraInformation.title).Trim()).ToList();
                    vm.curOrderACTION = action.ToLowerInvariant() + " desc";
                }
                else
                {
                    lvAreas.ItemsSource = vm.ListZones.OrderBy(x => (x.sensorExtraInformation.title).Trim()).ToList();
                    vm.curOrderACTION = action.ToLowerInvariant() + " asc";
                }
            }
            if (action.ToLowerInvariant().Contains("near"))
            {
                if (vm.curOrderACTION.Contains("near") && vm.curOrderACTION.ToLowerInvariant().Contains(" asc"))
                {
                    // GetDistance(0, 0) measures from the stored user location.
                    lvAreas.ItemsSource = vm.ListZones.OrderByDescending(x => x.GetDistance(0, 0)).ToList();
                    vm.curOrderACTION = action.ToLowerInvariant() + " desc";
                }
                else
                {
                    lvAreas.ItemsSource = vm.ListZones.OrderBy(x => x.GetDistance(0, 0)).ToList();
                    vm.curOrderACTION = action.ToLowerInvariant() + " asc";
                }
            }
            if (action.ToLowerInvariant().Contains("avail"))
            {
                if (vm.curOrderACTION.Contains("avail") && vm.curOrderACTION.ToLowerInvariant().Contains(" asc"))
                {
                    lvAreas.ItemsSource = vm.ListZones.OrderByDescending(x => x.sensorStatus.isOccupied).ToList();
                    vm.curOrderACTION = action.ToLowerInvariant() + " desc";
                }
                else
                {
                    // Ascending on the bool puts free bays (isOccupied false) first.
                    lvAreas.ItemsSource = vm.ListZones.OrderBy(x => x.sensorStatus.isOccupied).ToList();
                    vm.curOrderACTION = action.ToLowerInvariant() + " asc";
                }
            }
        }
        vm.HideLoading();
    }

    protected override bool OnBackButtonPressed() //event back button
    {
        // The flyout opens on a later dispatcher pass, and returning true stops the default back
        // action from leaving the page.
        Dispatcher.Dispatch(() =>
        {
            vm.ProgrammaticallyOpenFlyoutSideMenu();
        });

        return true;
    }

    private void LvAreas_ItemTapped(object sender, ItemTappedEventArgs e)
    {
        // Clearing the selection lets the same row fire ItemSelected again when it is tapped next.
        lvAreas.SelectedItem = null;
    }
}
