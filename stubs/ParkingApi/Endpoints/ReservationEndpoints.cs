// Stand-in for the parking API server that CalraRa's RestService, BaseService and HubService call.
// This file: reservations (RestService.Reservation_* / Reservations_*) from the seed's
// "reservations": car park areas with their map coordinates, details and terms, currencies,
// products priced per stay with promo codes, spaces per area, the selection check, confirmation
// (a pending reservation), payment (stored credit from the ledger in the areas that take it; cards
// are billing), the completed overview, and the completed reservation's details page that
// ReservationDetailPage opens (the seed points reservationDetailsURI at it).
using System.Net;

namespace ParkingApi.Endpoints;

public class ResArea
{
    public int areaID { get; set; }
    public string areaName { get; set; } = "";
    public int providerID { get; set; }
    public int currencyID { get; set; }
    public string latitude { get; set; } = "";
    public string longitude { get; set; } = "";
    public int spaces { get; set; }
    public bool storedCredit { get; set; }
    public string termsAndConditions { get; set; } = "";
    public string directions { get; set; } = "";
}

public class ResProduct
{
    public int productID { get; set; }
    public int areaID { get; set; }
    public string productName { get; set; } = "";
    public decimal price { get; set; }
    public int days { get; set; }
}

public class ResPromo
{
    public string code { get; set; } = "";
    public decimal percentOff { get; set; }
    public List<int> areaIDs { get; set; } = new();
}

public record ResProvider(int providerID, string providerName);
public record ResCurrency(int typeID, string type);

public class ResSeed
{
    public List<ResProvider> providers { get; set; } = new();
    public List<ResCurrency> currencies { get; set; } = new();
    public List<ResArea> areas { get; set; } = new();
    public List<ResProduct> products { get; set; } = new();
    public List<ResPromo> promoCodes { get; set; } = new();
}

/// <summary>The app's ProductSelection.</summary>
public class ResSelection
{
    public int areaID { get; set; }
    public int quantity { get; set; }
    public int productID { get; set; }
    public DateTime from { get; set; }
    public DateTime to { get; set; }
    public string promoCode { get; set; } = "";
    public List<string> references { get; set; } = new();
}

public class ResConfirmRequest
{
    public List<ResSelection> products { get; set; } = new();
}

public class ResDetailsRequest
{
    public bool acceptsAreaTermsAndConditions { get; set; }
    public long confirmedReservationID { get; set; }
}

public class ResPayRequest
{
    public string userReference { get; set; } = "";
    public string vrn { get; set; } = "";
    public int storedCardID { get; set; }
    public ResDetailsRequest reservationDetails { get; set; } = new();
    public PermitReturnURIs returnURIs { get; set; } = new();
}

public class Reservation
{
    public long confirmedReservationID { get; set; }
    public ResArea area { get; set; } = new();
    public ResProduct product { get; set; } = new();
    public int quantity { get; set; }
    public DateTime from { get; set; }
    public DateTime to { get; set; }
    public decimal price { get; set; }
    public string userReference { get; set; } = "";
    public string vrn { get; set; } = "";
    public DateTime? completed { get; set; }
}

public static class ReservationEndpoints
{
    static ResSeed Seed(Store s) => s.Own("reservationSeed", () => s.Section<ResSeed>("reservations"));
    static List<Reservation> All(Store s) => s.Own("reservations", () => new List<Reservation>());

    static object AreaOf(ResArea a) => new { a.areaID, a.areaName };

