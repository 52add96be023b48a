/*
 * Shows the third parking permit step: the constructor copies the vehicle registration, option,
 * zone, email and price into a view model bound to the page, the view model loads data each time
 * the page appears, and tapping a payment option runs the matching pay command.
 */
using System;
using System.Linq;
using Microsoft.Maui.Controls;
using CalraRa.Models;
using CalraRa.ViewModels;

namespace CalraRa;

public partial class ParkingPermitPageThree : ContentPage
{
	private ParkingPermitPageThreeViewModel vm;

	public ParkingPermitPageThree(string vrn, int permitOptionID, int zoneID, string email, decimal price)
	{
		InitializeComponent();

		vm = new ParkingPermitPageThreeViewModel(Navigation);
		vm.vrn = vrn;
		vm.permitOptionID = permitOptionID;
		vm.zoneID = zoneID;
		vm.email = email;
		vm.price = price;

		// Fields are set before binding, so the first bindings read the passed-in values.
		BindingContext = vm;
	}

	protected override async void OnAppearing()
	{
		base.OnAppearing();
		await vm.OnPageLoad();
	}

	private void cvPaymentOptions_SelectionChanged(object sender, SelectionChangedEventArgs e)
	{
		// Selections that are empty or not a CustomPaymentOption are ignored.
		var selectedItem = e.CurrentSelection?.FirstOrDefault() as CustomPaymentOption;
		if (selectedItem == null)
			return;

		((CollectionView)sender).SelectedItem = null;

		// Handle the selection
		switch (selectedItem.type)
		{
			// An option type without a case here does nothing.
			case CustomPaymentOptionType.NewCard:
				vm.PayNewCardCommand.Execute(false);
				break;
			case CustomPaymentOptionType.StoredCard:
				vm.PayStoredCardCommand.Execute(false);
				break;
			case CustomPaymentOptionType.StoredCredit:
				vm.PayStoredCreditCommand.Execute(false);
				break;
		}
	}
}
