/*
 * Shows one announcement through its own AnnouncementViewModel and, each time the page appears,
 * reports it as opened if its opened flag is still false.
 */
using CommunityToolkit.Mvvm.Input;
using CalraRa.ViewModels;

namespace CalraRa;

public partial class AnnouncementDetailPage : ContentPage
{
    private AnnouncementViewModel vm;
    public AnnouncementDetailPage(Models.User.Announcement announcement)
    {
        InitializeComponent();

        vm = new AnnouncementViewModel(announcement);
        BindingContext = vm;
    }

    protected override async void OnAppearing()
    {
        base.OnAppearing();

        // ensure the announcement is marked as read
        if (!vm.Announcement.opened)
        {
            // ConfigureAwait(false) lets execution resume off the UI thread, which is harmless
            // here because nothing runs after this await.
            await vm.AnnoucementOpened(vm.Announcement.recordID).ConfigureAwait(false);
        }


    }
}
