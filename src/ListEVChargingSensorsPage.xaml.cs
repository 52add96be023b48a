/*
 * Shows a searchable list of EV charging sensors. Each appearance reloads zones through the view
 * model, picking a sensor stores it in Settings and opens its detail route, and typing filters the
 * list by title.
 */
using CalraRa.ViewModels;
using CalraRa.Models.SpacefinderModels;
namespace CalraRa;
public partial class ListEVChargingSensorsPage : ContentPage
{
    private SensorCityListViewModel vm;
    public ListEVChargingSensorsPage()
    {
        InitializeComponent();
        Settings.JumpToSelectedSensorArea = false;
        BindingContext = vm = new SensorCityListViewModel(Navigation, K.key_SensorType_ListEV);
        lvSensors.ItemTapped += (sender, e) =>
        {
            // Clearing the selection lets the same row be selected again on a later tap.
            lvSensors.SelectedItem = null;
        };
        lvSensors.ItemSelected += LvSensors_ItemSelected;

    }

    protected override void OnAppearing()
    {
        base.OnAppearing();
        vm.ShowSensorList = true;
        vm.GetZonesCommand.Execute(false);
    }

    async void LvSensors_ItemSelected(object sender, SelectedItemChangedEventArgs e)
    {
        // Also skips the null selection raised when the tap handler clears SelectedItem.
        if (lvSensors.SelectedItem is not Sensor item)
            return;

        Settings.SetSelectedSensor(item);
        Settings.SelectedSensorKey = K.key_SensorType_ListEV;
        await Shell.Current.GoToAsync("//listevchargingbays/detailsevchargingbay");
    }

    private void MainSearchBar_TextChanged(object sender, TextChangedEventArgs e)
    {
        var keyword = MainSearchBar.Text;
        if (!string.IsNullOrEmpty(keyword))
        {
            // Matching ignores case and outer spaces, e.g. " Bay " matches the title "North bay
            // 2".
            lvSensors.ItemsSource = vm.ListZones.Where(x => x.sensorExtraInformation.title.ToLower().Trim().Contains(keyword.ToLower().Trim()));
        }
        else
            lvSensors.ItemsSource = vm.ListZones;
    }
}
