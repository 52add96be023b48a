/*
 * Final payment step for a parking permit. OnPageLoad first fetches stored cards and keeps the
 * first one, then builds the payment option list, whose stored-card entry depends on that card.
 * All three pay commands send the same Permit built from the public fields. Stored-card and wallet
 * payments save the server message to Settings.StatusPageMessage and navigate to the "status"
 * route, while a new card opens the payment gateway page at the redirect address the server
 * returns.
 */
using System.Windows.Input;
using CalraRa.Models;
using CalraRa.Service;

namespace CalraRa.ViewModels;

internal class ParkingPermitPageThreeViewModel : ViewModelBase
{
    private IRestService _api;

    /// <summary>
    /// The caller fills these public fields before any pay command runs. ReturnPermitRequestClass
    /// reads them at payment time.
    /// </summary>
    public string email { get; set; }
    public decimal price { get; set; }
    public string vrn { get; set; }
    public int zoneID { get; set; }
    public int permitOptionID { get; set; }

    private List<CustomPaymentOption> customPaymentOptionsCollection = new List<CustomPaymentOption>();

    public List<CustomPaymentOption> CustomPaymentOptionsCollection
    {
        get { return customPaymentOptionsCollection; }
        set { SetProperty(ref customPaymentOptionsCollection, value); }
    }

    /// <summary>
    /// Replaced by the first stored card when the account has one, and otherwise left as this empty
    /// object. The stored-card payment sends its storedCardID.
    /// </summary>
    StoredCard StoredCard = new StoredCard();

    public ICommand PayNewCardCommand => new Command(async () => await Pay_NewCard());
    public ICommand PayStoredCardCommand => new Command(async () => await Pay_StoredCard());
    public ICommand PayStoredCreditCommand => new Command(async () => await Pay_StoredCredit());

    public ParkingPermitPageThreeViewModel(INavigation navigation) : base(navigation)
    {
        Title = K.title_ParkingPermit;
        _api = ServiceHelper.GetService<IRestService>();
    }

    public async Task OnPageLoad()
    {
        ShowLoading("Loading...");

        // Cards are fetched before the options are built, because PopulatePaymentOptions decides
        // on the stored-card entry from StoredCard.
        await GetStoredCards();
        PopulatePaymentOptions();

        HideLoading();
    }

    private async Task GetStoredCards()
    {
        var vm = new PaymentViewModel();
        await vm.GetStoredCards();
        if (vm.storedCardsResponse.storedCards.Count > 0)
        {
            StoredCard = vm.storedCardsResponse.storedCards[0];
        }
    }

    /// <summary>
    /// The wallet always comes first and a new card always comes last. The stored card sits between
    /// them only when StoredCard is non-null with an ID above 0, so the list has two or three
    /// entries. For example, a stored card with ID 42 gives Wallet, its masked card, then New card.
    /// </summary>
    public void PopulatePaymentOptions()
    {
        List<CustomPaymentOption> list = new List<CustomPaymentOption>();

        CustomPaymentOption option = new CustomPaymentOption();

        option = new CustomPaymentOption();
        option.title = "Wallet";
        option.subtitle = "Pay using funds from wallet";
        option.type = CustomPaymentOptionType.StoredCredit;
        option.image = "wallet";
        list.Add(option);

        if (StoredCard != null && StoredCard.storedCardID > 0)
        {
            option = new CustomPaymentOption();
            option.title = "Credit/Debit Card";
            option.subtitle = StoredCard.cardMask;
            option.type = CustomPaymentOptionType.StoredCard;
            option.image = "credit_debit_card";
            list.Add(option);
        }

        option = new CustomPaymentOption();
        option.title = "Credit/Debit Card";
        option.subtitle = "Pay with new Credit/Debit card";
        option.type = CustomPaymentOptionType.NewCard;
        option.image = "credit_debit_card";
        list.Add(option);

        CustomPaymentOptionsCollection = list;
    }

    /// <summary>
    /// Each call builds a fresh request dated with the local current time. Terms acceptance and the
    /// email receipt are always true, and a null email becomes an empty string.
    /// </summary>
    private Permit ReturnPermitRequestClass()
    {
        Permit permit = new Permit
        {
            agreedTermsAndConditions = true,
            emailAddress = email ?? "",
            userPermitOptionID = permitOptionID,
            startDate = DateTime.Now,
            vrn = vrn,
            wantsEmailReceipt = true,
            zoneID = zoneID,
        };
        return permit;
    }

    async Task Pay_NewCard()
    {
        try
        {
            ShowLoading("Processing...");

            // The success address is passed to the server along with the permit, which uses it for
            // the gateway hand-off.
            ReturnURI returnURIs = new ReturnURI
            {
                successURI = "https://payment/permit_success"
            };

            PermitPayNewCardRequest data = new PermitPayNewCardRequest
            {
                permit = ReturnPermitRequestClass(),
                returnURIs = returnURIs,
            };

            var response = await _api.Parking_Permit_PayNewCard(data);

            if (response.status.success)
            {
                // A success status without a redirect address is treated as a failed payment with
                // a generic warning. The return still runs finally, so the loader is hidden.
                if (String.IsNullOrEmpty(response.paymentHandlingRedirectURI))
                {
                    ShowTimedPopupError(K.warning_PaymentFailed, true);
                    return;
                }

                var page = new PaymentGatewayPage(response.paymentHandlingRedirectURI, K.title_PaymentPage);
                await Navigation.PushAsync(page);
            }
            else
            {
                ShowTimedPopupError(response.status.response, true);
            }
        }
        catch (Exception Ex)
        {
            CrashError(Ex);
        }
        finally
        {
            HideLoading();
        }
    }

    async Task Pay_StoredCard()
    {
        try
        {
            ShowLoading("Processing...");

            PermitPayStoredCardRequest data = new PermitPayStoredCardRequest
            {
                permit = ReturnPermitRequestClass(),
                storedCardID = StoredCard.storedCardID,
            };

            var response = await _api.Parking_Permit_PayStoredCard(data);

            if (response.success)
            {
                // The message is stored before navigating so the status page can read it from
                // settings.
                Settings.StatusPageMessage = response.response;
                await Shell.Current.GoToAsync("status");
            }
            else
            {
                ShowTimedPopupError(response.response, true);
            }
        }
        catch (Exception Ex)
        {
            CrashError(Ex);
        }
        finally
        {
            HideLoading();
        }
    }

    /// <summary>
    /// Pays from wallet funds, so the request carries only the permit, and success and failure are
    /// handled as in the stored-card path.
    /// </summary>
    async Task Pay_StoredCredit()
    {
        try
        {
            ShowLoading("Processing...");

            PermitPayStoredCreditRequest data = new PermitPayStoredCreditRequest
            {
                permit = ReturnPermitRequestClass(),
            };

            var response = await _api.Parking_Permit_PayStoredCredit(data);

            if (response.success)
            {
                Settings.StatusPageMessage = response.response;
                await Shell.Current.GoToAsync("status");
            }
            else
            {
                ShowTimedPopupError(response.response, true);
            }
        }
        catch (Exception Ex)
        {
            CrashError(Ex);
        }
        finally
        {
            HideLoading();
        }
    }

}
