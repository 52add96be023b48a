/*
 * Code-behind for a top-up preference page that binds a view model, runs its load command once at
 * construction, reloads payment types each time the page appears, and refocuses the two dropdowns
 * when their arrows are tapped.
 */
using CalraRa.ViewModels;

namespace CalraRa;
using Microsoft.Maui.Controls;
using System;
using ViewModels;

public partial class TopupPreferencePage
{
    private TopUpPreferenceViewModel vm;

    public TopupPreferencePage()
    {
        InitializeComponent();
        BindingContext = vm = new TopUpPreferenceViewModel(Navigation);
        vm.OnPageLoadCommand.Execute(false);
    }

    protected override async void OnAppearing()
    {
        base.OnAppearing();
        await vm.GetPaymentTypes(true);
    }

    private void Arrow_OnTapped(object sender, EventArgs e)
    {
        // Unfocusing first makes the following Focus take effect even when the control already
        // holds focus.
        ddlAmount.Unfocus();
        ddlAmount.Focus();
    }
    
    private void PaymentTypesArrow_OnTapped(object sender, EventArgs e)
    {
        ddlPaymentTypes.Unfocus();
        ddlPaymentTypes.Focus();
    }
}
