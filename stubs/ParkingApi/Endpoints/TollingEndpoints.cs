// Stand-in for the parking API server that CalraRa's RestService, BaseService and HubService call.
// This file: toll tags (RestService's Tolling region): vehicle classes, the user's tags, activating
// and updating a tag, Premium Car Park Access on a tag (its monthly fee taken from the credit), EV
// declarations, ordering tags (paid from stored credit, a stored card or a new card) and ordering
// tag holders from stored credit. Seed: the "tolling" section. Card payments go through Billing.

namespace ParkingApi.Endpoints;

/// <summary>The toll tag endpoints, with the request and state types they use (nested, so their names stay their own).</summary>
public static class TollingEndpoints
{
    public class TagDetails
    {
        public string serialNumber { get; set; } = "";
        public string vrn { get; set; } = "";
        public int vehicleClassID { get; set; }
        public string thirdPartyReference { get; set; } = "";
    }

    /// <summary>A tag on an account. access: null when never added for car park access.</summary>
    public class UserTag : TagDetails
    {
        public string userReference { get; set; } = "";
        public bool? access { get; set; }
        /// <summary>The month ("yyyy-MM") the access fee was last taken for.</summary>
        public string accessFeeMonth { get; set; } = "";
        public int evClassID { get; set; }
    }

    public class TollingAccountType
    {
        public int accountTypeID { get; set; }
        public string accountType { get; set; } = "";
        public string accountTypeURL { get; set; } = "";
        public decimal price { get; set; }
    }

    public class OrderItemInfo
    {
        public int orderItemID { get; set; }
        public string orderItem { get; set; } = "";
        public decimal orderItemPrice { get; set; }
        public string orderItemDescription { get; set; } = "";
    }

    public class VehicleClass
    {
        public int vehicleClassID { get; set; }
        public string vehicleDescription { get; set; } = "";
    }

    public class EVClass
    {
        public int evClassID { get; set; }
        public string evClass { get; set; } = "";
    }

    public class TollingSeed
    {
        public List<VehicleClass> vehicleClasses { get; set; } = new();
        public List<TollingAccountType> accountTypes { get; set; } = new();
        public List<EVClass> evClasses { get; set; } = new();
        public string termsHtml { get; set; } = "";
        public decimal accessTagMonthlyFee { get; set; }
        public List<OrderItemInfo> orderItems { get; set; } = new();
        public List<UserTag> tags { get; set; } = new();
    }

    public class TagRequest
    {
        public string userReference { get; set; } = "";
        public TagDetails tollTagDetails { get; set; } = new();
    }

    public class AccessTagRequest
    {
        public string userReference { get; set; } = "";
        public string serialNumber { get; set; } = "";
    }

    public class EVDeclarationRequest
    {
        public string userReference { get; set; } = "";
        public int evClassID { get; set; }
        public string serialNumber { get; set; } = "";
        public string vrn { get; set; } = "";
    }

    public class TollTagOrder
    {
        public int numberOfTollTags { get; set; }
        public int accountTypeID { get; set; }
        public List<TagDetails> tollTagVehicleInformation { get; set; } = new();
        public Contact deliveryAddress { get; set; } = new();
    }

    public class ReturnURIs
    {
        public string successURI { get; set; } = "";
        public string failURI { get; set; } = "";
        public string cancelURI { get; set; } = "";
    }

    /// <summary>The three order payment requests (new card, stored card, stored credit) in one shape.</summary>
    public class TollTagOrderRequest
    {
        public string userReference { get; set; } = "";
        public bool agreeToTermsAndConditions { get; set; }
        public int storedCardID { get; set; }
        public TollTagOrder order { get; set; } = new();
        public ReturnURIs returnURIs { get; set; } = new();
    }

    public class OrderedItem
    {
        public int orderItemID { get; set; }
        public int quantity { get; set; }
        public List<string> additionalInformation { get; set; } = new();
    }

    public class ItemOrderRequest
    {
        public string userReference { get; set; } = "";
        public List<OrderedItem> items { get; set; } = new();
        public Contact deliveryAddress { get; set; } = new();
    }

    /// <summary>A placed order: toll tags or tag holders, what it cost and how it was paid.</summary>
    public record PlacedOrder(string reference, string userReference, string kind, object order, decimal amount, string paidBy, DateTime at);

    public class TollingState
    {
        public List<UserTag> Tags = new();
        public List<PlacedOrder> Orders = new();
        public int NextOrder = 5000;
    }

    const int PaymentDeclined = 50001;

    static TollingSeed Seed(Store s) => s.Own("tollingSeed", () => s.Section<TollingSeed>("tolling"));
    public static TollingState State(Store s) => s.Own("tolling", () => new TollingState { Tags = s.Section<TollingSeed>("tolling").tags });

