/*
 * Shows a parking summary: the constructor that takes a ParkingSummary copies its fields into a
 * new view model, binds the page to it and, when the zone allows card payment, runs the command
 * that gets stored cards.
 */
using CalraRa.ViewModels;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Xaml;
using CalraRa.Models.Parking;

namespace CalraRa
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ParkVehicleTwoPage : ContentPage
    {
        /// <summary>
        /// Stays null when the parameterless constructor is used, so that page sets no binding
        /// context.
        /// </summary>
        ParkVehicleTwoViewModel vm = null;
        
        public ParkVehicleTwoPage()
        {
            InitializeComponent();
			Title = K.title_ParkingSummary;
        }

        public ParkVehicleTwoPage(ParkingSummary summary)
        {
            InitializeComponent();
			vm = new ParkVehicleTwoViewModel(Navigation);
			Title = K.title_ParkingSummary;
			vm.Zone = summary.zone;
			vm.DurationName = summary.durationName;
			vm.DurationValue = summary.durationValue;
			vm.VehicleRegistration = summary.vehicleRegistration;
			vm.SmsExpiry = summary.sms;
			vm.HasDurations = summary.hasDurations;
			vm.Price = summary.price;
			vm.friendID = summary.friendID;

			vm.ParkInFutureSelected = summary.parkInTheFutureSelected;
			vm.ParkInFutureStartDatetime = summary.parkInTheFutureDate;

			BindingContext = vm;

			if (vm.Zone.paymentOptions.card)
			{
				vm.GetStoredCardsCommand.Execute(false);
			}
        }
    }
}
