/*
 * Builds a view model from the plan, contact, vehicle and payment-type details passed in, binds
 * the page to it and runs its load command. Taps in the payment options list are then routed to
 * one of three view model payment commands by option type.
 */
using CalraRa.Controls;
using CalraRa.Converters;
using CalraRa.Models;
using CalraRa.ViewModels;

using System.Linq;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Xaml;

namespace CalraRa;

public partial class OrderTollTagThreePage : ContentPage
{
    private OrderTollTagPageThreeViewModel vm;

    public OrderTollTagThreePage()
    {
        InitializeComponent();
    }

    public OrderTollTagThreePage(
        string planName,
        int planID,
        ContactDetails contactDetails,
        string vehicleRegistration,
        int vehicleClassID,
        string vehicleClassName,
        bool isOffStreetParking,
        bool isEV,
        int accountPaymentTypeID)
    {
        InitializeComponent();
        // The page's own Navigation is handed over so the view model can move between pages.
        vm = new OrderTollTagPageThreeViewModel(
            Navigation,
            planName,
            planID,
            contactDetails,
            vehicleRegistration,
            vehicleClassID,
            vehicleClassName,
            isOffStreetParking,
            isEV, accountPaymentTypeID);
        BindingContext = vm;
        vm.OnPageLoadCommand.Execute(false);
    }

    private void cvPaymentOptions_SelectionChanged(object sender, SelectionChangedEventArgs e)
    {
        var op = e.CurrentSelection.FirstOrDefault() as CustomPaymentOption;
        // Clearing SelectedItem below raises this event again with an empty selection, which this
        // check ends; clearing also lets the same option be tapped twice.
        if (op == null)
            return;

        ((CollectionView)sender).SelectedItem = null;

        switch (op.type)
        {
            case CustomPaymentOptionType.NewCard:
                vm.PayNewCardCommand.Execute(false);
                break;
            case CustomPaymentOptionType.StoredCard:
                vm.PayStoredCardCommand.Execute(false);
                break;
            case CustomPaymentOptionType.StoredCredit:
                vm.PayStoredCreditCommand.Execute(false);
                break;
            // Any other option type does nothing.
            default:
                break;
        }
    }
}
