// Stand-in for the parking API server that CalraRa's RestService, BaseService and HubService call.
// This file: the parking hub (HubService): partner merchants and their zones (seed "hub"), the
// definitions, the price of a duration, completing a priced event (paid from stored credit, or by the
// hub itself), the account's hub transactions and running hub sessions, polygon settings, and the
// aggregated hub zones file that Settings.AggregatedHUBZoneJSONFileURI points to (no token: the app
// downloads it plainly). Hub sessions are kept with the on-street ones (ParkingEndpoints.Sessions).
using System.Text.Json.Nodes;

namespace ParkingApi.Endpoints;

public class HubMerchantInfo
{
    public int merchantID { get; set; }
    public string merchantName { get; set; } = "";
}

public class HubZoneRef
{
    public HubMerchantInfo merchant { get; set; } = new();
    public int zoneID { get; set; }
    public string zoneName { get; set; } = "";
    public JsonNode? locationPointList { get; set; }
    public JsonNode? type { get; set; }
}

public class HubUnit
{
    public int unitID { get; set; }
    public string unitName { get; set; } = "";
}

/// <summary>The app's HubZoneDetail. Durations are counted in timeUnit.</summary>
public class HubZoneInfo
{
    public HubZoneRef zone { get; set; } = new();
    public HubUnit timeUnit { get; set; } = new();
    public decimal minUnitDuration { get; set; }
    public decimal maxUnitDuration { get; set; }
    public JsonNode? operationPeriod { get; set; }
    public decimal pricePerTimeUnit { get; set; }
    public decimal maxTariff { get; set; }
    public JsonNode? currency { get; set; }

    public int Minutes(decimal duration) => (int)(timeUnit.unitName.StartsWith("hour", StringComparison.OrdinalIgnoreCase) ? duration * 60 : duration);
}

public class HubSeed
{
    public List<HubMerchantInfo> merchants { get; set; } = new();
    public JsonNode? currencies { get; set; }
    public JsonNode? timeUnits { get; set; }
    public JsonNode? zoneTypes { get; set; }
    public List<HubZoneInfo> zones { get; set; } = new();
    public List<JsonObject> polygons { get; set; } = new();
}

public class HubPriceRequest
{
    public int zoneID { get; set; }
    public decimal duration { get; set; }
}

public class HubCompleteRequest
{
    public string vrn { get; set; } = "";
    public string eventPriceReference { get; set; } = "";
    public string externalEventReference { get; set; } = "";
}

public class HubStoredCreditRequest
{
    public HubCompleteRequest hubParkingInfo { get; set; } = new();
    public string userReference { get; set; } = "";
}

public class HubTransactionsRequest
{
    public string userReference { get; set; } = "";
    public DateTime from { get; set; }
    public DateTime to { get; set; }
}

public static class HubEndpoints
{
    /// <summary>A price the hub gave for a zone and duration; completing it uses it up.</summary>
    record PricedEvent(HubZoneInfo Zone, decimal Duration, decimal Price);

    /// <summary>A completed hub event: its session (account "" when the hub completed it itself).</summary>
    record HubEvent(HubZoneInfo Zone, ParkingSession Session, decimal Duration);

    static HubSeed Hub(Store s) => s.Own("hub", () => s.Section<HubSeed>("hub"));
    static Dictionary<string, PricedEvent> Priced(Store s) => s.Own("hubPriced", () => new Dictionary<string, PricedEvent>());
    static List<HubEvent> Events(Store s) => s.Own("hubEvents", () => new List<HubEvent>());

