/*
 * Backs a payment details screen titled from K.title_PaymentDetails. GetStoredCards loads the
 * account's cards and shows the first card's mask with an add or change label. AddUpdateCard opens
 * PaymentGatewayPage at a server-supplied URI to store a card. RemoveCardCommand asks for
 * confirmation, then removes the first card and shows the server's reply on the status route.
 * RemoveCard depends on GetStoredCards having filled storedCardsResponse first.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Devices;
using CalraRa.Models;
using CalraRa.RequestModels;
using CalraRa.ResponseModels;
using CalraRa.Service;
using Acr.UserDialogs;
using CalraRa.Shared.Models.Payment;
using CalraRa.Models.Vehicle;

namespace CalraRa.ViewModels
{
    public class PaymentViewModel : ViewModelBase
    {
        private IRestService _api;

        bool hasCards;
        string cardMask = "";
        string buttonText = "";


        /// <summary>
        /// Sets the title, passes a null navigation to the base, and leaves storedCardsResponse
        /// unset until GetStoredCards assigns it.
        /// </summary>
        public PaymentViewModel() : base(null)
        {
            Title = K.title_PaymentDetails;
            _api = ServiceHelper.GetService<IRestService>();
        }

        public PaymentViewModel(INavigation navigation) : base(navigation)
        {
            Title = K.title_PaymentDetails;
            _api = ServiceHelper.GetService<IRestService>();
            // An empty response means the field is non-null before the first load.
            storedCardsResponse = new StoredCardsResponse();
        }

        public StoredCardsResponse storedCardsResponse { get; set; }


        public string CardMask
        {
            get { return cardMask; }
            set { SetProperty(ref cardMask, value); }
        }
        public string ButtonText
        {
            get { return buttonText; }
            set { SetProperty(ref buttonText, value); }
        }

        public bool HasCards
        {
            get { return hasCards; }
            set { SetProperty(ref hasCards, value); }
        }

        /// <summary>
        /// Each command property returns a new Command on every read.
        /// </summary>
        public ICommand GetStoredCardsCommand
        {
            get
            {
                return new Command(async () =>
                {
                    await GetStoredCards();
                });
            }
        }

        public ICommand AddUpdateCardCommand
        {
            get
            {
                return new Command(async () =>
                {
                    await AddUpdateCard();
                });
            }
        }

        public ICommand RemoveCardCommand
        {
            get
            {
                return new Command(async () =>
                {
                    await ConfirmDeletion();
                });
            }
        }

        /// <summary>
        /// Shows only the first card's mask. HasCards and the label switch between "Change Card"
        /// and "Add Card" depending on whether any card came back. On an exception CrashError is
        /// called and the earlier values stay.
        /// </summary>
        public async Task GetStoredCards()
        {
            try
            {
                ShowLoading("Loading...");

                storedCardsResponse = await _api.Payment_GetStoredCards();

                if (storedCardsResponse.storedCards.Count > 0)
                {
                    HasCards = true;
                    CardMask = storedCardsResponse.storedCards[0].cardMask;
                    ButtonText = "Change Card";
                }
                else
                {
                    HasCards = false;
                    ButtonText = "Add Card";
                }
            }
            catch (Exception e)
            {
                CrashError(e);
            }
            finally
            {
                HideLoading();
            }
        }

        async Task AddUpdateCard()
        {
            try
            {
                ShowLoading("Redirecting to secure payment...");
                ReturnURI returnURIs = new ReturnURI();

                // Sent with the storage request; the gateway page then opens at the redirect URI
                // from the response.
                returnURIs.successURI = "https://payment/newcardadded";

                StoredNewCardRequest request = new StoredNewCardRequest
                {
                    returnURIs = returnURIs
                };

                TopupNewCardResponse result = await _api.Payment_StoreNewCard(request);

                if (result.status.success)
                {
                    await Navigation.PushAsync(new PaymentGatewayPage(result.paymentHandlingRedirectURI, K.title_PaymentPage));
                }
                else
                {
                    UserDialogs.Instance.Alert(result.status.response);
                }
            }
            catch (Exception e)
            {
                CrashError(e);
            }
            finally
            {
                HideLoading();
            }
        }

        /// <summary>
        /// Always removes storedCards[0], matching the card shown. An empty or unset list throws
        /// inside the try and reaches CrashError.
        /// </summary>
        async Task RemoveCard()
        {
            try
            {
                ShowLoading("Removing Card...");

                RemoveCardRequest request = new RemoveCardRequest();
                request.storedCardID = storedCardsResponse.storedCards[0].storedCardID;

                RCResponse response = await _api.Payment_RemoveCard(request);

                if (response.success)
                {
                    // The message must be in Settings before the "status" route is opened, as the
                    // route passes no data.
                    Settings.StatusPageMessage = response.response;
                    await Shell.Current.GoToAsync("status");
                }
                else
                {
                    UserDialogs.Instance.Alert(response.response);
                }
            }
            catch (Exception e)
            {
                CrashError(e);
            }
            finally
            {
                HideLoading();
            }
        }

        /// <summary>
        /// RemoveCard runs only when the user answers Yes.
        /// </summary>
        async Task ConfirmDeletion()
        {
            string msg;

            msg = string.Format($"Are you sure you wish to delete this card?"); 


            if (await UserDialogs.Instance.ConfirmAsync(message: msg, title: "Delete Card?", okText: "Yes", cancelText: "No"))
            {
                await RemoveCard();
            }

        }
    } 

}
