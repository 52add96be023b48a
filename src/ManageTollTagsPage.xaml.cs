/*
 * Lists toll tags through a view model that is given the page's navigation and reloaded on each
 * appearance; a tapped tag opens its detail page, and back opens the side menu.
 */
using CalraRa.ViewModels;
using CalraRa.Models;

namespace CalraRa;

public partial class ManageTollTagsPage : ContentPage
{
    private readonly ManageTollTagsViewModel vm;

    public ManageTollTagsPage()
    {
        InitializeComponent();

        this.BindingContext = vm = new ManageTollTagsViewModel(Navigation);
    }

    protected override async void OnAppearing()
    {
        base.OnAppearing();

        await vm.OnPageLoad();
    }

    private void cvTollTags_SelectionChanged(object sender, SelectionChangedEventArgs e)
    {
        // Clearing the selection re-fires this handler with nothing selected, which this check
        // skips, and lets the same tag be tapped again.
        if (e.CurrentSelection.FirstOrDefault() is not CustomTollTagView tollTagView)
            return;

        ((CollectionView)sender).SelectedItem = null;

        Navigation.PushAsync(new ManageTollTagsDetailPage(tollTagView));
    }

    protected override bool OnBackButtonPressed()
    {
        Dispatcher.Dispatch(() =>
        {
            vm.ProgrammaticallyOpenFlyoutSideMenu();
        });

        // True suppresses the default back navigation.
        return true;
    }
}