    public static void Map(IEndpointRouteBuilder app)
    {
        // List<HubMerchantZoneList> [ { merchantID, zoneList { status, zoneDetails } } ].
        app.MapGet("jsondata/hubzones.json", (Store s) => Results.Json(Hub(s).merchants.Select(m => new
        {
            m.merchantID,
            zoneList = new { status = Api.Ok(), zoneDetails = Hub(s).zones.Where(z => z.zone.merchant.merchantID == m.merchantID) },
        })));

        var g = app.RequireManagementToken();

        g.MapGet("HubParking/Merchant/List/All", (Store s) => Results.Json(new { status = Api.Ok(), Hub(s).merchants }));
        g.MapGet("HubParking/Definition/Currency/List", (Store s) => Results.Json(new { status = Api.Ok(), currencyTypes = Hub(s).currencies }));
        g.MapGet("HubParking/Definition/TimeUnit/List", (Store s) => Results.Json(new { status = Api.Ok(), Hub(s).timeUnits }));
        g.MapGet("HubParking/Definition/ZoneType/List", (Store s) => Results.Json(new { status = Api.Ok(), Hub(s).zoneTypes }));

        // HubZoneListAllResponse { status, zones } and HubZoneDetailResponse { status, zoneDetails }.
        g.MapGet("HubParking/Zone/List/All", (Store s) => Zones(s, _ => true, false));
        g.MapGet("HubParking/Zone/List/{merchantID:int}", (int merchantID, Store s) => Zones(s, z => z.zone.merchant.merchantID == merchantID, false));
        g.MapGet("HubParking/Zone/Details/All", (Store s) => Zones(s, _ => true, true));
        g.MapGet("HubParking/Zone/Details/ForMerchant/{merchantID:int}", (int merchantID, Store s) => Zones(s, z => z.zone.merchant.merchantID == merchantID, true));
        g.MapGet("HubParking/Zone/Details/ForZone/{zoneID:int}", (int zoneID, Store s) => Zones(s, z => z.zone.zoneID == zoneID, true));

        // PolygonZoneSettingsResponse { status, polygonZone }.
        g.MapGet("HubParking/Polygon/Settings/{hubZoneID:int}", (int hubZoneID, Store s) =>
            Hub(s).polygons.FirstOrDefault(p => (int?)p["hubZoneID"] == hubZoneID) is { } p
                ? Results.Json(new { status = Api.Ok(), polygonZone = p })
                : Api.Fail(Codes.NotFound, "This hub zone has no polygon settings."));

        // HubParkingPriceResponse { status, response { price, eventPriceReference } }: duration (in the
        // zone's time unit) times its price per unit, at most the zone's maximum tariff.
        g.MapPost("HubParking/Event/Price/Duration", (HubPriceRequest req, Store s) =>
        {
            var zone = Hub(s).zones.FirstOrDefault(z => z.zone.zoneID == req.zoneID);
            if (zone == null) return Api.Fail(Codes.NotFound, "There is no such hub zone.");
            if (req.duration < zone.minUnitDuration || req.duration > zone.maxUnitDuration)
                return Api.Fail(Codes.BadRequest, $"{zone.zone.zoneName} takes parking of {zone.minUnitDuration:0.##} to {zone.maxUnitDuration:0.##} {zone.timeUnit.unitName}s.");
            var price = Math.Min(Math.Round(req.duration * zone.pricePerTimeUnit, 2), zone.maxTariff);
            var reference = "HP-" + Guid.NewGuid().ToString("N")[..10].ToUpperInvariant();
            lock (s.Gate) Priced(s)[reference] = new PricedEvent(zone, req.duration, price);
            return Results.Json(new { status = Api.Ok(), response = new { price, eventPriceReference = reference } });
        });

        // HubParkEventCompleteResponse { status, response (HubParkingEvent) }: the hub completing a
        // priced event it was paid for itself, so no account is charged.
        g.MapPost("HubParking/Event/Complete", (HubCompleteRequest req, Store s) =>
        {
            lock (s.Gate) return Results.Json(Complete(s, null, req));
        });

        // The same, paid from the account's stored credit; the price is the hub's own.
        g.MapPost("HubParkingPayment/Stored/Credit", (HubStoredCreditRequest req, Store s) => Api.AsUser(s, req.userReference, a => Complete(s, a, req.hubParkingInfo)));

        // HubTransactionResponse { status, transactions }: the account's hub parking started between
        // from and to, and (Parking/Status) its hub sessions running now.
        g.MapPost("HubTransaction/All", (HubTransactionsRequest req, Store s) => Api.AsUser(s, req.userReference, a =>
            Transactions(s, a, e => e.Session.start >= req.from.ToUniversalTime() && e.Session.start <= req.to.ToUniversalTime())));
        g.MapGet("Parking/Status/{token?}", (string? token, Store s) => Api.AsUser(s, token, a =>
            Transactions(s, a, e => e.Session.start <= DateTime.UtcNow && e.Session.end > DateTime.UtcNow)));
    }

