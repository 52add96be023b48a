// Stand-in for the parking API server that CalraRa's RestService, BaseService and HubService call.
// This file: top-ups (amounts, new card through the billing gateway, stored card), stored cards,
// auto top-up amount and payment type, and the transaction history and its emailed statement.
// The seed's "topUp" and "autoTopUp" sections give the limits and the accounts' auto top-up settings.
using System.Globalization;

namespace ParkingApi.Endpoints;

/// <summary>The app's TopUpAmounts; fee is this server's own: a service fee charged on each top-up.</summary>
public class TopUpLimits
{
    public decimal minimum { get; set; }
    public decimal maximum { get; set; }
    public List<decimal> topUpAmounts { get; set; } = new();
    public decimal serviceFee { get; set; }
}

public class AutoTopUpInfo
{
    public decimal autoTopupAmount { get; set; }
    public decimal autoTopupThreshold { get; set; }
}

public class AutoTopUpSeed
{
    public TopUpLimits limits { get; set; } = new();
    /// <summary>Each account's current setting by userReference; absent: none set.</summary>
    public Dictionary<string, AutoTopUpInfo> accounts { get; set; } = new();
}

public class ReturnUris
{
    public string successURI { get; set; } = "";
    public string failURI { get; set; } = "";
    public string cancelURI { get; set; } = "";
}

public class PaymentDetails
{
    public decimal amount { get; set; }
    public ReturnUris? returnURIs { get; set; }
}

/// <summary>The app's TopupNewCardRequest and StoredNewCardRequest (the latter has no paymentRequestDetails).</summary>
public class NewCardRequest
{
    public string userReference { get; set; } = "";
    public PaymentDetails paymentRequestDetails { get; set; } = new();
    public ReturnUris? returnURIs { get; set; }
}

/// <summary>The app's TopupStoredCardRequest, RemoveCardRequest, UpdateAmount and UpdatePaymentType.</summary>
public class AccountChange
{
    public string userReference { get; set; } = "";
    public int storedCardID { get; set; }
    public decimal amount { get; set; }
    public int paymentTypeID { get; set; }
}

/// <summary>The app's TransactionHistoryRequest and TransactionStatementRequest.</summary>
public class HistoryRequest
{
    public string userReference { get; set; } = "";
    public DateTimeOffset? from { get; set; }
    public DateTimeOffset? to { get; set; }
}

public record Statement(string userReference, string email, DateTime at, int lines);

public static class MoneyEndpoints
{
    public const int CardDeclined = 50001;


    /// <summary>Each account's auto top-up setting, kept in memory.</summary>
    static Dictionary<string, AutoTopUpInfo> AutoTopUps(Store s) => s.Own("autoTopUp", () => s.Section<AutoTopUpSeed>("autoTopUp").accounts);

    /// <summary>Statements sent (the email itself is not sent by this stand-in: it is recorded here).</summary>
    public static List<Statement> Statements(Store s) => s.Own("statements", () => new List<Statement>());

    /// <summary>Credits a paid top-up and debits the service fee, as two ledger lines.</summary>
    static void Credit(Store s, Account a, decimal amount, string how, string reference)
    {
        s.AddTransaction(a, TxTypes.TopUp, amount, 0, $"Top-up by {how}", reference: reference);
        var fee = s.Section<TopUpLimits>("topUp").serviceFee;
        if (fee > 0) s.AddTransaction(a, TxTypes.Fee, 0, fee, "Top-up service fee", reference: reference);
    }

    static Rc? OutOfLimits(TopUpLimits l, decimal amount, string what = "top-up")
        => amount < l.minimum || amount > l.maximum
            ? new Rc(Codes.BadRequest, $"The {what} amount must be between {Api.Euro(l.minimum)} and {Api.Euro(l.maximum)}.")
            : null;

