// Stand-in for the parking API server that CalraRa's RestService, BaseService and HubService call.
// This file: the management login that BaseService.GetNewManagementAccessToken makes, and the
// IsAlive check RestService.Api_CheckIsAlive makes at start-up (neither needs a token).
using System.Globalization;
using CalraRa;

namespace ParkingApi.Endpoints;

public class ManagementTokenRequest
{
    public string authID { get; set; } = "";
    public string credentials { get; set; } = "";
}

public static class ManagementEndpoints
{
    public static void Map(IEndpointRouteBuilder app)
    {
        // A failed IsAlive makes the app switch Settings.APIAddress to another server.
        app.MapGet("Account/Status/IsAlive", () => Results.Json(Api.Ok("The API is alive.")));

        // credentials = DataSecs.EncryptString("user|password|yyyy/MM/dd HH:mm:ss" (UTC), key: user).
        // The key is the user name, which the server does not know yet: it tries each management
        // user seeded under the authID. Refusals are HTTP 401, as BaseService expects.
        app.MapPost("Management/Login", (ManagementTokenRequest req, Store s) =>
        {
            lock (s.Gate)
            {
                foreach (var m in s.ManagementUsers.Where(m => m.authID == req.authID))
                {
                    string plain;
                    try { plain = DataSecs.DecryptString(req.credentials, DataSecs.ToSecureString(m.user)); }
                    catch (Exception) { continue; } // not this user's key, or not DataSecs output at all

                    var f = plain.Split('|');
                    if (f.Length < 3 || f[0] != m.user || string.Join("|", f[1..^1]) != m.password)
                        return Refuse(Codes.ManagementCredentialsInvalid, "The management credentials are not valid.");
                    if (!DateTime.TryParseExact(f[^1], "yyyy/MM/dd HH:mm:ss", CultureInfo.InvariantCulture,
                            DateTimeStyles.AssumeUniversal | DateTimeStyles.AdjustToUniversal, out var stamp)
                        || Math.Abs((DateTime.UtcNow - stamp).TotalSeconds) > s.Tokens.credentialsMaxAgeSeconds)
                        return Refuse(Codes.ManagementCredentialsStale, "The management credentials are out of date; check the device clock.");
                    if (!s.FirstUseOfCredentials(req.credentials))
                        return Refuse(Codes.ManagementCredentialsStale, "These management credentials have already been used.");

                    var t = s.IssueManagementToken(m.authID);
                    return Results.Json(new { status = Api.Ok(), t.token, t.dateCreated, t.expiryDate });
                }
                return Refuse(Codes.ManagementCredentialsInvalid, "The management credentials are not valid.");
            }
        });
    }

    static IResult Refuse(int rc, string message)
        => Results.Json(new { status = new Rc(rc, message) }, statusCode: StatusCodes.Status401Unauthorized);
}
