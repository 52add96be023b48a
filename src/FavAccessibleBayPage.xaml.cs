using CalraRa.Models.SpacefinderModels;
using CalraRa.ViewModels;
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Maui.Devices.Sensors;
using CalraRa.Service;
using CalraRa.Models;

namespace CalraRa;

public partial class FavAccessibleBayPage : ContentPage
{
    private CalraRa.ViewModels.FavSensorListViewModel vm;
    private readonly IDialogService _dialogService;
    public FavAccessibleBayPage()
    {
        InitializeComponent();
        _dialogService = ServiceHelper.GetService<IDialogService>();
        BindingContext = vm = new FavSensorListViewModel(Navigation);
        // Clearing the selection on every tap lets the same bay be opened again after returning
        // from its details page, since ItemSelected only fires on a change of selection.
        lvAreas.ItemTapped += (sender, e) =>
        {
            // Antes de usar: El problema se producía porque el ListView estaba manteniendo el ítem seleccionado después de haberlo navegado a otra página.
            // Cuando regresabas a esta página, el ListView seguía con el ítem seleccionado, y al intentar seleccionar el mismo ítem de nuevo,
            // no se disparaba el evento ItemSelected, ya que técnicamente no había un cambio de selección.
            lvAreas.SelectedItem = null; // old sol hack
		};
        lvAreas.ItemSelected += LvAreas_ItemSelected;
    }

    protected override void OnAppearing()
    {
        base.OnAppearing();
        vm.ShowLoading("Loading...");
        List<Sensor> favourites = new List<Sensor>();
        // Online bays come first; every stored favourite is marked as favourited and given the
        // gold star before display.
        foreach (var i in Settings.GetFavList().OrderByDescending(x => x.sensorStatus.isOnline.Equals(true)).ToList())
        {
            i.Favourited = true;
            i.NotFavourited = false;
            i.StarColor = K.goldcolor;
            favourites.Add(i);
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
        // Resetting ItemsSource discards any search filter or sort applied before the page
        // reappeared.
        lvAreas.ItemsSource = vm.ListZones; // to update tab view count
        vm.HideLoading();
    }
    private async void LvAreas_ItemSelected(object sender, SelectedItemChangedEventArgs e)
    {
        var x = lvAreas.SelectedItem as Sensor;
        if (x == null)
        {
            return;
        }
        Settings.SetSelectedSensor(x); // My own static class
        // The selected sensor is held in static settings shared with other readers, so the key
        // tells them which list it came from.
        Settings.SelectedSensorKey = K.key_SensorType_ListAccessible; // since it is static data and widget & local data saving will be reading the next data, then to avoid data conflict, some sort of identifier or key must be applied
        await Shell.Current.GoToAsync("//favaccessible/detailsaccessiblebay");
        return;
    }
    private void MainSearchBar_TextChanged(object sender, TextChangedEventArgs e)
    {
        string keyword = MainSearchBar.Text;
        if (!string.IsNullOrEmpty(keyword))
        {
            // Matching is case-insensitive and ignores surrounding spaces on both the title and
            // the keyword.
            lvAreas.ItemsSource = vm.ListZones.Where(x => x.sensorExtraInformation.title.ToLower().Trim().Contains(keyword.ToLower().Trim()));
        }
        else
        {
            lvAreas.ItemsSource = vm.ListZones;
        }
    }
    private async void tbZoneType_Clicked_1(object sender, EventArgs e)
    {

        vm.ShowLoading("Loading...");
        // Result is null when the sheet is dismissed without a choice, leaving the current order
        // untouched.
        var result = await _dialogService.DisplayActionSheet("Order by", "Close", null, new string[] { "Street name", "Nearest to me", "Available" });
        if (result != null)
        {
            // An empty order is given a placeholder so the Contains checks below never run on
            // null.
            if (string.IsNullOrEmpty(vm.curOrderACTION))
            {
                vm.curOrderACTION = "default";
            }

            if (result.ToLowerInvariant().Contains("street"))
            {
                // Choosing the same sort twice toggles direction: a current " asc" order for this
                // field flips to descending, anything else sorts ascending.
                if (vm.curOrderACTION.Contains("street") && vm.curOrderACTION.ToLowerInvariant().Contains(" asc"))
                {
                    lvAreas.ItemsSource = vm.ListZones.OrderByDescending(x => x.sensorExtraInformation.title.Trim());
                    vm.curOrderACTION = result.ToLowerInvariant() + " desc";
                }
                else
                {
                    lvAreas.ItemsSource = vm.ListZones.OrderBy(x => x.sensorExtraInformation.title.Trim());
                    vm.curOrderACTION = result.ToLowerInvariant() + " asc";
                }
            }
            if (result.ToLowerInvariant().Contains("near"))
            {
                if (vm.curOrderACTION.Contains("near") && vm.curOrderACTION.ToLowerInvariant().Contains(" asc"))
                {
                    // GetDistance(0, 0) measures from the stored user location.
                    lvAreas.ItemsSource = vm.ListZones.OrderByDescending(x => x.GetDistance(0, 0));
                    vm.curOrderACTION = result.ToLowerInvariant() + " desc";
                }
                else
                {
                    lvAreas.ItemsSource = vm.ListZones.OrderBy(x => x.GetDistance(0, 0));
                    vm.curOrderACTION = result.ToLowerInvariant() + " asc";
                }
            }
            if (result.ToLowerInvariant().Contains("avail"))
            {
                if (vm.curOrderACTION.Contains("avail") && vm.curOrderACTION.ToLowerInvariant().Contains(" asc"))
                {
                    // Sorting on isOccupied ascending puts free bays first, since false orders
                    // before true.
                    lvAreas.ItemsSource = vm.ListZones.OrderByDescending(x => x.sensorStatus.isOccupied);
                    vm.curOrderACTION = result.ToLowerInvariant() + " desc";
                }
                else
                {
                    lvAreas.ItemsSource = vm.ListZones.OrderBy(x => x.sensorStatus.isOccupied);
                    vm.curOrderACTION = result.ToLowerInvariant() + " asc";
                }
            }
        }
        vm.HideLoading();
    }
    /// <summary>
    /// Back is consumed and opens the flyout menu instead of leaving the page.
    /// </summary>
    protected override bool OnBackButtonPressed()
    {
        this.Dispatcher.Dispatch(() =>
        {
            vm.ProgrammaticallyOpenFlyoutSideMenu();
        });
        return true;
    }
}
