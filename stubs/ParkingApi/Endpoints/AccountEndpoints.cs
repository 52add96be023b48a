// Stand-in for the parking API server that CalraRa's RestService, BaseService and HubService call.
// This file: the account calls of start-up and the main page: app control settings, balance and
// the payment types, plus the UserDetails shape that login (and later account calls) answer with.
using System.Text.Json.Nodes;

namespace ParkingApi.Endpoints;

public static class AccountEndpoints
{
    /// <summary>The token the app sends in place of a user token before anyone has logged in.</summary>
    public const string NotLoggedIn = "_NA_LoginRegister_";

    public static void Map(IEndpointRouteBuilder app)
    {
        var g = app.RequireManagementToken();

        // AppControlSettingsResponse { status, appSettings }. appSettings is the seed's
        // appControls.appSettings, with json_AdditionalSettings the seed's appControls.additionalSettings
        // as a JSON string ("{apiBase}" in it becomes this server's address).
        g.MapGet("Account/AppControls/{token?}", (string? token, Store s, HttpRequest http) =>
        {
            object Answer()
            {
                var controls = s.SeedCopy("appControls") as JsonObject ?? new JsonObject();
                var settings = controls["appSettings"] as JsonObject ?? new JsonObject();
                var apiBase = $"{http.Scheme}://{http.Host}{http.PathBase}/";
                settings["json_AdditionalSettings"] = (controls["additionalSettings"]?.ToJsonString() ?? "{}").Replace("{apiBase}", apiBase);
                return new { status = Api.Ok(), appSettings = settings };
            }
            return string.IsNullOrEmpty(token) || token == NotLoggedIn ? Results.Json(Answer()) : Api.AsUser(s, token, _ => Answer());
        });

        // CustomerBalanceResponse { status, balance { balance, debit, credit } }: the ledger's totals.
        g.MapGet("Account/Balance/{token?}", (string? token, Store s) => Api.AsUser(s, token, a => new
        {
            status = Api.Ok(),
            balance = new { balance = s.Balance(a), debit = a.transactions.Sum(t => t.debit), credit = a.transactions.Sum(t => t.credit) },
        }));

        // LoginResponse { status, details (UserDetails) }.
        g.MapGet("Account/Details/{token?}", (string? token, Store s) => Api.AsUser(s, token, a => new { status = Api.Ok(), details = Details(s, a) }));

        // PaymentTypes { status, types [ { paymentTypeID, paymentType } ] }.
        g.MapGet("User/PaymentTypes", (Store s) => Results.Json(new { status = Api.Ok(), types = s.PaymentTypes }));
    }

    /// <summary>The app's UserDetails for an account.</summary>
    public static object Details(Store s, Account a) => new
    {
        balance = (double)s.Balance(a),
        a.acceptsMarketing,
        paymentInfo = new
        {
            a.paymentTypeID,
            paymentType = s.PaymentTypes.FirstOrDefault(p => p.paymentTypeID == a.paymentTypeID)?.paymentType ?? "",
        },
        a.decal,
        a.vrn,
        a.userReference,
        a.contactDetails,
        a.userAccountTypes,
    };
}
