/*
 * Shows a list of accessible-bay sensors from a view model, narrows it by search text, and opens a
 * detail route when a sensor is chosen. The chosen sensor and its type key are passed on through
 * static Settings before navigating.
 */
using CalraRa.Helpers;
using CalraRa.Models.SpacefinderModels;
using CalraRa.ViewModels;
using System;
using System.Linq;
namespace CalraRa;

public partial class ListAccessibleBaySensorsPage : ContentPage
{
    SensorCityListViewModel vm;
    public ListAccessibleBaySensorsPage()
    {
        InitializeComponent();
        Settings.JumpToSelectedSensorArea = false;
        BindingContext = vm = new SensorCityListViewModel(Navigation, K.key_SensorType_ListAccessible);

        lvSensors.ItemTapped += (object sender, ItemTappedEventArgs e) =>
        {
            // Clearing the selection lets a later tap on the same row raise ItemSelected again.
            // The null change this causes is caught by the check in the handler.
            lvSensors.SelectedItem = null;
        };
        lvSensors.ItemSelected += LvSensors_ItemSelected;
        Settings.JumpToSelectedSensorArea = false;
    }

    protected override void OnAppearing()
    {
        base.OnAppearing();
        vm.ShowSensorList = true;
        this.vm.GetZonesCommand.Execute(false);

    }

    private async void LvSensors_ItemSelected(object sender, SelectedItemChangedEventArgs e)
    {
        Sensor selectedSensor = lvSensors.SelectedItem as Sensor;
        // A null arrives when the tap handler clears the selection.
        if (selectedSensor == null)
        {
            return;
        }
        // Both values are set before GoToAsync, so they are already stored when the route is
        // reached.
        Settings.SetSelectedSensor(selectedSensor);
        Settings.SelectedSensorKey = K.key_SensorType_ListAccessible;
        await Shell.Current.GoToAsync($"//listaccessiblebays/detailsaccessiblebay");
    }

    void MainSearchBar_TextChanged(System.Object sender, Microsoft.Maui.Controls.TextChangedEventArgs e)
    {
        string keyword = MainSearchBar.Text;
        if (!string.IsNullOrEmpty(keyword))
        {
            // Case-insensitive substring match on trimmed text, e.g. keyword " Park " matches the
            // title "Carpark 3".
            lvSensors.ItemsSource = vm.ListZones.Where((x => x.sensorExtraInformation.title.ToLower().Trim().Contains(keyword.ToLower().Trim())));
        }
        else
        {
            // Empty search text restores the full list.
            lvSensors.ItemsSource = vm.ListZones;
        }
    }
}
