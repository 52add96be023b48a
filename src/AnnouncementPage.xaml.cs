/*
 * Lists announcements from one AnnouncementViewModel and reloads them each time the page appears.
 * Selecting an item pushes a detail page for that announcement.
 */
using CalraRa.Models.User;
using CalraRa.ViewModels;

namespace CalraRa;

public partial class AnnouncementPage : ContentPage
{
    private AnnouncementViewModel vm;

    public AnnouncementPage()
    {
        InitializeComponent();
        BindingContext = vm = new AnnouncementViewModel();
        lvAnnouncements.ItemTapped += lvAnnouncements_ItemTapped;
        lvAnnouncements.ItemSelected += lvAnnouncements_ItemSelected;
    }

    protected override async void OnAppearing()
    {
        base.OnAppearing();
        // Get annoucements viewmodel logic
        await vm.GetAnnouncements(true);
    }

    private async void lvAnnouncements_ItemSelected(object sender, SelectedItemChangedEventArgs e)
    {
        if (lvAnnouncements.SelectedItem is not Announcement nav)
        { return; }

        await Navigation.PushAsync(new AnnouncementDetailPage(nav));
        // Clearing the selection after navigating lets the same item be chosen again. The
        // resulting null selection re-enters this handler and stops at the type check above.
        lvAnnouncements.SelectedItem = null;
    }

    private void lvAnnouncements_ItemTapped(object sender, ItemTappedEventArgs e)
    {
        lvAnnouncements.SelectedItem = null;
    }
}
