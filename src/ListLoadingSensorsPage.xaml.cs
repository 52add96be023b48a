/*
 * Shows a searchable list of loading-bay sensors through SensorCityListViewModel, created with the
 * loading-bay sensor key. Each appearance shows the list and reloads zones; choosing a sensor
 * stores it in Settings and opens its details route.
 */
using CalraRa.Helpers;
using CalraRa.Models.SpacefinderModels;

namespace CalraRa;

public partial class ListLoadingSensorsPage : ContentPage
{
    CalraRa.ViewModels.SensorCityListViewModel vm;
    public ListLoadingSensorsPage()
    {
        InitializeComponent();
        Settings.JumpToSelectedSensorArea = false;
        
        this.BindingContext = vm = new CalraRa.ViewModels.SensorCityListViewModel(Navigation, K.key_SensorType_ListLoadingBay);
        // Clearing the selection on tap lets the same sensor be picked again; the resulting null
        // selection returns early in the handler.
        lvSensors.ItemTapped += (sender, e) => { lvSensors.SelectedItem = null; };
        lvSensors.ItemSelected += LvSensors_ItemSelected;
    }
    protected override void OnAppearing()
    {
        base.OnAppearing();
        vm.ShowSensorList = true;
        vm.GetZonesCommand.Execute(false);
    }

    private async void LvSensors_ItemSelected(object sender, SelectedItemChangedEventArgs e)
    {
        var sensor = lvSensors.SelectedItem as Sensor;
        if (sensor is null)
            return;

        Settings.SetSelectedSensor(sensor);
        Settings.SelectedSensorKey = K.key_SensorType_ListLoadingBay;
        await Shell.Current.GoToAsync("//listloadingbays/detailsloadingbay");
    }

    private void MainSearchBar_TextChanged(object sender, TextChangedEventArgs e)
    {
        var keyword = MainSearchBar.Text;

        if (!string.IsNullOrEmpty(keyword))
        {
            lvSensors.ItemsSource = vm.ListZones.Where(x =>
            {
                // Matching ignores case and outer spaces, so keyword " Dock" finds title "Main
                // dock 3".
                return x.sensorExtraInformation.title.ToLower().Trim().Contains(keyword.ToLower().Trim());
            });
        }else
        {
            lvSensors.ItemsSource = vm.ListZones;
        }
    }
}
