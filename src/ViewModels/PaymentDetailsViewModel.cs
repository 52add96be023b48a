/*
 * Manages the account's stored card. GetStoredCards loads the list and exposes the first card's
 * mask, a HasCards flag and a button label. AddUpdateCard asks the server for a card-storage
 * session and opens PaymentGatewayPage at the returned URI. RemoveCardCommand asks the user, then
 * removes the first stored card and shows the server's message on the status route.
 * ParkVehicleTwoViewModel also creates this class through its parameterless constructor to reuse
 * GetStoredCards.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Devices;
using CalraRa.RequestModels;
using CalraRa.ResponseModels;
using CalraRa.Service;
using Acr.UserDialogs;
using CalraRa.Shared.Models.Payment;
using CalraRa.Models;

namespace CalraRa.ViewModels
{
    public class PaymentDetailsViewModel : ViewModelBase
    {
        private IRestService _api;

        bool hasCards;
        string cardMask = "";
        string buttonText = "";


        /// <summary>
        /// Passes a null navigation to the base and leaves storedCardsResponse unset until
        /// GetStoredCards assigns it.
        /// </summary>
        public PaymentDetailsViewModel() : base(null)
        {
            _api = ServiceHelper.GetService<IRestService>();
        }

        /// <summary>
        /// Starts storedCardsResponse as an empty response instead of leaving it unset.
        /// </summary>
        public PaymentDetailsViewModel(INavigation navigation) : base(navigation)
        {
            _api = ServiceHelper.GetService<IRestService>();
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
        /// All three commands are built anew on each read.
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
        /// Only the first card is shown. The label reads "Change Card" when any card exists and
        /// "Add Card" otherwise. After an exception, CrashError is called and the flags keep their
        /// earlier values.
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
                ShowLoading("Processing...");
                // The success URI goes to the server with the request, and the gateway page opens
                // at the redirect URI it returns.
                ReturnURI returnURIs = new ReturnURI();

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
        /// Removes storedCards[0], the same card GetStoredCards displayed. An empty or unset list
        /// makes this throw inside the try, so CrashError handles it.
        /// </summary>
        async Task RemoveCard()
        {
            try
            {
                ShowLoading("Processing...");

                RemoveCardRequest request = new RemoveCardRequest();
                request.storedCardID = storedCardsResponse.storedCards[0].storedCardID;

                RCResponse response = await _api.Payment_RemoveCard(request);

                if (response.success)
                {
                    await TransferToStatusPage(response.response);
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
        /// The message is stored in Settings before navigating, since the route string carries no
        /// data.
        /// </summary>
        async Task TransferToStatusPage(string msg)
        {
            Settings.StatusPageMessage = msg;

            await Shell.Current.GoToAsync("status");
        }

        /// <summary>
        /// RemoveCard runs only when the user taps Yes.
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
