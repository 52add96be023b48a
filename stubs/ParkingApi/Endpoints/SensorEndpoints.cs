// Stand-in for the parking API server that CalraRa's RestService, BaseService and HubService call.
// This file: bay sensors (accessible, EV, loading and bus bays) and their areas from the seed's
// "sensors" and "sensorAreas", the loading/bus bay view permissions and the record of those views,
// and the zone a bay lies in ("bayZones") for parking there.
namespace ParkingApi.Endpoints;

public class GpsPosition
{
    public double latititude { get; set; } // sic: the app's SensorGPSPosition spells it so
    public double longitude { get; set; }
}

public class SensorTypeInfo
{
    public int sensorTypeID { get; set; }
    public string sensorType { get; set; } = "";
}

public class SensorExtra
{
    public string title { get; set; } = "";
    public string notes { get; set; } = "";
    public int zoneID { get; set; }
}

public class SensorState
{
    public bool isOnline { get; set; }
    public bool isOccupied { get; set; }
    public DateTime lastChangedState { get; set; }
}

/// <summary>The app's Models/SpacefinderModels/Sensor.</summary>
public class SensorInfo
{
    public int sensorLocationID { get; set; }
    public int sensorID { get; set; }
    public int cityID { get; set; }
    public SensorTypeInfo sensorType { get; set; } = new();
    public GpsPosition sensorGPSPosition { get; set; } = new();
    public SensorExtra sensorExtraInformation { get; set; } = new();
    public SensorState sensorStatus { get; set; } = new();
}

/// <summary>The app's SensorArea: a circle; its bays are the sensors within radiusMiles of areaGPS.</summary>
public class SensorAreaInfo
{
    public int sensorAreaID { get; set; }
    public string title { get; set; } = "";
    public double radiusMiles { get; set; }
    public double mapZoom { get; set; }
    public GpsPosition areaGPS { get; set; } = new();
}

public class BayViewRequest
{
    public string userReference { get; set; } = "";
    public string sensorReference { get; set; } = "";
    public double latitude { get; set; }
    public double longitude { get; set; }
}

public record BayView(string userReference, string kind, string sensorReference, double latitude, double longitude, DateTime at);

public static class SensorEndpoints
{
    /// <summary>The area list names in the app's paths, and the sensor type each lists (null: any).</summary>
    static readonly Dictionary<string, string?> Kinds = new(StringComparer.OrdinalIgnoreCase)
    {
        ["Accessible"] = "Accessible", ["EV"] = "EV", ["LoadingBay"] = "Loading Bay", ["BusBay"] = "Bus Bay", ["Parking"] = null,
    };

    public static List<SensorInfo> Sensors(Store s) => s.Own("sensors", () => s.Section<List<SensorInfo>>("sensors"));
    public static List<BayView> Views(Store s) => s.Own("sensorViews", () => new List<BayView>());

    public static void Map(IEndpointRouteBuilder app)
    {
        var g = app.RequireManagementToken();

        // SensorLocationDataResponse { status, sensorList }: every sensor of a city (0: all cities).
        g.MapGet("Sensor/Location/Data/{cityID:int}", (int cityID, Store s) => SensorList(s, cityID, null));
        g.MapGet("Sensor/Accessible/List/{cityID:int}", (int cityID, Store s) => SensorList(s, cityID, "Accessible"));

        // SensorAreaGroupResponse { status, areaList }: the areas holding at least one sensor of the kind.
        g.MapGet("SpacefinderSensors/Sensor/Areas/{kind}", (string kind, Store s) =>
        {
            if (!Kinds.TryGetValue(kind, out var type)) return Api.Fail(Codes.NotFound, "There is no such sensor area list.");
            lock (s.Gate)
            {
                var sensors = Sensors(s).Where(x => type == null || x.sensorType.sensorType == type).ToList();
                var areas = s.Section<List<SensorAreaInfo>>("sensorAreas")
                    .Where(a => sensors.Any(x => Km(a.areaGPS, x.sensorGPSPosition) <= a.radiusMiles * 1.60934));
                return Results.Json(new { status = Api.Ok(), areaList = areas });
            }
        });

        // ParkingZoneResponse { status, details }: the zone a bay lies in, for the map's "Park Here"
        // (the seed's "bayZones", in the app's ZoneExtendedDetails shape).
        g.MapGet("Parking/Zone/ExtendedProperties/{zoneID:int}", (int zoneID, Store s) =>
            s.SeedCopy("bayZones")?.AsArray().FirstOrDefault(z => (int?)z?["zone"]?["zoneID"] == zoneID) is { } details
                ? Results.Json(new { status = Api.Ok(), details })
                : Api.Fail(Codes.NotFound, "There is no such parking zone."));

        foreach (var kind in new[] { "LoadingBay", "BusBay" })
        {
            var what = kind == "LoadingBay" ? "loading bays" : "bus bays";

            // A bare RCResponse: success when the account may view these bays.
            g.MapGet($"Sensor/{kind}/Permission/{{token?}}", (string? token, Store s) => Api.AsUser(s, token, a =>
                a.permissions.Contains(kind) ? Api.Ok() : new Rc(Codes.NoPermission, $"Your account does not have access to {what}."), plain: true));

            // Body LoadingBayViewRequest / BusBayViewRequest; the view is recorded for the account.
            g.MapPost($"Sensor/{kind}/RegisterView", (BayViewRequest req, Store s) => Api.AsUser(s, req.userReference, a =>
            {
                if (!a.permissions.Contains(kind)) return new Rc(Codes.NoPermission, $"Your account does not have access to {what}.");
                Views(s).Add(new BayView(a.userReference, kind, req.sensorReference, req.latitude, req.longitude, DateTime.UtcNow));
                return Api.Ok("The view was recorded.");
            }, plain: true));

            // Not called by the app: the views recorded for the account, e.g. for a test to read
            // back (user token only, like the account's own records).
            app.MapGet($"Sensor/{kind}/Views/{{token?}}", (string? token, Store s) => Api.AsUser(s, token, a =>
                new { status = Api.Ok(), views = Views(s).Where(v => v.userReference == a.userReference && v.kind == kind).ToList() }));
        }
    }

    static IResult SensorList(Store s, int cityID, string? type)
    {
        lock (s.Gate)
            return Results.Json(new
            {
                status = Api.Ok(),
                sensorList = Sensors(s).Where(x => (cityID == 0 || x.cityID == cityID) && (type == null || x.sensorType.sensorType == type)).ToList(),
            });
    }

    /// <summary>Great-circle distance in km.</summary>
    public static double Km(GpsPosition a, GpsPosition b)
    {
        double R(double d) => d * Math.PI / 180;
        var h = Math.Pow(Math.Sin(R(b.latititude - a.latititude) / 2), 2)
              + Math.Cos(R(a.latititude)) * Math.Cos(R(b.latititude)) * Math.Pow(Math.Sin(R(b.longitude - a.longitude) / 2), 2);
        return 2 * 6371 * Math.Asin(Math.Sqrt(h));
    }
}
