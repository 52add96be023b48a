// Stand-in for the parking API server that CalraRa's RestService, BaseService and HubService call.
// This file: an account's vehicles (the primary registration in Account.vrn, additional vehicles
// "Park/Friend" with their running parking sessions), car park access by number plate
// ("OffStreetParking/VelsaVel": active registrations, the car parks, the account's QR code).
// Seed: "vehicles".
namespace ParkingApi.Endpoints;

public class FriendVehicle
{
    public string userReference { get; set; } = "";
    public int friendID { get; set; }
    public string vrn { get; set; } = "";
    public string label { get; set; } = "";
    public DateTime dateCreated { get; set; }
    public DateTime dateEdited { get; set; }
}

/// <summary>An additional vehicle's parking session (the parking endpoints add these).</summary>
public class FriendParking
{
    public string userReference { get; set; } = "";
    public int friendID { get; set; }
    public int merchantID { get; set; }
    public string merchantName { get; set; } = "";
    public int zoneID { get; set; }
    public string zoneName { get; set; } = "";
    public DateTime expiry { get; set; }
    /// <summary>Seed only: the session ends this many hours after the server started.</summary>
    public double hoursLeft { get; set; }
}

/// <summary>The app's OffStreetVelsaVelLocation.</summary>
public class CarPark
{
    public string uid { get; set; } = "";
    public string countryCode { get; set; } = "";
    public string commercialName { get; set; } = "";
    public string city { get; set; } = "";
    public string municipality { get; set; } = "";
    public string postalCode { get; set; } = "";
    public string address { get; set; } = "";
    public string latitude { get; set; } = "0";
    public string longitude { get; set; } = "0";
    public bool isQRCodeSupported { get; set; }
    public DateTime dateCreated { get; set; }
}

public class VehicleSeed
{
    public List<FriendVehicle> friends { get; set; } = new();
    public List<FriendParking> parked { get; set; } = new();
    public List<CarPark> carParks { get; set; } = new();
}

public class VehicleState
{
    public List<FriendVehicle> Friends = new();
    public List<FriendParking> Parked = new();
    /// <summary>Registrations with car park access, by userReference (normalised with Vrn.Key).</summary>
    public Dictionary<string, HashSet<string>> Access = new();
    public int NextFriendID = 1;
}

public class VehicleChange
{
    public string userReference { get; set; } = "";
    public int friendID { get; set; }
    public string vrn { get; set; } = "";
    public string label { get; set; } = "";
}

public static class VehicleEndpoints
{
    /// <summary>A registration as compared: letters and digits only, upper case.</summary>
    public static string Key(string? vrn) => new string((vrn ?? "").Where(char.IsLetterOrDigit).ToArray()).ToUpperInvariant();

    public static VehicleState State(Store s) => s.Own("vehicles", () =>
    {
        var seed = s.Section<VehicleSeed>("vehicles");
        var st = new VehicleState { Friends = seed.friends };
        foreach (var f in st.Friends)
        {
            f.friendID = st.NextFriendID++;
            f.dateCreated = f.dateEdited = s.Started;
        }
        foreach (var p in seed.parked)
        {
            p.expiry = s.Started.AddHours(p.hoursLeft);
            st.Parked.Add(p);
        }
        return st;
    });

