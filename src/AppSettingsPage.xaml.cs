/*
 * Binds a new settings view model, hides the overlay toggle when app control settings turn the map
 * overlay off, saves the dark-theme choice and reapplies the theme on leaving, and turns the back
 * button into opening the side menu.
 */
using CalraRa.Shared.ViewModels;
using System.Diagnostics.CodeAnalysis;

namespace CalraRa;

public partial class AppSettingsPage : ContentPage
{
	AppSettingsViewModel vm;
	public AppSettingsPage()
	{
		InitializeComponent();

		 
		BindingContext = vm = new AppSettingsViewModel();

        Title = K.title_AppSettings;

        Models.AppControlSettingsResponse appControlSettings = Settings.DeserializeAndReturnAppControlSettingsResponse(); 
        Models.AppControlSettings appSettings = appControlSettings.appSettings;

        if (!appSettings.on_MapOverlay)
        {
            lblShowOverlay.IsVisible   = false;
            switchShowOverlay.IsVisible = false;

        }

    }

    protected override void OnDisappearing()
    {
        base.OnDisappearing();
        // The choice is stored before SetTheme runs, so the theme it applies reflects it.
        Settings.ShowDarkTheme = vm.ShowDarkTheme;

        Settings.SetTheme();

    }

    protected override bool OnBackButtonPressed()
    {
        Dispatcher.Dispatch(() => {

            vm.ProgrammaticallyOpenFlyoutSideMenu();

        });
        // Returning true consumes the back press, so the page is not popped.
        return true;

    }
}
