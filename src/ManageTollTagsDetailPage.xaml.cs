/*
 * Shows the detail page for one toll tag, binding a view model that loads vehicle classes once at
 * construction and reloads assigned EV tags every time the page appears.
 */
using CalraRa.Models;
using CalraRa.ViewModels;

namespace CalraRa;

public partial class ManageTollTagsDetailPage : ContentPage
{
    private ManageTollTagsDetailViewModel vm;
    
    public ManageTollTagsDetailPage(CustomTollTagView tollTag)
    {
        InitializeComponent();
        this.BindingContext = vm = new ManageTollTagsDetailViewModel(this.Navigation, tollTag);
        vm.GetVehicleClassesCommand.Execute(false);
    }

    protected override async void OnAppearing()
    {
        base.OnAppearing();
        await vm.GetAssignedEVTags();
    }

    private void DDLArrow_OnTapped(object sender, EventArgs e)
    {
        // Unfocus comes first so that tapping the arrow focuses the control again even when it
        // already has focus.
        ddlVehicleClass.Unfocus();
        ddlVehicleClass.Focus();
    }
}