    public static void Map(IEndpointRouteBuilder app)
    {
        var g = app.RequireManagementToken();

        // AdditionalVehicleListResponse { status, friends }: the primary vehicle is not among them.
        g.MapGet("Park/Friend/List/{token?}", (string? token, Store s) => Api.AsUser(s, token, a =>
            new { status = Api.Ok(), friends = Friends(s, a) }));

        // AddVehicleResponse { status, friendID }.
        g.MapPost("Park/Friend/Add", (VehicleChange req, Store s) => Api.AsUser(s, req.userReference, a =>
        {
            var refused = CheckVrn(s, a, req.vrn, null);
            if (refused != null) return new { status = refused, friendID = 0 };
            var st = State(s);
            var f = new FriendVehicle
            {
                userReference = a.userReference, friendID = st.NextFriendID++, vrn = req.vrn.Trim().ToUpperInvariant(),
                label = req.label ?? "", dateCreated = DateTime.UtcNow, dateEdited = DateTime.UtcNow,
            };
            st.Friends.Add(f);
            return new { status = Api.Ok($"{f.vrn} was added to your vehicles."), f.friendID };
        }));

        // A bare RCResponse. A parked vehicle or one with car park access keeps its registration;
        // its label can still be changed.
        g.MapPut("Park/Friend/Edit", (VehicleChange req, Store s) => Api.AsUser(s, req.userReference, a =>
        {
            var f = Friends(s, a).FirstOrDefault(x => x.friendID == req.friendID);
            if (f == null) return new Rc(Codes.NotFound, "That vehicle is not on your account.");
            if (Key(req.vrn) != Key(f.vrn))
            {
                var refused = CheckVrn(s, a, req.vrn, f) ?? InUse(s, a, f, "change its registration");
                if (refused != null) return refused;
            }
            f.vrn = req.vrn.Trim().ToUpperInvariant();
            f.label = req.label ?? "";
            f.dateEdited = DateTime.UtcNow;
            return Api.Ok($"{f.vrn} was updated.");
        }, plain: true));

        // A bare RCResponse; refused while the vehicle is parked or has car park access.
        g.MapPut("Park/Friend/Remove", (VehicleChange req, Store s) => Api.AsUser(s, req.userReference, a =>
        {
            var f = Friends(s, a).FirstOrDefault(x => x.friendID == req.friendID);
            if (f == null) return new Rc(Codes.NotFound, "That vehicle is not on your account.");
            var refused = InUse(s, a, f, "remove it");
            if (refused != null) return refused;
            State(s).Friends.Remove(f);
            return Api.Ok($"{f.vrn} was removed from your vehicles.");
        }, plain: true));

        // AdditionalVehicleParkedResponse { status, parkedFriends [ { friend, parkedDetails } ] }:
        // the additional vehicles with a session running now.
        g.MapGet("Park/Friend/List/ParkedFriends/{token?}", (string? token, Store s) => Api.AsUser(s, token, a => new
        {
            status = Api.Ok(),
            parkedFriends = Friends(s, a).Select(f => new
            {
                friend = f,
                parkedDetails = Running(s, a, f).Select(p => new
                {
                    a.userReference, p.merchantName, p.zoneName, expiryTime = p.expiry.ToLocalTime().ToString("yyyy-MM-dd HH:mm"), p.merchantID, p.zoneID,
                }).ToList(),
            }).Where(x => x.parkedDetails.Count > 0).ToList(),
        }));

        // CustomerVrnResponse { status, vrns }: the primary registration.
        g.MapGet("Account/VRNList/{token?}", (string? token, Store s) => Api.AsUser(s, token, a => new
        {
            status = Api.Ok(),
            vrns = string.IsNullOrEmpty(a.vrn) ? new List<string>() : new List<string> { a.vrn },
        }));

        // Body UpdateRegistrationRequest { userReference, vrn }; a bare RCResponse.
        g.MapPut("Account/Update/VRN", (VehicleChange req, Store s) => Api.AsUser(s, req.userReference, a =>
        {
            if (Key(req.vrn) == Key(a.vrn)) return Api.Ok("Your vehicle registration is unchanged.");
            if (Key(req.vrn) == "") return new Rc(Codes.BadRequest, "A vehicle registration is required.");
            var refused = InUse(s, a, null, "change its registration");
            if (refused != null) return refused;
            a.vrn = req.vrn.Trim().ToUpperInvariant();
            return Api.Ok($"Your vehicle registration is now {a.vrn}.");
        }, plain: true));

        // OffStreetVelsaVelLocationResponse { status, locations }: the car parks that read number plates.
        g.MapGet("OffStreetParking/VelsaVel/Locations/{token?}", (string? token, Store s) => Api.AsUser(s, token, a =>
            new { status = Api.Ok(), locations = s.Section<VehicleSeed>("vehicles").carParks }));

        // OffStreetVelsaVelAssignedLocationResponse { status, vrnLocationList [ { vrn, locations } ] }:
        // every active registration of the account has every car park.
        g.MapGet("OffStreetParking/VelsaVel/ActiveVRNs/{token?}", (string? token, Store s) =>
        {
            var carParks = s.Section<VehicleSeed>("vehicles").carParks;
            return Api.AsUser(s, token, a => new
            {
                status = Api.Ok(),
                vrnLocationList = Vehicles(s, a).Where(v => Active(s, a).Contains(Key(v))).Select(v => new { vrn = v, locations = carParks }).ToList(),
            });
        });

        // VelsaVelAPIQrCodeResponse { status, qrcode }: the code the account shows at a QR barrier,
        // once one of its vehicles has car park access.
        g.MapGet("OffStreetParking/VelsaVel/QRCode/{token?}", (string? token, Store s) => Api.AsUser(s, token, a =>
            Active(s, a).Count == 0
                ? new { status = new Rc(Codes.NotFound, "None of your vehicles has car park access."), qrcode = "" }
                : new { status = Api.Ok(), qrcode = "CALRARA-ANPR-" + a.userReference }));

        // Body VRNActiveStatusChangeRequest { userReference, vrn }; bare RCResponses.
        g.MapPost("OffStreetParking/VelsaVel/ActivateVRN", (VehicleChange req, Store s) => Api.AsUser(s, req.userReference, a =>
        {
            if (!Vehicles(s, a).Any(v => Key(v) == Key(req.vrn))) return new Rc(Codes.NotFound, $"{req.vrn} is not one of your vehicles.");
            return Active(s, a).Add(Key(req.vrn))
                ? Api.Ok($"Car park access is now active for {req.vrn}.")
                : new Rc(Codes.BadRequest, $"Car park access is already active for {req.vrn}.");
        }, plain: true));

        g.MapPost("OffStreetParking/VelsaVel/DeActivateVRN", (VehicleChange req, Store s) => Api.AsUser(s, req.userReference, a =>
            Active(s, a).Remove(Key(req.vrn))
                ? Api.Ok($"Car park access is no longer active for {req.vrn}.")
                : new Rc(Codes.BadRequest, $"Car park access is not active for {req.vrn}."), plain: true));
    }

