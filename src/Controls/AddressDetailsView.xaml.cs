/*
 * Code-behind for a XAML content view whose constructor builds its layout from compiled markup.
 */
using Microsoft.Maui.Controls.Xaml;

namespace CalraRa.Controls;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class AddressDetailsView : ContentView
{
	public AddressDetailsView()
	{
		InitializeComponent();
	}
}
