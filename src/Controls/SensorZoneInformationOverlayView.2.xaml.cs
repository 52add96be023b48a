using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Xaml;

namespace CalraRa.Controls;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class SensorZoneInformationOverlayView : ContentView
{
	public SensorZoneInformationOverlayView()
	{
		// No BindingContext is set here, so the bindings use the inherited one.
		InitializeComponent();
	}
}