    static bool ClassKnown(Store s, int id) => Seed(s).vehicleClasses.Any(c => c.vehicleClassID == id);
    static string Plate(string vrn) => (vrn ?? "").Trim().ToUpperInvariant();

    /// <summary>The app's TollTag for a tag: the white list holds every active tag.</summary>
    static object Shape(UserTag t) => new
    {
        onWhiteList = true, onGreyList = false, onBlackList = false, blackListReason = "", grayListReason = "",
        tollTagNumber = t.serialNumber,
        tagDetails = new TagDetails { serialNumber = t.serialNumber, vrn = t.vrn, vehicleClassID = t.vehicleClassID, thirdPartyReference = t.thirdPartyReference },
    };

    static UserTag? Own(Store s, Account a, string serial) =>
        State(s).Tags.FirstOrDefault(t => t.userReference == a.userReference && t.serialNumber == (serial ?? "").Trim());

    public static void Map(IEndpointRouteBuilder app)
    {
        var g = app.RequireManagementToken();

        g.MapGet("Tolling/VehicleClasses", (Store s) => Results.Json(new { status = Api.Ok(), classes = Seed(s).vehicleClasses }));
        g.MapGet("User/TollTags/AccountTypes", (Store s) => Results.Json(new { status = Api.Ok(), accountTypes = Seed(s).accountTypes }));
        g.MapGet("User/TollTags/Order/TermsAndConditions", (Store s) => Results.Json(new { status = Api.Ok(), text = Seed(s).termsHtml }));
        g.MapGet("User/TollTags/EV/Class/List", (Store s) => Results.Json(new { status = Api.Ok(), classTypes = Seed(s).evClasses }));
        g.MapGet("Account/Order/ItemsAvailable", (Store s) => Results.Json(new { status = Api.Ok(), items = Seed(s).orderItems }));

        // TollTagsResponse { status, tags }: the account's tags.
        g.MapGet("User/TollTags/{token}", (string token, Store s) => Api.AsUser(s, token, a => new
        {
            status = Api.Ok(),
            tags = State(s).Tags.Where(t => t.userReference == a.userReference).Select(Shape).ToList(),
        }));

        // EVAssignedVehiclesResponse { status, tags }: the account's tags with an EV declaration.
        g.MapGet("User/TollTags/EV/AssignedVehicles/List/{token}", (string token, Store s) => Api.AsUser(s, token, a => new
        {
            status = Api.Ok(),
            tags = State(s).Tags.Where(t => t.userReference == a.userReference && t.evClassID > 0).Select(Shape).ToList(),
        }));

        // AccessTagsListResponse { status, list [ { tag, active } ] }: the tags ever added for car park access.
        g.MapGet("User/AccessTag/List/{token}", (string token, Store s) => Api.AsUser(s, token, a => new
        {
            status = Api.Ok(),
            list = State(s).Tags.Where(t => t.userReference == a.userReference && t.access != null).Select(t => new { tag = Shape(t), active = t.access }).ToList(),
        }));

        // A tag in hand (11 digits on it) is put on the account with its vehicle.
        g.MapPost("User/Activate/TollTag", (TagRequest req, Store s) => Api.AsUser(s, req.userReference, a =>
        {
            var d = req.tollTagDetails ?? new();
            var serial = (d.serialNumber ?? "").Trim();
            if (serial.Length != 11 || !serial.All(char.IsAsciiDigit)) return new Rc(Codes.BadRequest, "The serial number is the 11 digits printed on the TollTag.");
            if (Plate(d.vrn) == "") return new Rc(Codes.BadRequest, "A vehicle registration is required.");
            if (!ClassKnown(s, d.vehicleClassID)) return new Rc(Codes.BadRequest, "Please choose a vehicle class.");
            if (State(s).Tags.Any(t => t.serialNumber == serial)) return new Rc(Codes.BadRequest, $"TollTag {serial} is already activated.");
            State(s).Tags.Add(new UserTag { userReference = a.userReference, serialNumber = serial, vrn = Plate(d.vrn), vehicleClassID = d.vehicleClassID, thirdPartyReference = d.thirdPartyReference ?? "" });
            return Api.Ok($"TollTag {serial} is now active for {Plate(d.vrn)}.");
        }, plain: true));

        // A new registration ends the tag's EV declaration: it was for the other vehicle.
        g.MapPut("User/Update/TollTagDetails", (TagRequest req, Store s) => Api.AsUser(s, req.userReference, a =>
        {
            var d = req.tollTagDetails ?? new();
            var tag = Own(s, a, d.serialNumber);
            if (tag == null) return new Rc(Codes.NotFound, "That TollTag is not on your account.");
            if (Plate(d.vrn) == "") return new Rc(Codes.BadRequest, "A vehicle registration is required.");
            if (!ClassKnown(s, d.vehicleClassID)) return new Rc(Codes.BadRequest, "Please choose a vehicle class.");
            if (tag.vrn != Plate(d.vrn)) tag.evClassID = 0;
            tag.vrn = Plate(d.vrn);
            tag.vehicleClassID = d.vehicleClassID;
            tag.thirdPartyReference = d.thirdPartyReference ?? "";
            return Api.Ok($"TollTag {tag.serialNumber} was updated.");
        }, plain: true));

        g.MapPost("User/TollTags/EV/Update", (EVDeclarationRequest req, Store s) => Api.AsUser(s, req.userReference, a =>
        {
            var tag = Own(s, a, req.serialNumber);
            if (tag == null) return new Rc(Codes.NotFound, "That TollTag is not on your account.");
            if (!Seed(s).evClasses.Any(c => c.evClassID == req.evClassID)) return new Rc(Codes.BadRequest, "Please choose an EV class.");
            if (Plate(req.vrn) != tag.vrn) return new Rc(Codes.BadRequest, $"The registration does not match TollTag {tag.serialNumber} ({tag.vrn}); update the tag first.");
            tag.evClassID = req.evClassID;
            return Api.Ok($"{tag.vrn} is declared as an electric vehicle.");
        }, plain: true));

        // Premium Car Park Access: adding or reactivating takes the monthly fee for this month
        // from the credit, once a month a tag; deactivating takes nothing back.
        g.MapPost("User/AccessTag/Add", (AccessTagRequest req, Store s) => Api.AsUser(s, req.userReference, a =>
            Access(s, a, req.serialNumber, t => t.access == null, "has already been added for Premium Car Park Access", true, "added"), plain: true));
        g.MapPut("User/AccessTag/Activate", (AccessTagRequest req, Store s) => Api.AsUser(s, req.userReference, a =>
            Access(s, a, req.serialNumber, t => t.access == false, "is not a deactivated access tag", true, "activated"), plain: true));
        g.MapPut("User/AccessTag/Deactivate", (AccessTagRequest req, Store s) => Api.AsUser(s, req.userReference, a =>
            Access(s, a, req.serialNumber, t => t.access == true, "is not an active access tag", false, "deactivated"), plain: true));

        // Ordering tags: the plan's price a tag. Stored credit pays from the ledger; a stored card
        // and a new card are billing's.
        g.MapPost("User/TollTags/Order/StoredCredit", (TollTagOrderRequest req, Store s) => Api.AsUser(s, req.userReference, a =>
        {
            var (price, error) = CheckOrder(s, req);
            if (error != null) return new Rc(Codes.BadRequest, error);
            if (s.Balance(a) < price) return new Rc(Codes.BadRequest, $"Your credit ({Api.Euro(s.Balance(a))}) does not cover the order ({Api.Euro(price)}); please top up.");
            var o = Place(s, a, "TollTag", req.order, price, "stored credit");
            return Api.Ok($"Your TollTag order {o.reference} was placed and {Api.Euro(price)} was taken from your credit. It will be posted to {req.order.deliveryAddress.addressLine1}.");
        }, plain: true));

        g.MapPost("User/TollTags/Order/StoredCard", (TollTagOrderRequest req, Store s) => Api.AsUser(s, req.userReference, a =>
        {
            var (price, error) = CheckOrder(s, req);
            if (error != null) return new Rc(Codes.BadRequest, error);
            if (a.storedCards.All(c => c.storedCardID != req.storedCardID)) return new Rc(Codes.NotFound, "That card is not stored on your account.");
            if (!Billing.ChargeStoredCard()) return new Rc(PaymentDeclined, "Your card payment was declined; the order was not placed.");
            var o = Place(s, a, "TollTag", req.order, price, "stored card");
            return Api.Ok($"Your TollTag order {o.reference} was placed and {Api.Euro(price)} was charged to your card.");
        }, plain: true));

        // TopupNewCardResponse { status, paymentHandlingRedirectURI }: the order is placed once paid.
        g.MapPost("User/TollTags/Order/NewCard", (TollTagOrderRequest req, Store s, HttpRequest http) => Api.AsUser(s, req.userReference, a =>
        {
            var (price, error) = CheckOrder(s, req);
            if (error != null) return new { status = new Rc(Codes.BadRequest, error) };
            var r = req.returnURIs ?? new();
            var page = Billing.NewCardPage(http, r.successURI, r.failURI, r.cancelURI, () => Place(s, a, "TollTag", req.order, price, "new card"));
            return new { status = Api.Ok(), paymentHandlingRedirectURI = page };
        }));

        // Tag holders, paid from stored credit.
        g.MapPost("Account/Order/Items/AccountCredit", (ItemOrderRequest req, Store s) => Api.AsUser(s, req.userReference, a =>
        {
            var items = req.items ?? new();
            if (items.Count == 0) return new Rc(Codes.BadRequest, "Your order has no items.");
            decimal total = 0;
            foreach (var i in items)
            {
                var known = Seed(s).orderItems.FirstOrDefault(x => x.orderItemID == i.orderItemID);
                if (known == null || i.quantity < 1) return new Rc(Codes.BadRequest, "Please choose an item and a quantity.");
                total += known.orderItemPrice * i.quantity;
            }
            if (Missing(req.deliveryAddress) is string m) return new Rc(Codes.BadRequest, m);
            if (s.Balance(a) < total) return new Rc(Codes.BadRequest, $"Your credit ({Api.Euro(s.Balance(a))}) does not cover the order ({Api.Euro(total)}); please top up.");
            var o = Place(s, a, "Items", req, total, "stored credit");
            return Api.Ok($"Your order {o.reference} was placed and {Api.Euro(total)} was taken from your credit. It will be posted to {req.deliveryAddress.addressLine1}.");
        }, plain: true));
    }

