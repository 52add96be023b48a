/*
 * Binds an editing view model for the given additional vehicle to the page, then initializes its
 * car park access status.
 */
using CalraRa.Shared.Models.VehicleManagement;
using CalraRa.ViewModels;

namespace CalraRa;

public partial class AdditionalVehicleEditPage : ContentPage
{
	AdditionalVehicleVM vm;

	public AdditionalVehicleEditPage(AdditionalVehicle model)
	{
		InitializeComponent();

		// The field and the binding context share one view model instance.
		BindingContext = vm = new AdditionalVehicleVM(Navigation, model);

		vm.InitCarParkAccessStatusCommand.Execute(false);
	}
}
