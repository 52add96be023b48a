/*
 * Shows About content in a web view: each time the page appears, the view model fetches it, and
 * the page loads it as inline HTML or a URL. Back presses open the side menu instead.
 */
using CalraRa.ViewModels;

namespace CalraRa;

public partial class NewAboutPage : Microsoft.Maui.Controls.ContentPage
{
    InfoContentPageViewModel vm;

    public NewAboutPage()
	{
		InitializeComponent();

		BindingContext =  vm = new InfoContentPageViewModel(Navigation, Models.InfoContentType.About);
	}

    protected override async void OnAppearing()
    {
        base.OnAppearing();
        // Awaited so the flags and content read below are checked after the fetch.
        await vm.GatherInformation();
        if (vm.IsHTMLContent)
        {
            var source = new HtmlWebViewSource();
            source.Html = vm.Content.content;
            this.mybrowser.Source = source;
        }

        if (vm.IsURL)
            this.mybrowser.Source = vm.Content.content;
    }

    protected override bool OnBackButtonPressed()
    {
        var vm = new ViewModelBase(null);
        Dispatcher.Dispatch(() =>
        {
            vm.ProgrammaticallyOpenFlyoutSideMenu();
        });
        // Returning true cancels the default back navigation.
        return true;
    }
}
