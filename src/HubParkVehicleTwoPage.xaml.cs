/*
 * Shows a parking summary page, copying a given summary onto a new view model that the page binds
 * to.
 */
namespace CalraRa;

using CalraRa.ViewModels;
using CalraRa.Models;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class HubParkVehicleTwoPage : ContentPage
{
    /// <summary>
    /// Stays null when the parameterless constructor runs.
    /// </summary>
    HubParkVehicleTwoViewModel vm;

    public HubParkVehicleTwoPage()
    {
        InitializeComponent();
        Title = K.title_ParkingSummary;
    }

    public HubParkVehicleTwoPage(HubParkingSummary summary)
    {
        InitializeComponent();
        vm = new HubParkVehicleTwoViewModel(Navigation);
        Title = K.title_ParkingSummary;

        // The summary and its priceDetails must be non-null, since Price is read from
        // priceDetails.
        vm.Zone = summary.zone;
        vm.DurationName = summary.durationName;
        vm.DurationValue = summary.durationValue;
        vm.VehicleRegistration = summary.vehicleRegistration;
        vm.HasDurations = summary.hasDurations;
        vm.Price = summary.priceDetails.price;
        vm.PriceDetails = summary.priceDetails;
        vm.friendID = summary.friendID;

        // Set last, so bindings first read the filled-in values.
        BindingContext = vm;
    }
}
