/*
 * Code-behind for the toll tag activation page: it binds a view model built with this page's
 * Navigation, loads vehicle classes each time the page appears, and turns the back button into
 * opening the side menu.
 */
using System;
using Microsoft.Maui.Controls;
using CalraRa.ViewModels;

namespace CalraRa;

public partial class ActivateTollTagPage
{
    private readonly ActivateTollTagViewModel vm;

    public ActivateTollTagPage()
    {
        InitializeComponent();
        BindingContext = vm = new ActivateTollTagViewModel(Navigation);
    }

    protected override void OnAppearing()
    {
        base.OnAppearing();
        
        vm.GetVehicleClassesCommand.Execute(false);
    }

    private void DDLArrow_OnTapped(object? sender, EventArgs e)
    {
        // Unfocusing first makes Focus reopen the dropdown even if it already has focus.
        ddlVehicleClass.Unfocus();
        ddlVehicleClass.Focus();
    }
    
    protected override bool OnBackButtonPressed()
    {
        Dispatcher.Dispatch(() =>
        {
            vm.ProgrammaticallyOpenFlyoutSideMenu();
        });
        // Returning true stops the default back navigation.
        return true;
    }
}
