/*
 * Shows the user's saved favourite EV charging bays, read from Settings each time the page
 * appears, in a list they can search, sort and open. Every search or sort swaps the list's
 * ItemsSource for a view over vm.ListZones, so that collection stays the single full source.
 * Tapping a bay stores it in Settings before the Shell route to the details page opens, since that
 * page reads the selection from there.
 */
using CalraRa.Helpers;
using CalraRa.Models.SpacefinderModels;
using CalraRa.Service;
using CalraRa.Services;
using CalraRa.ViewModels;

namespace CalraRa;

public partial class FavEVChargingBayPage : ContentPage
{
    FavSensorListViewModel vm;
    IDialogService _dialogService;

    public FavEVChargingBayPage()
	{
        InitializeComponent();

        this._dialogService = ServiceHelper.GetService<IDialogService>();

        BindingContext = vm = new FavSensorListViewModel(Navigation);

        // Clearing the selection on every tap lets the same bay be tapped again. It also fires
        // ItemSelected with a null item, which the handler's type check ignores.
        lvAreas.ItemTapped += (object sender, ItemTappedEventArgs e) =>
        {
            lvAreas.SelectedItem = null;
        };

        //click event
        lvAreas.ItemSelected += LvAreas_ItemSelected;
    }

    /// <summary>
    /// Rebuilt on every appearance, so favourites changed on another page show here on return.
    /// </summary>
    protected override void OnAppearing()
    {
        base.OnAppearing();
        vm.ShowLoading("Loading...");

        List<Sensor> _favouritesList = new List<Sensor>();
        var EVFavList = Settings.GetEVFavList();
        // OrderByDescending on a bool puts true first, so online bays lead and the original order
        // is kept within each group.
        foreach (var item in EVFavList.OrderByDescending(x => x.sensorStatus.isOnline.Equals(true)).ToList())
        {
            item.Favourited = true;
            item.NotFavourited = false;
            item.StarColor = K.goldcolor;
            _favouritesList.Add(item);
        }

        vm.ListZones.ReplaceRange(_favouritesList);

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

        lvAreas.ItemsSource = vm.ListZones;

        vm.HideLoading();
    }


    /// <summary>
    /// The order matters: the sensor and its list type are saved in Settings before navigating, so
    /// the details page can find them.
    /// </summary>
    async void LvAreas_ItemSelected(object sender, SelectedItemChangedEventArgs e)
    {
        if (lvAreas.SelectedItem is not Sensor sensor)
            return;

        Settings.SetSelectedSensor(sensor);
        Settings.SelectedSensorKey = K.key_SensorType_ListEV;

        await Shell.Current.GoToAsync("//favevcharging/detailsevchargingbay");
    }

    private void MainSearchBar_TextChanged(object sender, TextChangedEventArgs e)
    {
        var keyword = MainSearchBar.Text;
        if (!string.IsNullOrEmpty(keyword))
        {
            // Trimmed, case-insensitive substring match, so a keyword of " main " matches "Main
            // St".
            lvAreas.ItemsSource = vm.ListZones
                .Where(x => x.sensorExtraInformation.title.ToLower().Trim().Contains(keyword.ToLower().Trim()));
        }
        else
        {
            lvAreas.ItemsSource = vm.ListZones;
        }
    }

    /// <summary>
    /// Picking the same option twice in a row toggles its direction. For example, "Street name"
    /// gives "street name asc", then "street name desc", then ascending again. Any other option
    /// starts ascending. A result matching none of the keywords changes nothing.
    /// </summary>
    private async void tbZoneType_Clicked_1(object sender, EventArgs e)
    {
        vm.ShowLoading("Loading...");
        var result = await this._dialogService.DisplayActionSheet("Order by", "Close", null, "Street name", "Nearest to me", "Available");

        if (result != null)
        {
            if (string.IsNullOrEmpty(vm.curOrderACTION))
            {
                vm.curOrderACTION = "default";
            }

            if (result.ToLowerInvariant().Contains("street"))
            {
                if (vm.curOrderACTION.Contains("street") && vm.curOrderACTION.ToLowerInvariant().Contains(" asc"))
                {
                    // Each sort reads the full vm.ListZones, so any search filter in place is
                    // replaced.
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
                    lvAreas.ItemsSource = vm.ListZones.OrderByDescending(x => x.sensorStatus.isOccupied);
                    vm.curOrderACTION = result.ToLowerInvariant() + " desc";
                }
                else
                {
                    // false sorts before true, so ascending lists unoccupied bays first.
                    lvAreas.ItemsSource = vm.ListZones.OrderBy(x => x.sensorStatus.isOccupied);
                    vm.curOrderACTION = result.ToLowerInvariant() + " asc";
                }
            }
        }

        vm.HideLoading();
    }

    /// <summary>
    /// Returning true consumes the back press, so the page stays and the flyout side menu opens
    /// instead.
    /// </summary>
    protected override bool OnBackButtonPressed()
    {
        Dispatcher.Dispatch(() =>
        {
            vm.ProgrammaticallyOpenFlyoutSideMenu();
        });
        return true;
    }
}