    static Rc Access(Store s, Account a, string serial, Func<UserTag, bool> allowed, string refusal, bool active, string done)
    {
        var tag = Own(s, a, serial);
        if (tag == null) return new Rc(Codes.NotFound, "That TollTag is not on your account.");
        if (!allowed(tag)) return new Rc(Codes.BadRequest, $"TollTag {tag.serialNumber} {refusal}.");
        var month = DateTime.UtcNow.ToString("yyyy-MM");
        var fee = Seed(s).accessTagMonthlyFee;
        var charge = active && tag.accessFeeMonth != month;
        if (charge && s.Balance(a) < fee) return new Rc(Codes.BadRequest, $"Your credit ({Api.Euro(s.Balance(a))}) does not cover the {Api.Euro(fee)} monthly service fee; please top up.");
        if (charge)
        {
            s.AddTransaction(a, TxTypes.Fee, 0, fee, $"Premium Car Park Access, TollTag {tag.serialNumber}, {DateTime.UtcNow:MMMM yyyy}", reference: tag.serialNumber);
            tag.accessFeeMonth = month;
        }
        tag.access = active;
        return Api.Ok($"Premium Car Park Access {done} for TollTag {tag.serialNumber}" + (charge ? $"; the {Api.Euro(fee)} service fee for this month was taken from your credit." : "."));
    }

