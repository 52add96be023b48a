/*
 * Lists bus-bay sensors through a view model built with the page's navigation and the bus-bay
 * sensor type key. Each time the page appears it shows the list and runs the zone command. Picking
 * a sensor stores it and its type key in Settings, then navigates to the bus-bay details route.
 * Search text filters the view model's zones by title.
 */
using CalraRa.Models.SpacefinderModels;
using CalraRa.ViewModels;
using System.Diagnostics.CodeAnalysis;

namespace CalraRa;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class ListBusSensorsPage : ContentPage
{
    SensorCityListViewModel vm;
    public ListBusSensorsPage()
    {
        InitializeComponent();
        Settings.JumpToSelectedSensorArea = false;
        BindingContext = vm = new SensorCityListViewModel(Navigation, K.key_SensorType_ListBusBay);
        lvSensors.ItemTapped += (sender, e) =>
        {

            // Clearing the selection lets a later tap on the same row count as a new selection;
            // the change with no item is ignored by the type check in the handler.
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

    private async void LvSensors_ItemSelected(object? sender, SelectedItemChangedEventArgs e)
    {
        if (lvSensors.SelectedItem is not Sensor item) return;

        Settings.SetSelectedSensor(item);
        Settings.SelectedSensorKey = K.key_SensorType_ListBusBay;
        await Shell.Current.GoToAsync($"//listbusbays/detailsbusbay");
    }

    private void MainSearchBar_TextChanged(object sender, TextChangedEventArgs e)
    {
        var keyword = this.MainSearchBar.Text;

        // Each keystroke filters the full view-model list again, case-insensitively with both
        // sides trimmed, so " Bay 4 " matches a title "bay 4 north".
        if (!string.IsNullOrEmpty(keyword))
            lvSensors.ItemsSource = vm.ListZones.Where(x => x.sensorExtraInformation.title.ToLower().Trim().Contains(keyword.ToLower().Trim()));
        else
            lvSensors.ItemsSource = vm.ListZones;
    }


}