    public static void Map(IEndpointRouteBuilder app)
    {
        var g = app.RequireManagementToken();

        // TopupAmountsResponse { status, topUpAmounts { minimum, maximum, topUpAmounts } }.
        g.MapGet("Account/TopUp/Amounts", (Store s) => Results.Json(new { status = Api.Ok(), topUpAmounts = s.Section<TopUpLimits>("topUp") }));

        // TopupNewCardResponse { status, paymentHandlingRedirectURI }: the billing gateway page.
        g.MapPost("Account/TopUp/Card/New", (NewCardRequest req, Store s, HttpRequest http) =>
        {
            var amount = req.paymentRequestDetails.amount;
            var uris = req.returnURIs ?? req.paymentRequestDetails.returnURIs ?? new ReturnUris();
            return Api.AsUser(s, req.userReference, a =>
            {
                if (OutOfLimits(s.Section<TopUpLimits>("topUp"), amount) is Rc refused) return new { status = refused };
                var reference = "TU-" + Guid.NewGuid().ToString("N")[..8].ToUpperInvariant();
                var page = Billing.NewCardPage(http, uris.successURI, uris.failURI, uris.cancelURI, () => Credit(s, a, amount, "new card", reference));
                return new { status = Api.Ok(), paymentHandlingRedirectURI = page };
            });
        });

        // A bare RCResponse; the stored card is charged through billing.
        g.MapPost("Account/TopUp/Card/Stored", (AccountChange req, Store s) => Api.AsUser(s, req.userReference, a =>
        {
            if (OutOfLimits(s.Section<TopUpLimits>("topUp"), req.amount) is Rc refused) return refused;
            if (a.storedCards.All(c => c.storedCardID != req.storedCardID)) return new Rc(Codes.NotFound, "There is no such card on your account.");
            if (!Billing.ChargeStoredCard()) return new Rc(CardDeclined, "Your card was declined, your account was not topped up.");
            Credit(s, a, req.amount, "stored card", "TU-" + Guid.NewGuid().ToString("N")[..8].ToUpperInvariant());
            return Api.Ok($"Your account was topped up with {Api.Euro(req.amount)}. Your balance is {Api.Euro(s.Balance(a))}.");
        }, plain: true));

        // StoredCardsResponse { status, storedCards [ { storedCardID, cardMask } ] }.
        g.MapGet("Account/StoredCards/{token?}", (string? token, Store s) => Api.AsUser(s, token, a => new { status = Api.Ok(), a.storedCards }));

        // TopupNewCardResponse: the billing gateway page, where a paid card becomes the account's
        // one stored card (replacing any other).
        g.MapPost("Account/StoredCards/StoreNewCard", (NewCardRequest req, Store s, HttpRequest http) => Api.AsUser(s, req.userReference, a =>
        {
            var uris = req.returnURIs ?? new ReturnUris();
            var page = Billing.NewCardPage(http, uris.successURI, uris.failURI, uris.cancelURI, () =>
            {
                var id = s.Accounts.SelectMany(x => x.storedCards).Select(c => c.storedCardID).DefaultIfEmpty(0).Max() + 1;
                a.storedCards = [new StoredCard { storedCardID = id, cardMask = $"************{id * 1111 % 10000:0000}" }];
            });
            return new { status = Api.Ok(), paymentHandlingRedirectURI = page };
        }));

        // A bare RCResponse.
        g.MapPut("Account/StoredCards/RemoveCard", (AccountChange req, Store s) => Api.AsUser(s, req.userReference, a =>
            a.storedCards.RemoveAll(c => c.storedCardID == req.storedCardID) > 0
                ? Api.Ok("Your card was removed.")
                : new Rc(Codes.NotFound, "There is no such card on your account."), plain: true));

        // TopUpAmountSettings { status, topUpAmounts }: the amounts an auto top-up may be set to.
        g.MapGet("Account/AutoTopUp/Amounts", (Store s) => Results.Json(new { status = Api.Ok(), topUpAmounts = s.Section<AutoTopUpSeed>("autoTopUp").limits }));

        // AutoTopupAmountThresholdResponse { status, info } ("Threhold": sic, the app's path).
        g.MapGet("Account/AutoTopUp/CurrentAmountAndThrehold/{token?}", (string? token, Store s) => Api.AsUser(s, token, a =>
            new { status = Api.Ok(), info = AutoTopUps(s).GetValueOrDefault(a.userReference) ?? new AutoTopUpInfo() }));

        // Body UpdateAmount; a bare RCResponse. The threshold stays as it was.
        g.MapPut("Account/Update/AutoTopUp/Amount", (AccountChange req, Store s) => Api.AsUser(s, req.userReference, a =>
        {
            if (OutOfLimits(s.Section<AutoTopUpSeed>("autoTopUp").limits, req.amount, "auto top-up") is Rc refused) return refused;
            var info = AutoTopUps(s).TryGetValue(a.userReference, out var i) ? i : AutoTopUps(s)[a.userReference] = new AutoTopUpInfo();
            info.autoTopupAmount = req.amount;
            return Api.Ok($"Your auto top-up amount is now {Api.Euro(req.amount)}.");
        }, plain: true));

        // Body UpdatePaymentType; a bare RCResponse.
        g.MapPut("Account/Update/PaymentType", (AccountChange req, Store s) => Api.AsUser(s, req.userReference, a =>
        {
            var type = s.PaymentTypes.FirstOrDefault(p => p.paymentTypeID == req.paymentTypeID);
            if (type == null) return new Rc(Codes.BadRequest, "Please choose a payment type.");
            a.paymentTypeID = type.paymentTypeID;
            return Api.Ok($"Your payment type is now {type.paymentType}.");
        }, plain: true));

        // TransactionsResponse { status, transactions }: the ledger lines from..to, newest first,
        // transactionDateTime in this machine's local time as dd/MM/yyyy HH:mm:ss (the app reads it as en-IE).
        g.MapPost("History/Transactions/BetweenDates", (HistoryRequest req, Store s) => Api.AsUser(s, req.userReference, a =>
        {
            var from = req.from?.UtcDateTime ?? DateTime.MinValue;
            var to = req.to?.UtcDateTime ?? DateTime.MaxValue;
            return new
            {
                status = Api.Ok(),
                transactions = a.transactions.Where(t => t.at >= from && t.at <= to).OrderByDescending(t => t.at).Select(t => new
                {
                    transactionDateTime = t.at.ToLocalTime().ToString("dd/MM/yyyy HH:mm:ss", CultureInfo.InvariantCulture),
                    t.transactionID, t.zoneID, t.credit, t.debit, t.balance, t.transactionType, t.ukey, t.transactionText, t.area, t.reference,
                }),
            };
        }));

        // A bare RCResponse; the statement (the whole ledger) is recorded as sent to the account's email.
        g.MapPost("History/Transactions/Parking/EmailStatement", (HistoryRequest req, Store s) => Api.AsUser(s, req.userReference, a =>
        {
            Statements(s).Add(new Statement(a.userReference, a.contactDetails.email, DateTime.UtcNow, a.transactions.Count));
            return Api.Ok($"Your statement has been sent to {a.contactDetails.email}.");
        }, plain: true));
    }
}