    public static void Map(IEndpointRouteBuilder app)
    {
        var g = app.RequireManagementToken();

        // AreaCoordinatesResponse { status, areaCoordinates [ { area, coordinates { latitude, longitude } } ] }; provider 0: all.
        g.MapGet("Reservation/Areas/Coordinates/{providerID:int}", (int providerID, Store s) => Results.Json(new
        {
            status = Api.Ok(),
            areaCoordinates = Seed(s).areas.Where(a => providerID == 0 || a.providerID == providerID)
                .Select(a => new { area = AreaOf(a), coordinates = new { a.latitude, a.longitude } }),
        }));

        // AreaDetailsResponse { status, details }.
        g.MapGet("Reservation/Area/Details/{areaID:int}", (int areaID, Store s) =>
        {
            var a = Seed(s).areas.FirstOrDefault(x => x.areaID == areaID);
            if (a == null) return Api.Fail(Codes.NotFound, "There is no such car park.");
            return Results.Json(new
            {
                status = Api.Ok(),
                details = new
                {
                    area = AreaOf(a), a.currencyID, requiresContactDetails = true, requiresVRN = true, requiresMobile = false,
                    allowsUserAccountLogin = true, a.termsAndConditions, a.directions, mapURI = "", faqURI = "",
                    layout = new { top = "", bottom = "", head = "" },
                },
            });
        });

        // ProductsResponse { status, products [ProductDetails] }.
        g.MapGet("Reservation/Products/{areaID:int}", (int areaID, Store s) => Results.Json(new
        {
            status = Api.Ok(),
            products = Seed(s).products.Where(p => p.areaID == areaID).Select(p => new
            {
                p.productID, p.productName, from = DateTime.Today, to = DateTime.Today.AddDays(p.days), p.price,
            }),
        }));

        // CurrencyTypesResponse { status, currencies [ { typeID, type } ] }.
        g.MapGet("Reservation/CurrencyTypes", (Store s) => Results.Json(new { status = Api.Ok(), currencies = Seed(s).currencies }));

        // ProductSelectionResponse: each selection checked, priced and echoed; status fails with the first reason.
        g.MapPost("Reservation/Products/Select", (List<ResSelection> req, Store s) =>
        {
            lock (s.Gate)
            {
                var checks = req.Select(r => (r, Check(s, r))).ToList();
                var refusal = checks.Select(c => c.Item2.refusal).FirstOrDefault(x => x != null);
                return Results.Json(new
                {
                    status = refusal ?? Api.Ok(),
                    products = checks.Select(c => new
                    {
                        validationStatus = c.Item2.refusal ?? Api.Ok(),
                        productDetails = c.r,
                        available = c.Item2.refusal == null,
                        price = c.Item2.res?.price ?? 0,
                    }),
                    validSelection = refusal == null && checks.Count > 0,
                    totalPrice = checks.Sum(c => c.Item2.res?.price ?? 0),
                    ancillaryServices = Array.Empty<object>(),
                });
            }
        });

        // ConfirmSelectionResponse { status, confirmedReservationID, totalPrice }: a pending reservation, paid later.
        g.MapPost("Reservation/Products/Confirm", (ResConfirmRequest req, Store s) =>
        {
            lock (s.Gate)
            {
                if (req.products.Count != 1) return Api.Fail(Codes.BadRequest, "Choose one product to reserve.");
                var (res, refusal) = Check(s, req.products[0]);
                if (refusal != null) return Results.Json(new { status = refusal });
                res!.confirmedReservationID = 50001 + All(s).Count;
                All(s).Add(res);
                return Results.Json(new { status = Api.Ok(), res.confirmedReservationID, totalPrice = res.price });
            }
        });

        // StoredCreditReservationAreasResponse { status, areas [ { provider, area, currency } ] }: the areas stored credit pays in.
        g.MapPost("Reservation/Products/List/StoredCreditAreas", (ResPayRequest req, Store s) => Api.AsUser(s, req.userReference, a =>
        {
            var seed = Seed(s);
            return new
            {
                status = Api.Ok(),
                areas = seed.areas.Where(x => x.storedCredit).Select(x => new
                {
                    provider = seed.providers.FirstOrDefault(p => p.providerID == x.providerID),
                    area = AreaOf(x),
                    currency = seed.currencies.FirstOrDefault(c => c.typeID == x.currencyID),
                }),
            };
        }));

        // RCResponse: paid from the account's credit, in an area that takes it.
        g.MapPost("Reservation/Products/Payment/StoredCredit", (ResPayRequest req, Store s) => Api.AsUser(s, req.userReference, a =>
        {
            var (res, refusal) = Payable(s, req);
            if (refusal != null) return refusal;
            if (!res!.area.storedCredit) return new Rc(Codes.NoPermission, $"Stored credit cannot be used in {res.area.areaName}.");
            if (s.Balance(a) < res.price)
                return new Rc(PermitEndpoints.LowBalance, $"Your balance of €{s.Balance(a):0.00} does not cover this reservation (€{res.price:0.00}). Please top up first.");
            s.AddTransaction(a, TxTypes.Purchase, 0, res.price, $"Reservation, {res.area.areaName}, {res.product.productName}, {res.from:dd/MM/yyyy}",
                res.area.areaName, 0, "RS-" + res.confirmedReservationID);
            Complete(res, a, req.vrn);
            return Api.Ok(AppReservationSuccess);
        }, plain: true));

        // RCResponse: a charge to one of the account's stored cards (billing).
        g.MapPost("Reservation/Products/Payment/StoredCard", (ResPayRequest req, Store s) => Api.AsUser(s, req.userReference, a =>
        {
            var (res, refusal) = Payable(s, req);
            if (refusal != null) return refusal;
            if (a.storedCards.All(c => c.storedCardID != req.storedCardID)) return new Rc(Codes.NotFound, "That card is not stored on your account.");
            if (!Billing.ChargeStoredCard()) return new Rc(MoneyEndpoints.CardDeclined, "Your card payment was declined; the reservation was not made.");
            Complete(res!, a, req.vrn);
            return Api.Ok(AppReservationSuccess);
        }, plain: true));

        // ReservationPaymentNewCardResponse { status, paymentHandlingRedirectURI, orderTotalCost }: the gateway page (billing).
        g.MapPost("Reservation/Products/Payment/NewCard", (ResPayRequest req, Store s, HttpRequest http) => Api.AsUser(s, req.userReference, a =>
        {
            var (res, refusal) = Payable(s, req);
            if (refusal != null) return new { status = refusal };
            var u = req.returnURIs;
            return new
            {
                status = Api.Ok(),
                paymentHandlingRedirectURI = Billing.NewCardPage(http, u.successURI, u.failURI, u.cancelURI, () => Complete(res!, a, req.vrn)),
                orderTotalCost = res!.price,
            };
        }));

        // CompletedReservationsResponse { status, productsOverview [ReservationOverview] }, newest first.
        g.MapGet("Reservation/Completed/Overview/{token}", (string token, Store s) => Api.AsUser(s, token, a =>
        {
            var mine = All(s).Where(r => r.completed != null && r.userReference == a.userReference).OrderByDescending(r => r.completed).ToList();
            return new
            {
                status = Api.Ok(mine.Count == 0 ? "You have no reservations yet." : "OK"),
                productsOverview = mine.Select(r => new
                {
                    r.area.areaID, r.product.productID, r.from, r.to, r.price, r.quantity, dateCreated = r.completed,
                    r.confirmedReservationID, r.product.productName, r.area.areaName,
                }),
            };
        }));

        // The bookings site's page of a completed reservation (a web page, so no management token).
        app.MapGet("Reservation/CompletedReservationDetails", (long completedReservationID, Store s) =>
        {
            Reservation? r;
            lock (s.Gate) r = All(s).FirstOrDefault(x => x.confirmedReservationID == completedReservationID && x.completed != null);
            if (r == null) return Results.NotFound();
            var text = WebUtility.HtmlEncode($"Reservation {r.confirmedReservationID} completed: {r.area.areaName}, {r.product.productName}, " +
                $"{r.from:dd/MM/yyyy} to {r.to:dd/MM/yyyy}, {r.vrn}, €{r.price:0.00}");
            return Results.Content($"<html><head><title>{text}</title></head><body><h1>{text}</h1><p>{WebUtility.HtmlEncode(r.area.directions)}</p></body></html>", "text/html");
        });
    }

