// Stand-in for the parking API server that CalraRa's RestService, BaseService and HubService call.
// This file: parking permits (RestService.Parking_Permit_*) from the seed's "permits": permit types,
// registrations approved for zones, purchase options priced from each type's rate per duration
// unit, payment (stored credit from the ledger; cards are billing) and the permits bought, kept in
// memory.
using System.Globalization;

namespace ParkingApi.Endpoints;

public class PermitTypeInfo
{
    public int permitTypeID { get; set; }
    public string permitType { get; set; } = "";
    /// <summary>The price of one duration unit, by userPermitDurationTypeID.</summary>
    public Dictionary<int, decimal> rates { get; set; } = new();
}

public class PermitDurationType
{
    public int userPermitDurationTypeID { get; set; }
    public string userPermitDurationType { get; set; } = "";
    public int days { get; set; }
    public int months { get; set; }
}

public class PermitOptionInfo
{
    public int userPermitOptionID { get; set; }
    public string userPermitOption { get; set; } = "";
    public int permitTypeID { get; set; }
    public int duration { get; set; }
    public int userPermitDurationTypeID { get; set; }
}

public class PermitZone
{
    public int zoneID { get; set; }
    public string zoneName { get; set; } = "";
}

public class PermitApproval
{
    public string vrn { get; set; } = "";
    public List<int> zoneIDs { get; set; } = new();
}

public class PermitSeed
{
    public List<PermitTypeInfo> types { get; set; } = new();
    public List<PermitDurationType> durationTypes { get; set; } = new();
    public List<PermitOptionInfo> options { get; set; } = new();
    public List<PermitZone> zones { get; set; } = new();
    public List<PermitApproval> approvals { get; set; } = new();
}

/// <summary>The app's Models/Permit.</summary>
public class PermitRequest
{
    public string userReference { get; set; } = "";
    public int zoneID { get; set; }
    public int userPermitOptionID { get; set; }
    public string vrn { get; set; } = "";
    public bool agreedTermsAndConditions { get; set; }
    public DateTime startDate { get; set; }
    public bool wantsEmailReceipt { get; set; }
    public string emailAddress { get; set; } = "";
}

public class PermitReturnURIs
{
    public string successURI { get; set; } = "";
    public string failURI { get; set; } = "";
    public string cancelURI { get; set; } = "";
}

public class PermitPayRequest
{
    public PermitRequest permit { get; set; } = new();
    public int storedCardID { get; set; }
    public PermitReturnURIs returnURIs { get; set; } = new();
}

public record BoughtPermit(string userReference, string vrn, int permitTypeID, string permitType, int zoneID, string zoneName,
    DateTime start, DateTime expiry, decimal price, string email);

public static class PermitEndpoints
{
    public const int LowBalance = 50002;

    public static PermitSeed Seed(Store s) => s.Own("permitSeed", () => s.Section<PermitSeed>("permits"));
    public static List<BoughtPermit> Bought(Store s) => s.Own("permitsBought", () => new List<BoughtPermit>());

    static string Plate(string vrn) => (vrn ?? "").Replace(" ", "").Replace("-", "").Trim().ToUpperInvariant();

    /// <summary>The option's price: its type's rate per duration unit times the number of units.</summary>
    public static decimal Price(PermitSeed p, PermitOptionInfo o)
        => p.types.First(t => t.permitTypeID == o.permitTypeID).rates.GetValueOrDefault(o.userPermitDurationTypeID) * o.duration;

    static object Option(PermitSeed p, PermitOptionInfo o) => new
    {
        type = p.types.Where(t => t.permitTypeID == o.permitTypeID).Select(t => new { t.permitTypeID, t.permitType }).First(),
        o.userPermitOptionID,
        o.userPermitOption,
        o.duration,
        durationType = p.durationTypes.Where(d => d.userPermitDurationTypeID == o.userPermitDurationTypeID)
            .Select(d => new { d.userPermitDurationTypeID, d.userPermitDurationType }).First(),
        price = Price(p, o),
    };

