// Stand-in for the card payment side of the parking API (billing): the payment gateway page that
// "new card" payments send the person to, and charges to a stored card. It answers unpaid: the
// gateway page redirects to the payment's cancel return address (its fail address when it has no
// cancel one), and a stored-card charge is declined. Only a test's own call can set it paid: the
// endpoint for that exists only when the server is started with --testBilling (the tests do).
namespace ParkingApi;

public static class Billing
{
    sealed record Payment(string SuccessURI, string FailURI, string CancelURI, Action OnPaid);

    static readonly Dictionary<string, Payment> _payments = new();
    static bool _paid;

    /// <summary>
    /// Registers a new-card payment and gives the gateway page address the app opens in its web
    /// view. onPaid does the work of a paid payment (credit, parking, order ...), under the store's lock.
    /// </summary>
    public static string NewCardPage(HttpRequest request, string successURI, string failURI, string cancelURI, Action onPaid)
    {
        var id = Guid.NewGuid().ToString("N");
        lock (_payments) _payments[id] = new Payment(successURI, failURI, cancelURI, onPaid);
        return $"{request.Scheme}://{request.Host}{request.PathBase}/Gateway/Pay/{id}";
    }

    /// <summary>A charge to a stored card: declined unless a test set billing paid.</summary>
    public static bool ChargeStoredCard() => _paid;

    public static void Map(WebApplication app, Store store, bool testBilling)
    {
        app.MapGet("Gateway/Pay/{id}", (string id) =>
        {
            Payment? p;
            lock (_payments) _payments.Remove(id, out p);
            if (p == null)
                return Results.NotFound();
            if (_paid)
            {
                lock (store.Gate) p.OnPaid();
                return Results.Redirect(p.SuccessURI);
            }
            return Results.Redirect(string.IsNullOrEmpty(p.CancelURI) ? p.FailURI : p.CancelURI);
        });
        if (testBilling)
            app.MapPost("Billing/Test/Paid/{paid}", (bool paid) => { _paid = paid; return Results.Ok(); });
    }
}