    static List<FriendVehicle> Friends(Store s, Account a) => State(s).Friends.Where(f => f.userReference == a.userReference).ToList();

    /// <summary>The primary registration and the additional vehicles'.</summary>
    static IEnumerable<string> Vehicles(Store s, Account a) => new[] { a.vrn }.Concat(Friends(s, a).Select(f => f.vrn)).Where(v => v != "");

    static HashSet<string> Active(Store s, Account a)
    {
        var access = State(s).Access;
        if (!access.TryGetValue(a.userReference, out var set)) access[a.userReference] = set = new();
        return set;
    }

    static IEnumerable<FriendParking> Running(Store s, Account a, FriendVehicle f)
        => State(s).Parked.Where(p => p.userReference == a.userReference && p.friendID == f.friendID && p.expiry > DateTime.UtcNow);

    /// <summary>
    /// A registration given for an additional vehicle: present and not another additional vehicle's.
    /// The primary registration is allowed: the app adds it as one to queue its parking in future.
    /// </summary>
    static Rc? CheckVrn(Store s, Account a, string? vrn, FriendVehicle? changing)
    {
        if (Key(vrn) == "") return new Rc(Codes.BadRequest, "A vehicle registration is required.");
        if (Friends(s, a).Any(f => f != changing && Key(f.vrn) == Key(vrn)))
            return new Rc(Codes.BadRequest, $"{vrn!.Trim().ToUpperInvariant()} is already one of your vehicles.");
        return null;
    }

    /// <summary>Why a vehicle (null: the primary one) can't be changed or removed now, or null.</summary>
    static Rc? InUse(Store s, Account a, FriendVehicle? f, string what)
    {
        var vrn = f?.vrn ?? a.vrn;
        var parked = f == null ? null : Running(s, a, f).FirstOrDefault();
        if (parked != null)
            return new Rc(Codes.BadRequest, $"{vrn} is parked in {parked.zoneName} until {parked.expiry.ToLocalTime():HH:mm}; you can {what} when that parking ends.");
        if (Active(s, a).Contains(Key(vrn)))
            return new Rc(Codes.BadRequest, $"{vrn} has car park access; deactivate it before you {what}.");
        return null;
    }
}