    public static void Map(IEndpointRouteBuilder app)
    {
        var g = app.RequireManagementToken();

        // PermitTypeResponse { status, list [PermitType] }.
        g.MapGet("ParkingPermit/PermitTypes", (Store s) =>
            Results.Json(new { status = Api.Ok(), list = Seed(s).types.Select(t => new { t.permitTypeID, t.permitType }) }));

        // PermitPurchaseOptionResponse { status, list [PermitPurchaseOption] }.
        g.MapGet("ParkingPermit/PurchaseOptions", (Store s) =>
        {
            var p = Seed(s);
            return Results.Json(new { status = Api.Ok(), list = p.options.Select(o => Option(p, o)) });
        });

        // PermitVRNValidateResponse { status, zoneWhitelist [Zone] }: the zones the registration is approved in.
        g.MapPost("ParkingPermit/ValidateVRN", (PermitRequest req, Store s) =>
        {
            var p = Seed(s);
            var approval = p.approvals.FirstOrDefault(a => Plate(a.vrn) == Plate(req.vrn));
            if (approval == null)
                return Api.Fail(Codes.NotFound, $"The vehicle registration {Plate(req.vrn)} is not approved for a parking permit. Please apply to the council for approval first.");
            return Results.Json(new { status = Api.Ok(), zoneWhitelist = p.zones.Where(z => approval.zoneIDs.Contains(z.zoneID)) });
        });

        // PermitPurchasedListResponse { status, list [ParkedDetail] }: userReference is the permit's
        // registration, merchantName its type, expiryTime in Irish form (day first).
        g.MapGet("ParkingPermit/PurchasedPermits/{token}", (string token, Store s) => Api.AsUser(s, token, a =>
        {
            var mine = Bought(s).Where(b => b.userReference == a.userReference).OrderByDescending(b => b.start).ToList();
            return new
            {
                status = Api.Ok(mine.Count == 0 ? "You have not bought any parking permits yet." : "OK"),
                list = mine.Select(b => new
                {
                    userReference = b.vrn,
                    merchantName = b.permitType,
                    b.zoneName,
                    expiryTime = b.expiry.ToLocalTime().ToString("dd/MM/yyyy HH:mm", CultureInfo.InvariantCulture),
                    merchantID = b.permitTypeID,
                    b.zoneID,
                }),
            };
        }));

        // RCResponse: paid from the account's credit, which must cover the price.
        g.MapPost("ParkingPermit/Pay/StoredCredit", (PermitPayRequest req, Store s) => Api.AsUser(s, req.permit.userReference, a =>
        {
            var (permit, refusal) = Check(s, a, req.permit);
            if (refusal != null) return refusal;
            if (s.Balance(a) < permit.price)
                return new Rc(LowBalance, $"Your balance of €{s.Balance(a):0.00} does not cover this permit (€{permit.price:0.00}). Please top up first.");
            Record(s, a, permit);
            return Api.Ok($"Your {permit.permitType} for {permit.vrn} in {permit.zoneName} is active until {permit.expiry.ToLocalTime():dd/MM/yyyy HH:mm}. €{permit.price:0.00} was taken from your balance.");
        }, plain: true));

        // RCResponse: a charge to one of the account's stored cards (billing).
        g.MapPost("ParkingPermit/Pay/StoredCard", (PermitPayRequest req, Store s) => Api.AsUser(s, req.permit.userReference, a =>
        {
            var (permit, refusal) = Check(s, a, req.permit);
            if (refusal != null) return refusal;
            if (a.storedCards.All(c => c.storedCardID != req.storedCardID)) return new Rc(Codes.NotFound, "That card is not stored on your account.");
            if (!Billing.ChargeStoredCard()) return new Rc(MoneyEndpoints.CardDeclined, "Your card payment was declined; the permit was not bought.");
            Bought(s).Add(permit);
            return Api.Ok($"Your {permit.permitType} for {permit.vrn} in {permit.zoneName} is active until {permit.expiry.ToLocalTime():dd/MM/yyyy HH:mm}.");
        }, plain: true));

        // TopupNewCardResponse { status, paymentHandlingRedirectURI }: the gateway page (billing).
        g.MapPost("ParkingPermit/Pay/NewCard", (PermitPayRequest req, Store s, HttpRequest http) => Api.AsUser(s, req.permit.userReference, a =>
        {
            var (permit, refusal) = Check(s, a, req.permit);
            if (refusal != null) return new { status = refusal };
            var u = req.returnURIs;
            return new { status = Api.Ok(), paymentHandlingRedirectURI = Billing.NewCardPage(http, u.successURI, u.failURI, u.cancelURI, () => Bought(s).Add(permit)) };
        }));
    }

    /// <summary>The permit a request asks for, or the reason it cannot be bought.</summary>
    static (BoughtPermit, Rc?) Check(Store s, Account a, PermitRequest req)
    {
        var p = Seed(s);
        var option = p.options.FirstOrDefault(o => o.userPermitOptionID == req.userPermitOptionID);
        if (option == null) return (null!, new Rc(Codes.NotFound, "There is no such permit option."));
        if (!req.agreedTermsAndConditions) return (null!, new Rc(Codes.BadRequest, "You must agree to the permit terms and conditions."));
        var approval = p.approvals.FirstOrDefault(x => Plate(x.vrn) == Plate(req.vrn));
        var zone = p.zones.FirstOrDefault(z => z.zoneID == req.zoneID);
        if (approval == null || zone == null || !approval.zoneIDs.Contains(zone.zoneID))
            return (null!, new Rc(Codes.NoPermission, $"The vehicle registration {Plate(req.vrn)} is not approved for a permit in that zone."));
        var unit = p.durationTypes.First(d => d.userPermitDurationTypeID == option.userPermitDurationTypeID);
        var start = req.startDate.ToUniversalTime();
        var expiry = start.AddMonths(unit.months * option.duration).AddDays(unit.days * option.duration);
        var type = p.types.First(t => t.permitTypeID == option.permitTypeID);
        return (new BoughtPermit(a.userReference, Plate(req.vrn), type.permitTypeID, type.permitType, zone.zoneID, zone.zoneName,
            start, expiry, Price(p, option), req.emailAddress), null);
    }

    static void Record(Store s, Account a, BoughtPermit permit)
    {
        Bought(s).Add(permit);
        s.AddTransaction(a, TxTypes.Purchase, 0, permit.price, $"Parking permit, {permit.permitType}, {permit.zoneName}, {permit.vrn}",
            permit.zoneName, permit.zoneID, "PP-" + Bought(s).Count);
    }
}
