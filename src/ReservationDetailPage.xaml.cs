/*
 * Shows a reservation's details in a web view built from the reservation ID; with the back button
 * hidden, Done or the GoToMain command leaves by replacing the main page with a new shell.
 */
using System;
using System.Net.Http;
using System.Windows.Input;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Xaml;
using Newtonsoft.Json;
using CalraRa.Models;

namespace CalraRa
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ReservationDetailPage : ContentPage
    {
        ICommand _goBack;
        public ICommand GoToMain
        {
            get { return _goBack; }
        }
        public void GoToMainMenu()
        {
            Application.Current.MainPage = new AppShell();
        }
        public ReservationDetailPage(long confirmedReservationID, string title = "Reservation Details")
        {
            InitializeComponent();
            _goBack = new Command(GoToMainMenu);
            // The ID fills {0} and "app" fills {1}, so ID 42 yields the base URI followed by
            // "42&src=app"; the base URI is expected to end where the ID value belongs.
            string url = string.Format(Settings.ReservationDetailsURI + "{0}&src={1}", confirmedReservationID, "app");
            mybrowser.Source = url;
            this.Title = title;
            NavigationPage.SetHasBackButton(this, false);
            ToolbarItem toolbarDone = new ToolbarItem();
            toolbarDone.Text = "Done";
            toolbarDone.Clicked += ToolbarDone_Clicked;
            this.ToolbarItems.Add(toolbarDone);
        }
        void ToolbarDone_Clicked(object sender, EventArgs e)
        {
            GoToMainMenu();
        }
    }
}
