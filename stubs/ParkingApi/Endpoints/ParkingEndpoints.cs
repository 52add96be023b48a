// Stand-in for the parking API server that CalraRa's RestService, BaseService and HubService call.
// This file: on-street parking. Cities (seed "cities") and their zones with extended properties and
// rates ("parkingZones"), the price of a duration now and at a future start, parking with stored
// credit, a stored card or a new card for the account's own vehicle (Park/User) or an additional one
// (Park/Friend), the once-off future queue, zone information and the parked list. Parking sessions,
// on-street or hub (HubEndpoints.cs), are kept here, an additional vehicle's running ones with the
// vehicles (VehicleEndpoints): a vehicle is parked once at a time.
using System.Text.Json.Nodes;

namespace ParkingApi.Endpoints;

public class CityInfo
{
    public int cityID { get; set; }
    public string city { get; set; } = "";
    public int display { get; set; }
    public int countryID { get; set; }
}

public class ZoneRef
{
    public int zoneID { get; set; }
    public string zoneName { get; set; } = "";
}

public class ZonePayOptions
{
    public bool card { get; set; }
    public bool accountCredit { get; set; }
}

public class DurationInfo
{
    public string description { get; set; } = "";
    public string duration { get; set; } = "";
    public string extendedProperties { get; set; } = "";
}

public class AvailabilityInfo
{
    public List<DurationInfo> durations { get; set; } = new();
    public JsonNode? access { get; set; }
}

/// <summary>An hourly rate, in force from its date (none: from the start).</summary>
public class RateInfo
{
    public DateTime? from { get; set; }
    public decimal perHour { get; set; }
}

/// <summary>The app's ZoneExtendedDetails, with the zone's city and rates.</summary>
public class ParkingZone
{
    public int cityID { get; set; }
    public ZoneRef zone { get; set; } = new();
    public ZonePayOptions paymentOptions { get; set; } = new();
    public bool smsReminderAvailable { get; set; }
    public decimal smsCost { get; set; }
    public double currencyID { get; set; }
    public JsonNode? location { get; set; }
    public AvailabilityInfo availability { get; set; } = new();
    public string minStay { get; set; } = "";
    public string maxStay { get; set; } = "";
    public List<RateInfo> rates { get; set; } = new();

    public object Details() => new { zone, paymentOptions, smsReminderAvailable, smsCost, currencyID, location, availability, minStay, maxStay };
}

public class ParkingSession
{
    public string account = "";
    public string vrn = "";
    public int friendID = -1;
    public int zoneID;
    public string zoneName = "";
    public int merchantID = -1;
    public string merchantName = "";
    public DateTime start, end;
    public decimal price;
    public string reference = "";
}

/// <summary>Every parking request body the app sends (fields a body lacks stay at their defaults).</summary>
public class ParkRequest
{
    public string userReference { get; set; } = "";
    public int zoneID { get; set; }
    public int duration { get; set; }
    public bool requestSMS { get; set; }
    public int friendID { get; set; }
    public int storedCardID { get; set; }
    public string vrn { get; set; } = "";
    public DateTime startDateTime { get; set; }
    public DateTime startDate { get; set; }
    public ParkRequest? details { get; set; }
    public ReturnUris returnURIs { get; set; } = new();
}

public static class ParkingEndpoints
{
    /// <summary>What a parking request comes to once checked.</summary>
    record Plan(ParkingZone Zone, string Vrn, int FriendID, int Hours, DateTime? Start, decimal Price);

    public static List<ParkingZone> Zones(Store s) => s.Own("parkingZones", () => s.Section<List<ParkingZone>>("parkingZones"));
    public static List<ParkingSession> Sessions(Store s) => s.Own("parkingSessions", () => new List<ParkingSession>());

