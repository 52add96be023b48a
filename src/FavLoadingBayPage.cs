/*
 * Lists the favourite loading-bay sensors stored in Settings, rebuilding the list each time the
 * page appears and marking every entry as favourited with a gold star. The view model's ListZones
 * holds that list. The search box and the sort action sheet replace the list view's ItemsSource
 * with filtered or ordered views of ListZones, but leave the collection itself unchanged.
 * Selecting a row stores that sensor in Settings and navigates to the details route, and the back
 * button opens the flyout menu instead of leaving the page.
 */
using CalraRa.Models.SpacefinderModels;
using CalraRa.Service;
using CalraRa.ViewModels;
using System;

namespace CalraRa;

public partial class FavLoadingBayPage : ContentPage
{
	FavSensorListViewModel vm;
	IDialogService _dialogService;

	public FavLoadingBayPage()
	{
		InitializeComponent();

		_dialogService = ServiceHelper.GetService<IDialogService>();

        // The view model gets this page's Navigation and serves as the binding context and as the
        // holder of the list and sort state.
        BindingContext = vm = new FavSensorListViewModel(Navigation);

        lvAreas.ItemTapped += LvAreas_ItemTapped;

		lvAreas.ItemSelected += LvAreas_ItemSelected;

	}

	void LvAreas_ItemTapped(System.Object sender, ItemTappedEventArgs e)
    {
        // Clearing the selection after a tap lets the same bay be chosen again on a later tap; the
        // selection handler ignores the resulting null selection.
        lvAreas.SelectedItem = null;
    }

    protected override void OnAppearing()
    {
        base.OnAppearing();
        vm.ShowLoading("Loading...");

        List<Sensor> listFav = new List<Sensor>();

        // Ordering descending on isOnline being true puts online sensors before offline ones, and
        // the stable sort keeps the stored order within each group.
        foreach(Sensor n in Settings.GetLoadingBayFavList().OrderByDescending(x => x.sensorStatus.isOnline.Equals(true)).ToList())
        {
            n.Favourited = true;
            n.NotFavourited = false;
            n.StarColor = K.goldcolor;

            listFav.Add(n);
        }

        vm.ListZones.ReplaceRange(listFav);

        // The two flags are set opposite to each other, so the page shows either the empty state
        // or the list.
        if(vm.ListZones.Count == 0)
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

    private async void LvAreas_ItemSelected(object sender, SelectedItemChangedEventArgs e)
    {
        Sensor sensor = lvAreas.SelectedItem as Sensor;
        if (sensor == null)
            return;

        Settings.SetSelectedSensor(sensor);
        Settings.SelectedSensorKey = K.key_SensorType_ListLoadingBay;

        await Shell.Current.GoToAsync("//favloading/detailsloadingbay");
    }

    private void MainSearchBar_TextChanged(object sender, TextChangedEventArgs e)
    {
        var keyword = MainSearchBar.Text;
        if (!string.IsNullOrEmpty(keyword))
        {
            // Keeps entries whose trimmed, lower-cased title contains the trimmed, lower-cased
            // keyword. Because filtering starts from ListZones, any sort chosen earlier is
            // dropped, and clearing the text restores the unsorted list.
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
        string activeZones = await _dialogService.DisplayActionSheet(
                               "Order by", "Close", null, "Street name", "Nearest to me", "Available");

        if (activeZones != null)
        {
            // curOrderACTION records the last sort as the option plus " asc" or " desc", and
            // choosing the same option again toggles the direction. For example, the first "Street
            // name" sorts ascending and stores "street name asc", the second sorts descending, and
            // the third ascending again.
            if (String.IsNullOrEmpty(vm.curOrderACTION))
            {
                vm.curOrderACTION = "default";
            }

            if (activeZones.ToLowerInvariant().Contains("street"))
            {
                if (vm.curOrderACTION.Contains("street") && vm.curOrderACTION.ToLowerInvariant().Contains(" asc"))
                {
                    lvAreas.ItemsSource = vm.ListZones.OrderByDescending(x => x.sensorExtraInformation.title.Trim());
                    vm.curOrderACTION = activeZones.ToLowerInvariant() + " desc";
                }
                else
                {
                    lvAreas.ItemsSource = vm.ListZones.OrderBy(x => x.sensorExtraInformation.title.Trim());
                    vm.curOrderACTION = activeZones.ToLowerInvariant() + " asc";
                }
            }

            if(activeZones.ToLowerInvariant().Contains("near"))
            {
                if (vm.curOrderACTION.Contains("near") && vm.curOrderACTION.ToLowerInvariant().Contains(" asc"))
                {
                    // GetDistance(0, 0) measures from the stored user location.
                    lvAreas.ItemsSource = vm.ListZones.OrderByDescending(x => x.GetDistance(0, 0));
                    vm.curOrderACTION = activeZones.ToLowerInvariant() + " desc";
                }
                else
                {
                    lvAreas.ItemsSource = vm.ListZones.OrderBy(x => x.GetDistance(0, 0));
                    vm.curOrderACTION = activeZones.ToLowerInvariant() + " asc";
                }
            }

            if (activeZones.ToLowerInvariant().Contains("avail"))
            {
                if (vm.curOrderACTION.Contains("avail") && vm.curOrderACTION.ToLowerInvariant().Contains(" asc"))
                {
                    lvAreas.ItemsSource = vm.ListZones.OrderByDescending(x => x.sensorStatus.isOccupied);
                    vm.curOrderACTION = activeZones.ToLowerInvariant() + " desc";
                }
                else
                {
                    // False sorts before true, so ascending lists unoccupied bays first.
                    lvAreas.ItemsSource = vm.ListZones.OrderBy(x => x.sensorStatus.isOccupied);
                    vm.curOrderACTION = activeZones.ToLowerInvariant() + " asc";
                }
            }
        }

        vm.HideLoading();

    }

    protected override bool OnBackButtonPressed()
    {
        // Returning true consumes the back press, so the flyout opens and the page stays.
        this.Dispatcher.Dispatch(() => { vm.ProgrammaticallyOpenFlyoutSideMenu(); });
        return true;
    }
}
