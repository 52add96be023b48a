// Stand-in for the parking API server that CalraRa's RestService, BaseService and HubService call.
// This file: start-up (loopback only, optional /PRTAPI path base, seed file, token lifetimes) and the
// helpers every endpoint group shares (rc answers, the management token filter, user token checks).
// Each endpoint group lives in Endpoints/ and is registered here with one line.
using System.Text.Json;
using ParkingApi;
using ParkingApi.Endpoints;

var builder = WebApplication.CreateBuilder(args);
builder.Logging.SetMinimumLevel(LogLevel.Warning).AddFilter("Microsoft.Hosting.Lifetime", LogLevel.Information);
builder.Services.ConfigureHttpJsonOptions(o => o.SerializerOptions.PropertyNamingPolicy = null);

// Only 127.0.0.1 is served: a --urls naming any other host is refused. Port 0 picks a free port;
// the "Now listening on:" line then tells which.
var urls = builder.Configuration["urls"] ?? "http://127.0.0.1:5080";
foreach (var url in urls.Split(';', StringSplitOptions.RemoveEmptyEntries))
    if (!Uri.TryCreate(url.Replace("*", "any").Replace("+", "any"), UriKind.Absolute, out var u) || u.Host != "127.0.0.1")
    {
        Console.Error.WriteLine($"The stand-in binds only to 127.0.0.1, not {url}");
        return 2;
    }
builder.WebHost.UseUrls(urls);

// Seed file: seed.json beside the program, or --seed PATH. Token lifetimes from the seed's "tokens",
// each overridable on the command line, e.g. --userTokenSeconds 5.
var store = Store.Load(builder.Configuration["seed"] ?? Path.Combine(AppContext.BaseDirectory, "seed.json"));
var t = store.Tokens;
t.managementTokenSeconds = builder.Configuration.GetValue("managementTokenSeconds", t.managementTokenSeconds);
t.userTokenSeconds = builder.Configuration.GetValue("userTokenSeconds", t.userTokenSeconds);
t.credentialsMaxAgeSeconds = builder.Configuration.GetValue("credentialsMaxAgeSeconds", t.credentialsMaxAgeSeconds);
t.reissueWindowDays = builder.Configuration.GetValue("reissueWindowDays", t.reissueWindowDays);
builder.Services.AddSingleton(store);

var app = builder.Build();
app.UsePathBase("/PRTAPI"); // the app's addresses end in /PRTAPI/; both with and without it work
app.UseRouting();

ManagementEndpoints.Map(app);
SubscriberEndpoints.Map(app);
AccountEndpoints.Map(app);
NoticeEndpoints.Map(app);
SensorEndpoints.Map(app);
MoneyEndpoints.Map(app);
TollingEndpoints.Map(app);
VehicleEndpoints.Map(app);
PermitEndpoints.Map(app);
ReservationEndpoints.Map(app);
ParkingEndpoints.Map(app);
Billing.Map(app, store, builder.Configuration.GetValue("testBilling", false));
ProfileEndpoints.Map(app);

app.Run();
return 0;

namespace ParkingApi
{
    /// <summary>The app's RCResponse: rc 0 is success.</summary>
    public record Rc(int rc, string response, bool success)
    {
        public Rc(int rc, string response) : this(rc, response, rc == 0) { }
    }

    /// <summary>Return codes this stand-in answers with (0 and 19901 are the app's own).</summary>
    public static class Codes
    {
        public const int Ok = 0;
        public const int ManagementCredentialsInvalid = 10001;
        public const int ManagementCredentialsStale = 10002;
        public const int ManagementTokenInvalid = 10003;
        public const int UserTokenExpired = 19901; // BaseService.GetNewUserTokenFromBadResponse reissues on this
        public const int UserTokenInvalid = 19902;
        public const int ReissueRefused = 19903;
        public const int LoginFailed = 20001;
        public const int BadRequest = 20002;
        public const int NoPermission = 30001;
        public const int NotFound = 40001;
    }

    public static class Api
    {
        public static Rc Ok(string message = "OK") => new(Codes.Ok, message);

        /// <summary>An amount as the answers write it: "€12.50".</summary>
        public static string Euro(decimal d) => "€" + d.ToString("0.00", System.Globalization.CultureInfo.InvariantCulture);

        /// <summary>A failure in the shape every response model shares: { "status": {rc, response, success} }.</summary>
        public static IResult Fail(int rc, string message) => Results.Json(new { status = new Rc(rc, message) });

        /// <summary>
        /// Endpoints behind this filter need the headers BaseService sets: x-credentials-auth (a
        /// management token from Management/Login) and x-access-ID (the authID it was issued to).
        /// Without them: HTTP 401, on which the app fetches a new management token.
        /// </summary>
        public static RouteGroupBuilder RequireManagementToken(this IEndpointRouteBuilder app)
        {
            var group = app.MapGroup("");
            group.AddEndpointFilter(async (ctx, next) =>
            {
                var http = ctx.HttpContext;
                var s = http.RequestServices.GetRequiredService<Store>();
                var authID = s.CheckManagementToken(http.Request.Headers["x-credentials-auth"].ToString());
                if (authID == null || authID != http.Request.Headers["x-access-ID"].ToString())
                    return Results.Json(new { status = new Rc(Codes.ManagementTokenInvalid, "The management token is missing, invalid or expired.") },
                        statusCode: StatusCodes.Status401Unauthorized);
                return await next(ctx);
            });
            return group;
        }

        /// <summary>
        /// Runs body for the account that the user token (the URL segment or userReference the app
        /// sends) belongs to, under the store's lock. An expired token answers rc 19901, any other
        /// bad token 19902. plain: the endpoint answers a bare RCResponse, not { status: ... }.
        /// </summary>
        public static IResult AsUser(Store s, string? token, Func<Account, object> body, bool plain = false)
        {
            lock (s.Gate)
            {
                var (account, rc) = s.CheckUserToken(token);
                if (account == null)
                {
                    var status = rc == Codes.UserTokenExpired
                        ? new Rc(rc, "Your session has expired.")
                        : new Rc(rc, "You are not logged in, please log in again.");
                    return plain ? Results.Json(status) : Results.Json(new { status });
                }
                return Results.Json(body(account));
            }
        }
    }
}