    public static void Map(IEndpointRouteBuilder app)
    {
        var g = app.RequireManagementToken();

        // ParkingCitiesResponse { status, cities }.
        g.MapGet("Parking/Cities/{countryID:int}", (int countryID, Store s) => Results.Json(new
        {
            status = Api.Ok(),
            cities = s.Section<List<CityInfo>>("cities").Where(c => c.countryID == countryID).Select(c => new { c.cityID, c.city, c.display }),
        }));

        // ParkingZonesResponse { status, zones }, with or without a user token after the city.
        g.MapGet("Parking/Zones/ExtendedProperties/{cityID:int}/{token?}", (int cityID, string? token, Store s) =>
        {
            object Answer() => s.Section<List<CityInfo>>("cities").Any(c => c.cityID == cityID)
                ? new { status = Api.Ok(), zones = Zones(s).Where(z => z.cityID == cityID).Select(z => z.Details()) }
                : new { status = new Rc(Codes.NotFound, "There is no such city."), zones = Array.Empty<object>() };
            return token == null ? Results.Json(Answer()) : Api.AsUser(s, token, _ => Answer());
        });

        // ParkingZoneResponse { status, details }.
        g.MapGet("Parking/Zone/ExtendedProperties/{zoneID:int}", (int zoneID, Store s) =>
            Zones(s).FirstOrDefault(z => z.zone.zoneID == zoneID) is { } z
                ? Results.Json(new { status = Api.Ok(), details = z.Details() })
                : Api.Fail(Codes.NotFound, "There is no such parking zone."));

        // ParkingRateResponse { status, rate { rate } }: the zone's rate for the duration, starting
        // now or at startDate. The SMS reminder is not in it (the app adds its cost itself).
        g.MapGet("Parking/Rate/{zoneID:int}/{duration}", (int zoneID, string duration, Store s) =>
            Rate(s, zoneID, int.TryParse(duration, out var h) ? h : 0, DateTime.UtcNow));
        g.MapPost("Parking/Rate/Future", (ParkRequest req, Store s) => Rate(s, req.zoneID, req.duration, Utc(req.startDate)));

        // ParkingPaymentResponse { status, parked }: the account's own vehicle, now.
        g.MapPost("Park/User/StoredCredit", (ParkRequest req, Store s) => Api.AsUser(s, req.userReference, a =>
            Parked(s, a, Check(s, a, req, -1, null), false, 0)));
        g.MapPost("Park/User/StoredCard", (ParkRequest req, Store s) => Api.AsUser(s, req.details?.userReference, a =>
            Parked(s, a, Check(s, a, req.details!, -1, null), true, req.storedCardID)));

        // A bare RCResponse: an additional vehicle (friendID), now.
        g.MapPost("Park/Friend/StoredCredit", (ParkRequest req, Store s) => Api.AsUser(s, req.userReference, a =>
            Pay(s, a, Check(s, a, req, req.friendID, null), false, 0).rc, plain: true));
        g.MapPost("Park/Friend/StoredCard", (ParkRequest req, Store s) => Api.AsUser(s, req.details?.userReference, a =>
            Pay(s, a, Check(s, a, req.details!, req.details!.friendID, null), true, req.storedCardID).rc, plain: true));

        // A bare RCResponse: the once-off queue, parking from startDateTime (friendID 0: the account's
        // own vehicle).
        g.MapPost("Park/Friend/OnceOff/Queue/StoredCredit", (ParkRequest req, Store s) => Api.AsUser(s, req.userReference, a =>
            Pay(s, a, Check(s, a, req, req.friendID, Utc(req.startDateTime)), false, 0).rc, plain: true));
        g.MapPost("Park/Friend/OnceOff/Queue/StoredCard", (ParkRequest req, Store s) => Api.AsUser(s, req.userReference, a =>
            Pay(s, a, Check(s, a, req, req.friendID, Utc(req.startDateTime)), true, req.storedCardID).rc, plain: true));

        // New card: TopupNewCardResponse / PaymentRequestResult { status, paymentHandlingRedirectURI
        // (, orderTotalCost) }. The gateway page is billing's; the session is recorded once paid.
        g.MapPost("Park/User/NewCard", (ParkRequest req, Store s, HttpRequest http) => Api.AsUser(s, req.details?.userReference, a =>
            NewCard(s, a, http, req.returnURIs, Check(s, a, req.details!, -1, null))));
        g.MapPost("Park/Friend/NewCard", (ParkRequest req, Store s, HttpRequest http) => Api.AsUser(s, req.details?.userReference, a =>
            NewCard(s, a, http, req.returnURIs, Check(s, a, req.details!, req.details!.friendID, null))));
        g.MapPost("Park/Account/Friend/OnceOff/Queue/NewCard", (ParkRequest req, Store s, HttpRequest http) => Api.AsUser(s, req.userReference, a =>
            NewCard(s, a, http, req.returnURIs, Check(s, a, req.details!, 0, Utc(req.details!.startDateTime), req.details.vrn))));

        // ParkingStatusResponse { status, parked }: the account's vehicles parked now; userReference
        // is the vehicle's registration.
        g.MapGet("Parking/Parked/{token?}", (string? token, Store s) => Api.AsUser(s, token, a =>
        {
            var parked = Running(s, a.userReference).OrderBy(p => p.end).Select(Details).ToList();
            return new { status = Api.Ok(parked.Count > 0 ? "OK" : "You have no vehicles parked at the moment."), parked };
        }));

        HubEndpoints.Map(app);
    }

