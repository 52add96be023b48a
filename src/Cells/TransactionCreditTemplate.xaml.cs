/*
 * Defines a MAUI list cell whose layout is declared in XAML compiled at build time.
 */
namespace CalraRa.Cells
{
	[global::Microsoft.Maui.Controls.Xaml.XamlCompilation(global::Microsoft.Maui.Controls.Xaml.XamlCompilationOptions.Compile)]
	public partial class TransactionCreditTemplate : global::Microsoft.Maui.Controls.ViewCell
	{
		public TransactionCreditTemplate()
		{
			// Loads the XAML layout; named elements stay null until this call runs.
			InitializeComponent();
		}
	}
}