    static IResult Zones(Store s, Func<HubZoneInfo, bool> which, bool details)
    {
        var zones = Hub(s).zones.Where(which).ToList();
        if (zones.Count == 0) return Api.Fail(Codes.NotFound, "There are no such hub zones.");
        return details ? Results.Json(new { status = Api.Ok(), zoneDetails = zones }) : Results.Json(new { status = Api.Ok(), zones = zones.Select(z => z.zone) });
    }

    /// <summary>Uses up the priced event and starts its session now (a is null: the hub's own payment).</summary>
    static object Complete(Store s, Account? a, HubCompleteRequest req)
    {
        if (!Priced(s).TryGetValue(req.eventPriceReference ?? "", out var priced))
            return new { status = new Rc(Codes.NotFound, "That hub price is unknown or already used; choose the duration again.") };
        if (string.IsNullOrWhiteSpace(req.vrn)) return new { status = new Rc(Codes.BadRequest, "A vehicle registration is required.") };
        if (a != null && s.Balance(a) < priced.Price)
            return new { status = new Rc(Codes.BadRequest, $"Your balance of €{s.Balance(a):0.00} is not enough for this parking (€{priced.Price:0.00}); please top up.") };
        Priced(s).Remove(req.eventPriceReference!);
        var z = priced.Zone.zone;
        var minutes = priced.Zone.Minutes(priced.Duration);
        var session = new ParkingSession
        {
            account = a?.userReference ?? "", vrn = req.vrn.Trim().ToUpperInvariant(), zoneID = z.zoneID, zoneName = z.zoneName,
            merchantID = z.merchant.merchantID, merchantName = z.merchant.merchantName, start = DateTime.UtcNow, end = DateTime.UtcNow.AddMinutes(minutes), price = priced.Price,
        };
        session.reference = "HB-" + Guid.NewGuid().ToString("N")[..10].ToUpperInvariant();
        if (a != null)
            s.AddTransaction(a, TxTypes.Parking, 0, priced.Price, $"Hub parking, {z.zoneName}, {minutes} minutes, {session.vrn}", z.merchant.merchantName, z.zoneID, session.reference);
        ParkingEndpoints.AddSession(s, session);
        Events(s).Add(new HubEvent(priced.Zone, session, priced.Duration));
        return new
        {
            status = Api.Ok(ParkingEndpoints.Message(session)),
            response = new
            {
                zone = z, price = (double)session.price, session.vrn, externalEventReference = req.externalEventReference ?? "",
                parkingStart = session.start.ToLocalTime(), parkingEnd = session.end.ToLocalTime(), parkedReference = session.reference,
            },
        };
    }

    static object Transactions(Store s, Account a, Func<HubEvent, bool> which) => new
    {
        status = Api.Ok(),
        transactions = Events(s).Where(e => e.Session.account == a.userReference && which(e)).Select((e, i) => new
        {
            completedHubParkingReferenceID = e.Session.reference, parkingRequestID = i + 1, zone = e.Zone.zone, merchant = e.Zone.zone.merchant, e.Session.vrn,
            durationMinutes = e.Zone.Minutes(e.Duration), e.Session.price, startDate = e.Session.start.ToLocalTime(), endDate = e.Session.end.ToLocalTime(),
        }).ToList(),
    };
}