    static DateTime? Utc(DateTime d) => d.Year < 2000 ? null : d.Kind == DateTimeKind.Utc ? d : DateTime.SpecifyKind(d, DateTimeKind.Local).ToUniversalTime();

    static IResult Rate(Store s, int zoneID, int hours, DateTime? at)
    {
        lock (s.Gate)
        {
            var zone = Zones(s).FirstOrDefault(z => z.zone.zoneID == zoneID);
            var refused = zone == null ? new Rc(Codes.NotFound, "There is no such parking zone.") : Refused(zone, hours, at);
            return refused != null ? Api.Fail(refused.rc, refused.response) : Results.Json(new { status = Api.Ok(), rate = new { rate = Price(zone!, hours, at!.Value) } });
        }
    }

    /// <summary>Why the zone takes no parking for this many hours from this start, or null.</summary>
    static Rc? Refused(ParkingZone zone, int hours, DateTime? at)
    {
        if (at == null) return new Rc(Codes.BadRequest, "Choose when the parking starts.");
        if (!zone.availability.durations.Any(d => d.duration == hours.ToString()))
            return new Rc(Codes.BadRequest, $"{zone.zone.zoneName} does not offer parking for {hours} hour(s); choose one of its durations.");
        return null;
    }

    /// <summary>The hourly rate in force at the start, times the hours.</summary>
    public static decimal Price(ParkingZone zone, int hours, DateTime at)
        => zone.rates.Where(r => r.from == null || r.from <= at).OrderBy(r => r.from ?? DateTime.MinValue).Last().perHour * hours;

    /// <summary>
    /// Checks a request: the zone, the vehicle (friendID -1 or, in the queue, 0: the account's own;
    /// vrn: as given), the start (null: now; the queue's may not be past) and the duration; the price
    /// takes in the SMS reminder when asked for.
    /// </summary>
    static object Check(Store s, Account a, ParkRequest d, int friendID, DateTime? start, string? vrn = null)
    {
        var zone = Zones(s).FirstOrDefault(z => z.zone.zoneID == d.zoneID);
        if (zone == null) return new Rc(Codes.NotFound, "There is no such parking zone.");
        vrn ??= friendID <= 0 ? a.vrn : VehicleEndpoints.State(s).Friends.FirstOrDefault(f => f.userReference == a.userReference && f.friendID == friendID)?.vrn;
        if (vrn == null) return new Rc(Codes.NotFound, "That vehicle is not on your account.");
        if (VehicleEndpoints.Key(vrn) == "") return new Rc(Codes.BadRequest, "A vehicle registration is required.");
        if (start != null && start < DateTime.UtcNow.AddMinutes(-5)) return new Rc(Codes.BadRequest, "That start time has passed; choose a later one.");
        var refused = Refused(zone, d.duration, start ?? DateTime.UtcNow);
        if (refused != null) return refused;
        var price = Price(zone, d.duration, start ?? DateTime.UtcNow) + (d.requestSMS && zone.smsReminderAvailable ? zone.smsCost : 0);
        return new Plan(zone, vrn.Trim().ToUpperInvariant(), friendID, d.duration, start, price);
    }

    /// <summary>Pays for a checked request from stored credit or a stored card and records it.</summary>
    static (Rc rc, ParkingSession? session) Pay(Store s, Account a, object check, bool storedCard, int storedCardID)
    {
        if (check is not Plan p) return ((Rc)check, null);
        if (!storedCard)
        {
            if (!p.Zone.paymentOptions.accountCredit) return (new Rc(Codes.BadRequest, $"{p.Zone.zone.zoneName} does not take account credit."), null);
            var balance = s.Balance(a);
            if (balance < p.Price)
                return (new Rc(Codes.BadRequest, $"Your balance of €{balance:0.00} is not enough for this parking (€{p.Price:0.00}); please top up."), null);
        }
        else
        {
            if (!p.Zone.paymentOptions.card) return (new Rc(Codes.BadRequest, $"{p.Zone.zone.zoneName} does not take card payments."), null);
            if (!a.storedCards.Any(c => c.storedCardID == storedCardID)) return (new Rc(Codes.NotFound, "That card is not stored on your account."), null);
            if (!Billing.ChargeStoredCard()) return (new Rc(Codes.BadRequest, "Your stored card was declined; the parking was not paid."), null);
        }
        var session = Record(s, a, p, storedCard);
        return (Api.Ok(Message(session)), session);
    }

    static object Parked(Store s, Account a, object check, bool storedCard, int storedCardID)
    {
        var (rc, session) = Pay(s, a, check, storedCard, storedCardID);
        return new { status = rc, parked = session == null ? null : Details(session) };
    }

