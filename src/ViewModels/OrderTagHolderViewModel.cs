/*
 * Drives an order for a toll tag holder over two pages. GetOrderItems loads the orderable items,
 * selects the first so its ID, description and price are copied into bound properties, and then
 * fills TagsList with the account's toll tags. NextPage requires a tag choice and opens
 * OrderTagHolderTwoPage with the contact details, the order item ID and that tag's customStr. The
 * constructor that takes those three values keeps them for Pay. GetShippingDetails can replace the
 * contact details with the account's own. Pay checks the name and address, sends a single-item
 * payment request and opens StatusPage on success.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows.Input;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Xaml;
using CalraRa;
using CalraRa.Models;
using CalraRa.Service;
using CalraRa.ResponseModels;
using CalraRa.Helpers;

using MvvmHelpers;

namespace CalraRa.ViewModels
{
    public class OrderTagHolderViewModel : ViewModelBase
    {
        readonly IRestService _api;
        /// <summary>
        /// Replaced wholesale by GetOrderItems; the SelectedIndex setter reads from it by position.
        /// </summary>
        List<OrderItem> orderItems = new List<OrderItem>();
        public List<OrderItem> OrderItems
        {
            get => orderItems;
            set => SetProperty(ref orderItems, value);
        }
        /// <summary>
        /// -1 means no item is chosen, so the first move to 0 in GetOrderItems counts as a real
        /// change and the setter copies the first item's values.
        /// </summary>
        int selectedIndex = -1;
        public int SelectedIndex
        {
            get => selectedIndex;
            // Changing the index copies the item's id, description and price into the bound
            // properties. An index outside orderItems (-1, or 0 of an empty list) copies nothing.
            set
            {
                if (selectedIndex != value)
                {
                    selectedIndex = value;
                    OnPropertyChanged(nameof(SelectedIndex));

                    //picker binding
                    if (selectedIndex >= 0 && selectedIndex < orderItems.Count)
                    {
                        OrderItemID = orderItems[selectedIndex].orderItemID;
                        Description = orderItems[selectedIndex].orderItemDescription;
                        Price = orderItems[selectedIndex].orderItemPrice;
                    }
                }
            }
        }

        
        /// <summary>
        /// ReplaceRange swaps the whole contents with one collection-change notification instead of
        /// one per tag.
        /// </summary>
        public ObservableRangeCollection<TollTag> TagsList { get; } = new ObservableRangeCollection<TollTag>();

        /// <summary>
        /// Stays -1 until the user picks a tag. IsValidPageOne refuses to continue while it is -1,
        /// and NextPage reads TagsList at this index.
        /// </summary>
        int selectedTollTagIndex = -1;
        public int SelectedTollTagIndex
        {
            get => selectedTollTagIndex;
            set => SetProperty(ref selectedTollTagIndex, value);
        }



        //stored values

        string AdditionalInfo = "";
        string description = "";
        public string Description
        {
            get => description;
            set => SetProperty(ref description, value);
        }
        /// <summary>
        /// Set either by the picker through SelectedIndex or by the second constructor; Pay sends
        /// it as the single item's orderItemID.
        /// </summary>
        int OrderItemID;
        decimal price;
        public decimal Price
        {
            get => price;
            set => SetProperty(ref price, value);
        }
        /// <summary>
        /// The public field and the property share one value. Pay reads the field directly, so both
        /// routes see the same object.
        /// </summary>
        public ContactDetails contactDetails = new ContactDetails();
        public ContactDetails ContactDetails
        {
            get => contactDetails;
            set => SetProperty(ref contactDetails, value);
        }
        bool showMarketing;
        public bool ShowMarketing
        {
            get => showMarketing;
            set => SetProperty(ref showMarketing, value);
        }

        public OrderTagHolderViewModel(INavigation navigation) : base(navigation)
        {
            Title = "Tag Holder";
            _api = CalraRa.Service.ServiceHelper.GetService<IRestService>();
        }

        public OrderTagHolderViewModel(INavigation navigation, ContactDetails _contactDetails, int _orderItemID, string _additionalInfo) : base(navigation)
        {
            Title = "Tag Holder";
            _api = CalraRa.Service.ServiceHelper.GetService<IRestService>();
            ContactDetails = _contactDetails;
            OrderItemID = _orderItemID;
            AdditionalInfo = _additionalInfo;
        }

        /// <summary>
        /// Each read of these command properties builds a new Command around the matching method.
        /// </summary>
        public ICommand GetOrderItemsCommand
        {
            get
            {
                return new Command(async () => await GetOrderItems());
            }
        }

        public ICommand GetAddressDetailsCommand
        {
            get
            {
                return new Command(async () => await GetShippingDetails());
            }
        }

        public ICommand ProcessOrderCommand
        {
            get
            {
                return new Command(async () => await Pay());
            }
        }
        public ICommand NextPageCommand
        {
            get
            {
                return new Command(async () => await NextPage());
            }
        }
        async Task GetOrderItems()
        {

            try
            {
                ShowLoading("Loading...");

                OrderItemsResponse response = await _api.Tolling_GetOrderItems();
                if (response.status.success)
                {
                    OrderItems = response.items;

                    // Items are assigned before the index changes because the setter copies values
                    // out of orderItems.
                    SelectedIndex = 0;// default selection

                    // Tags load only after a successful item fetch and inside the same try block.
                    // A tag failure therefore goes to CrashError, and finally still hides the
                    // loading indicator.
                    await GetTollTags();
                }
                else
                {
                    ShowTimedPopupError(response.status.response);
                }

            }
            catch (Exception ex)
            {
                CrashError(ex);
            }
            finally
            {
                HideLoading();
            }
        }

        public async Task GetTollTags()
        {
            // Create a new manage toll tags page view model
            ManageTollTagsViewModel model = new ManageTollTagsViewModel();

            TollTagsResponse response = await model.GetTollTags();

            // An empty tag list leaves TagsList unchanged, so tags from an earlier load remain
            // selectable.
            if (response.tags.Count > 0)
            {
                TagsList.ReplaceRange(response.tags);
            }
        }

        async Task Pay()
        {
            // Validation runs before the loading indicator appears, so a failed check shows only
            // its own message.
            if (!IsValidPageTwo())
            {
                return;
            }

            try
            {
                ShowLoading("Processing Order...");

                // The order carries exactly one item with quantity 1, and AdditionalInfo becomes
                // that item's only additional information entry.
                List<Item> items = new List<Item>();
                Item item = new Item();
                item.quantity = 1;
                item.orderItemID = OrderItemID;
                item.additionalInformation = new List<string> { AdditionalInfo };
                items.Add(item);


                OrderItemRequest request = new OrderItemRequest();
                // deliveryAddress is the same ContactDetails object the page edits or that
                // GetShippingDetails loaded.
                request.deliveryAddress = contactDetails;
                request.items = items;

                RCResponse response = await _api.Tolling_OrderItemPayment(request);

                if (response.success)
                {
                    // The server's message text is shown on StatusPage.
                    await Navigation.PushAsync(new StatusPage(response.response));
                }
                else
                {
                    ShowTimedPopupError(response.response);
                }
            }
            catch (Exception ex)
            {
                CrashError(ex);
            }
            finally
            {
                HideLoading();
            }
        }

        async Task GetShippingDetails()
        {
            ShowLoading("Loading...");

            // A fresh AccountDetailsViewModel fetches the account. Only a non-null result replaces
            // the current details; otherwise the details passed to the constructor stay.
            AccountDetailsViewModel model = new AccountDetailsViewModel();

            await model.GetAccountDetails();

            if (model.ContactDetails != null)
            {
                ContactDetails = model.ContactDetails;
            }

            HideLoading();

        }

        async Task NextPage()
        {
            if (IsValidPageOne())
            {
                // The chosen tag's customStr travels on as the additional info that Pay later
                // places on the order item.
                await Navigation.PushAsync(new OrderTagHolderTwoPage(ContactDetails, OrderItemID, TagsList[selectedTollTagIndex].tagDetails.customStr));
            }

        }
        public bool IsValidPageOne()
        {
            if (selectedTollTagIndex == -1)
            {
                ShowTimedPopupError("Please select the tag the holder is for.");
                return false;
            }

            return true;

        }

        public bool IsValidPageTwo()
        {
            // Checks run in order and stop at the first failure, so with first and last name both
            // empty only the first-name message appears.
            if (string.IsNullOrEmpty(ContactDetails.firstName))
            {
                ShowTimedPopupError("first name is required.");
                return false;
            }

            if (string.IsNullOrEmpty(ContactDetails.lastName))
            {
                ShowTimedPopupError("last name is required.");
                return false;
            }

            if (string.IsNullOrEmpty(ContactDetails.addressLine1))
            {
                ShowTimedPopupError("address is required");
                return false;
            }

            return true;
        }
    }

}