    const string AppReservationSuccess = "Your reservation was made successfully!";

    /// <summary>A selection priced as a reservation not yet paid, or the reason it cannot be had.</summary>
    static (Reservation? res, Rc? refusal) Check(Store s, ResSelection sel)
    {
        var seed = Seed(s);
        var area = seed.areas.FirstOrDefault(a => a.areaID == sel.areaID);
        var product = seed.products.FirstOrDefault(p => p.productID == sel.productID && p.areaID == sel.areaID);
        if (area == null || product == null) return (null, new Rc(Codes.NotFound, "That product is not sold in this car park."));
        if (sel.quantity < 1) return (null, new Rc(Codes.BadRequest, "Reserve at least one space."));
        var from = sel.from.Date;
        if (from < DateTime.Today) return (null, new Rc(Codes.BadRequest, "The reservation cannot start in the past."));
        var promo = string.IsNullOrWhiteSpace(sel.promoCode) ? null
            : seed.promoCodes.FirstOrDefault(p => string.Equals(p.code, sel.promoCode.Trim(), StringComparison.OrdinalIgnoreCase));
        if (promo == null && !string.IsNullOrWhiteSpace(sel.promoCode) || promo != null && !promo.areaIDs.Contains(area.areaID))
            return (null, new Rc(Codes.BadRequest, $"The promo code {sel.promoCode.Trim().ToUpperInvariant()} is not valid for {area.areaName}."));
        var to = from.AddDays(product.days);
        var taken = All(s).Where(r => r.completed != null && r.area.areaID == area.areaID && r.from < to && from < r.to).Sum(r => r.quantity);
        if (taken + sel.quantity > area.spaces)
            return (null, new Rc(Codes.BadRequest, $"There are not enough spaces left in {area.areaName} from {from:dd/MM/yyyy}."));
        var price = Math.Round(product.price * sel.quantity * (1 - (promo?.percentOff ?? 0) / 100m), 2);
        return (new Reservation { area = area, product = product, quantity = sel.quantity, from = from, to = to, price = price }, null);
    }

    /// <summary>The pending reservation a payment is for, or why it cannot be paid.</summary>
    static (Reservation? res, Rc? refusal) Payable(Store s, ResPayRequest req)
    {
        var res = All(s).FirstOrDefault(r => r.confirmedReservationID == req.reservationDetails.confirmedReservationID);
        if (res == null) return (null, new Rc(Codes.NotFound, "There is no such reservation; please start again."));
        if (res.completed != null) return (null, new Rc(Codes.BadRequest, "This reservation has already been paid."));
        if (!req.reservationDetails.acceptsAreaTermsAndConditions) return (null, new Rc(Codes.BadRequest, "You must agree to the car park's terms and conditions."));
        if (string.IsNullOrWhiteSpace(req.vrn)) return (null, new Rc(Codes.BadRequest, "The vehicle registration is required."));
        return (res, null);
    }

    static void Complete(Reservation res, Account a, string vrn)
    {
        res.userReference = a.userReference;
        res.vrn = vrn.Trim().ToUpperInvariant();
        res.completed = DateTime.Now;
    }
}
