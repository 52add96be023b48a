// Stand-in for the parking API server that CalraRa's RestService, BaseService and HubService call.
// This file: subscriber login (BaseService.Customer_Token_Login) and user token reissue
// (BaseService.Customer_Reissue_Token).
using CalraRa;

namespace ParkingApi.Endpoints;

public class LoginRequest
{
    public string loginName { get; set; } = "";
    public string loginPass { get; set; } = "";
    public string managementToken { get; set; } = "";
}

public class ReIssueTokenRequest
{
    public string managementToken { get; set; } = "";
    public string token { get; set; } = "";
    public string reissueKey { get; set; } = "";
}

public static class SubscriberEndpoints
{
    public static void Map(IEndpointRouteBuilder app)
    {
        var g = app.RequireManagementToken();

        // loginPass = password + "|" + DataSecs.EncryptString(deviceID + " " + device JSON, key: loginName).
        // Answers LoginResponse { status, details (UserDetails), tokenResponse (ManagementUserTokenResponse) }.
        g.MapPost("Subscriber/Login", (LoginRequest req, Store s) =>
        {
            if (s.CheckManagementToken(req.managementToken) == null)
                return Results.Json(new { status = new Rc(Codes.ManagementTokenInvalid, "The management token is not valid.") }, statusCode: 401);

            var cut = req.loginPass.LastIndexOf('|');
            string? device = null;
            try { if (cut >= 0) device = DataSecs.DecryptString(req.loginPass[(cut + 1)..], DataSecs.ToSecureString(req.loginName)); }
            catch (Exception) { }
            if (device == null) return Api.Fail(Codes.BadRequest, "The login request is not in the expected form.");

            lock (s.Gate)
            {
                var a = s.FindByEmail(req.loginName);
                if (a == null || a.password != req.loginPass[..cut])
                    return Api.Fail(Codes.LoginFailed, "The email address or password you entered is incorrect.");
                a.lastDevice = device;
                var t = s.IssueUserToken(a);
                return Results.Json(new { status = Api.Ok(), details = AccountEndpoints.Details(s, a), tokenResponse = TokenResponse(t) });
            }
        });

        // Answers ManagementUserTokenResponse; the old token stops working.
        g.MapPost("Subscriber/Token/ReIssue", (ReIssueTokenRequest req, Store s) =>
        {
            if (s.CheckManagementToken(req.managementToken) == null)
                return Results.Json(new { status = new Rc(Codes.ManagementTokenInvalid, "The management token is not valid.") }, statusCode: 401);
            lock (s.Gate)
            {
                var t = s.Reissue(req.token, req.reissueKey);
                return t == null
                    ? Api.Fail(Codes.ReissueRefused, "Your session has ended, please log in again.")
                    : Results.Json(TokenResponse(t));
            }
        });
    }

    public static object TokenResponse(IssuedToken t)
        => new { status = Api.Ok(), t.token, ReIssueKey = t.reissueKey, t.dateCreated, t.expiryDate };
}
