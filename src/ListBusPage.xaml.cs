/*
 * Lists sensor areas for one sensor type and opens the "listbussensors" route for the area the
 * user picks, storing its ID in Settings first. When Settings holds an area and asks to jump to
 * it, the page skips loading the list and navigates straight there. The back button opens the side
 * menu instead.
 */
using CalraRa.Models.SpacefinderModels;
using CalraRa.ViewModels;

namespace CalraRa;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class ListBusPage : ContentPage
{
    SensorCityListViewModel vm;
    public ListBusPage()
    {
        InitializeComponent();

        BindingContext = vm = new SensorCityListViewModel(Navigation, K.key_SensorType_ListBusBay);

        lvCities.ItemTapped += (sender, e) =>
        {
            // Clearing the selection on each tap lets a second tap on the same area raise
            // ItemSelected again.
            lvCities.SelectedItem = null;
        };

        lvCities.ItemSelected += LvCities_ItemSelected;

    }


 


    protected async override void OnAppearing()
    {
        base.OnAppearing();
        vm.ShowAreaList = true;

        if (Settings.SelectedSensorAreaID > 0 && Settings.JumpToSelectedSensorArea)
        {
            await Shell.Current.GoToAsync("listbussensors");
        }
        else
            vm.GetCitiesCommand.Execute(false);
    }



    async void LvCities_ItemSelected(object sender, SelectedItemChangedEventArgs e)
    {
        var a = lvCities.SelectedItem as SensorArea;
        if (a is null)
            return;

        Settings.SelectedSensorAreaID = a.sensorAreaID;


        await Shell.Current.GoToAsync("listbussensors");

        // Clearing raises ItemSelected once more with no item, which the null check above ignores.
        lvCities.SelectedItem = null;
    }

    protected override bool OnBackButtonPressed()
    {
        Dispatcher.Dispatch(() =>
        {
            vm.ProgrammaticallyOpenFlyoutSideMenu();
        });

        // Returning true consumes the back press, so the page is not popped.
        return true;
    }
}
