/*
 * Each time the page appears, it loads a notice through its view model and shows it in a web view,
 * as inline HTML or a URL.
 */
using CalraRa.ViewModels;

namespace CalraRa;

public partial class ImportantNoticePage : ContentPage
{
	private ImportantNoticePageViewModel vm;

    public ImportantNoticePage()
	{
		InitializeComponent();
		BindingContext = vm = new(Navigation);
	}

	protected override async void OnAppearing()
	{
		base.OnAppearing();

		await vm.GetImportantNotice();

		if (vm.IsHTMLContent)
		{
			mybrowser.Source = new HtmlWebViewSource { Html = vm.Content.htmlContent };
		}

		// Checked after the HTML case, so a URL replaces HTML when both flags are set.
		if (vm.IsURL)
		{
			mybrowser.Source = vm.Content.uri;
		}
	}
}
