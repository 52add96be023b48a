/*
 * Lists reservations through a view model built with this page's Navigation, and opens a detail
 * page for whichever row is selected. Reservations are loaded when the page appears with an empty
 * list. Tapping a row clears its selection, and the hardware back button opens the side menu
 * instead of leaving the page.
 */
using CalraRa.Models.Reservation;
using CalraRa.ViewModels;
using Microsoft.Maui.Controls;

namespace CalraRa;

public partial class ReservationHistoryPage : ContentPage
{
    private ReservationHistoryViewModel vm;

    public ReservationHistoryPage()
    {
        InitializeComponent();
        vm = new ReservationHistoryViewModel(Navigation);
        BindingContext = vm;
        lvReservations.ItemSelected += Lv_ItemSelected;
    }

    private async void Lv_ItemSelected(object sender, SelectedItemChangedEventArgs e)
    {

        // Clearing SelectedItem below raises ItemSelected again with null, and this type test
        // returns early on that call.
        if (lvReservations.SelectedItem is not ReservationOverview selectedRentalOverview) return;
        
        await Navigation.PushAsync(new ReservationDetailPage(selectedRentalOverview.confirmedReservationID, "Reservation Details"));
        // Resetting the selection after navigation lets the same row be chosen again later.
        lvReservations.SelectedItem = null;
    }

    protected override void OnAppearing()
    {
        base.OnAppearing();

        // Attached here and removed in OnDisappearing, so repeated visits do not stack duplicate
        // handlers.
        lvReservations.ItemTapped += ListViewTapped;

        // Loading only when the list is empty keeps the existing items when returning from a
        // detail page.
        if (vm.reservations.Count == 0)
        {
            vm.GetReservationsCommand.Execute(false);
        }
    }

    protected override void OnDisappearing()
    {
        base.OnDisappearing();
        lvReservations.ItemTapped -= ListViewTapped;
    }

    private void ListViewTapped(object sender, ItemTappedEventArgs e)
    {
        if (sender is not ListView listView) return;
        listView.SelectedItem = null;
    }

    protected override bool OnBackButtonPressed()
    {
        this.Dispatcher.Dispatch(() =>
        {
            vm.ProgrammaticallyOpenFlyoutSideMenu();
        });
        // Returning true cancels the default back navigation, while the queued dispatch opens the
        // side menu.
        return true;
    }

}