    static object NewCard(Store s, Account a, HttpRequest http, ReturnUris uris, object check)
    {
        if (check is Plan { Zone.paymentOptions.card: false } np) check = new Rc(Codes.BadRequest, $"{np.Zone.zone.zoneName} does not take card payments.");
        if (check is not Plan p) return new { status = (Rc)check, paymentHandlingRedirectURI = "", orderTotalCost = 0m };
        var page = Billing.NewCardPage(http, uris.successURI, uris.failURI, uris.cancelURI, () => Record(s, a, p, true));
        return new { status = Api.Ok("Redirecting to the payment page."), paymentHandlingRedirectURI = page, orderTotalCost = p.Price };
    }

    /// <summary>
    /// The session, starting now or at the plan's start, and its ledger line (card payments pay their
    /// own debit). An additional vehicle parked now is one of its running sessions (VehicleEndpoints).
    /// </summary>
    static ParkingSession Record(Store s, Account a, Plan p, bool byCard)
    {
        var start = p.Start ?? DateTime.UtcNow;
        var city = s.Section<List<CityInfo>>("cities").FirstOrDefault(c => c.cityID == p.Zone.cityID)?.city ?? "";
        var tx = s.AddTransaction(a, TxTypes.Parking, byCard ? p.Price : 0, p.Price,
            $"Parking, {p.Zone.zone.zoneName}, {p.Hours} hour(s), {p.Vrn}{(byCard ? " (card)" : "")}", city, p.Zone.zone.zoneID);
        tx.reference = "PK-" + tx.transactionID;
        var n = new ParkingSession
        {
            account = a.userReference, vrn = p.Vrn, friendID = p.FriendID, zoneID = p.Zone.zone.zoneID, zoneName = p.Zone.zone.zoneName,
            start = start, end = start.AddHours(p.Hours), price = p.Price, reference = tx.reference,
        };
        if (p.FriendID <= 0 || p.Start != null) return AddSession(s, n);
        EndRunning(s, n);
        VehicleEndpoints.State(s).Parked.Add(new FriendParking
        {
            userReference = a.userReference, friendID = p.FriendID, merchantID = -1, zoneID = n.zoneID, zoneName = n.zoneName, expiry = n.end,
        });
        return n;
    }

    /// <summary>Adds a session; one that starts now ends the vehicle's running one (the app has asked whether to cancel it).</summary>
    public static ParkingSession AddSession(Store s, ParkingSession n)
    {
        if (n.start <= DateTime.UtcNow) EndRunning(s, n);
        Sessions(s).Add(n);
        return n;
    }

    static void EndRunning(Store s, ParkingSession n)
    {
        var now = DateTime.UtcNow;
        foreach (var p in Sessions(s).Where(p => p.account == n.account && VehicleEndpoints.Key(p.vrn) == VehicleEndpoints.Key(n.vrn) && p.start <= now && p.end > now))
            p.end = now;
        var st = VehicleEndpoints.State(s);
        foreach (var f in st.Parked.Where(f => f.userReference == n.account && f.expiry > now && VehicleEndpoints.Key(st.Friends.FirstOrDefault(v => v.friendID == f.friendID)?.vrn) == VehicleEndpoints.Key(n.vrn)))
            f.expiry = now;
    }

    /// <summary>The account's sessions running now: its own and hub ones, and its additional vehicles' (VehicleEndpoints).</summary>
    static IEnumerable<ParkingSession> Running(Store s, string account)
    {
        var now = DateTime.UtcNow;
        var st = VehicleEndpoints.State(s);
        return Sessions(s).Where(p => p.account == account && p.start <= now && p.end > now)
            .Concat(st.Parked.Where(f => f.userReference == account && f.expiry > now).Select(f => new ParkingSession
            {
                account = account, vrn = st.Friends.FirstOrDefault(v => v.friendID == f.friendID)?.vrn ?? "", friendID = f.friendID,
                zoneID = f.zoneID, zoneName = f.zoneName, merchantID = f.merchantID, merchantName = f.merchantName, end = f.expiry,
            }));
    }

    public static string Message(ParkingSession p) => p.start > DateTime.UtcNow
        ? $"{p.vrn} is booked to park in {p.zoneName} from {p.start.ToLocalTime():dd/MM HH:mm} until {p.end.ToLocalTime():HH:mm}."
        : $"{p.vrn} is parked in {p.zoneName} until {p.end.ToLocalTime():HH:mm}.";

    /// <summary>The app's ParkedDetails.</summary>
    static object Details(ParkingSession p) => new
    {
        userReference = p.vrn, p.merchantName, p.zoneName, expiryTime = p.end.ToLocalTime().ToString("yyyy-MM-dd HH:mm"), p.merchantID, p.zoneID,
    };
}
