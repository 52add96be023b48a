/*
 * Binds the page to a new view model built from the constructor's contact, order item and
 * extra-info arguments, then runs its address-details command.
 */
using CalraRa.Models;
using CalraRa.ViewModels;

namespace CalraRa;

public partial class OrderTagHolderTwoPage : ContentPage
{
	OrderTagHolderViewModel vm;

    public OrderTagHolderTwoPage(ContactDetails contactDetails, int orderItemID, string additionalInfo)
	{
		InitializeComponent();

		BindingContext = vm = new OrderTagHolderViewModel(Navigation, contactDetails, orderItemID, additionalInfo);

		// Must follow the assignment above, since vm is null until then.
		vm.GetAddressDetailsCommand.Execute(false);
	}

}