    /// <summary>The order's price, or why it is refused.</summary>
    static (decimal price, string? error) CheckOrder(Store s, TollTagOrderRequest req)
    {
        var o = req.order ?? new();
        if (!req.agreeToTermsAndConditions) return (0, "You must agree to the tolling Terms and Conditions.");
        var plan = Seed(s).accountTypes.FirstOrDefault(p => p.accountTypeID == o.accountTypeID);
        if (plan == null) return (0, "Please choose one of the available options.");
        var vehicles = o.tollTagVehicleInformation ?? new();
        if (vehicles.Count == 0 || o.numberOfTollTags != vehicles.Count) return (0, "Each TollTag needs its vehicle.");
        if (vehicles.Any(v => Plate(v.vrn) == "" || !ClassKnown(s, v.vehicleClassID))) return (0, "Each vehicle needs a registration and a vehicle class.");
        return Missing(o.deliveryAddress) is string m ? (0, m) : (plan.price * vehicles.Count, null);
    }

    static string? Missing(Contact? c) =>
        string.IsNullOrWhiteSpace(c?.firstName) || string.IsNullOrWhiteSpace(c.lastName) || string.IsNullOrWhiteSpace(c.addressLine1)
            ? "The delivery address needs a first name, a last name and an address." : null;

    /// <summary>Records the order; paid from stored credit, its price is a ledger line.</summary>
    static PlacedOrder Place(Store s, Account a, string kind, object order, decimal amount, string paidBy)
    {
        var st = State(s);
        var o = new PlacedOrder($"{(kind == "TollTag" ? "TT" : "OR")}-{++st.NextOrder}", a.userReference, kind, order, amount, paidBy, DateTime.UtcNow);
        st.Orders.Add(o);
        if (paidBy == "stored credit")
            s.AddTransaction(a, TxTypes.Purchase, 0, amount, kind == "TollTag" ? $"TollTag order {o.reference}" : $"Order {o.reference}", reference: o.reference);
        return o;
    }
}
