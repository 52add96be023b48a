/*
 * Page code-behind that loads its XAML layout, binds a view model given its Navigation, and sets
 * its title.
 */
using CalraRa.ViewModels;
using Microsoft.Maui.Controls.Xaml;

namespace CalraRa;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class AdditionalVehicleAddPage : ContentPage
{
	public AdditionalVehicleAddPage()
	{
		InitializeComponent();

		BindingContext = new AdditionalVehicleVM(Navigation);
        
        Title = K.title_AddVehicle;

    }
}
