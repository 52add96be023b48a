// Stand-in for the parking API server that CalraRa's RestService, BaseService and HubService call.
// This file: the subscriber's own account: registering (with the seed's "accountPages.registerTerms"),
// a forgotten password, contact details, password, marketing preference,
// unsubscribing and the push notification token; announcements from the seed's "announcements",
// with which each account has opened kept in memory; the About page's content ("accountPages.about").
using System.Text.RegularExpressions;

namespace ParkingApi.Endpoints;

public class RegisterRequest
{
    public Contact contactDetails { get; set; } = new();
    public string password { get; set; } = "";
    public string vrn { get; set; } = "";
    public string referralCode { get; set; } = "";
    public bool agreeToTermsAndConditions { get; set; }
}

public class ResetPasswordRequest
{
    public string email { get; set; } = "";
    public string returnURI { get; set; } = "";
}

public class UpdateContactRequest
{
    public string userReference { get; set; } = "";
    public Contact contactDetails { get; set; } = new();
}

public class UpdatePasswordRequest
{
    public string userReference { get; set; } = "";
    public string oldPassword { get; set; } = "";
    public string newPassword { get; set; } = "";
}

public class UpdateMarketingRequest
{
    public string userReference { get; set; } = "";
    public bool acceptsMarketing { get; set; }
}

public class UnsubscribeRequest
{
    public string userReference { get; set; } = "";
    public string email { get; set; } = "";
    public bool agreedTerms { get; set; }
}

public class PushTokenRequest
{
    public string userReference { get; set; } = "";
    public string token { get; set; } = "";
}

/// <summary>The app's Models/User/Announcement; opened is per account.</summary>
public class AnnouncementInfo
{
    public int recordID { get; set; }
    public string title { get; set; } = "";
    public string message { get; set; } = "";
    public bool urgent { get; set; }
    public bool opened { get; set; }
    public DateTime dateCreated { get; set; }
}

public class AnnouncementOpenedRequest
{
    public string userReference { get; set; } = "";
    public int recordID { get; set; }
}

public static class ProfileEndpoints
{
    public const int MinimumPasswordLength = 6;

    /// <summary>The account's own set kept under key, made when first asked for (call under the store's lock).</summary>
    static HashSet<T> Mine<T>(Store s, string key, Account a)
    {
        var all = s.Own(key, () => new Dictionary<string, HashSet<T>>());
        if (!all.TryGetValue(a.userReference, out var mine)) all[a.userReference] = mine = new();
        return mine;
    }

    static bool LooksLikeEmail(string? email) => Regex.IsMatch(email?.Trim() ?? "", @"^[^@\s]+@[^@\s]+\.[^@\s]+$");

    public static void Map(IEndpointRouteBuilder app)
    {
        var g = app.RequireManagementToken();

        // TermsAndConditionsResponse { status, text }: HTML, which the app shows in a web view.
        g.MapGet("User/Register/TermsAndConditions", (Store s) =>
            Results.Json(new { status = Api.Ok(), text = s.SeedCopy("accountPages")?["registerTerms"]?.GetValue<string>() ?? "" }));

        // RegisterResponse { status, details }. The new account can log in at once; marketing is
        // off until the app sends the opt-in after its first login.
        g.MapPost("User/Register", (RegisterRequest req, Store s) =>
        {
            var email = req.contactDetails.email.Trim();
            if (!LooksLikeEmail(email)) return Api.Fail(Codes.BadRequest, "Please enter a valid email address.");
            if (req.password.Length < MinimumPasswordLength) return Api.Fail(Codes.BadRequest, $"Your password must be at least {MinimumPasswordLength} characters long.");
            if (string.IsNullOrWhiteSpace(req.vrn)) return Api.Fail(Codes.BadRequest, "Please enter your vehicle registration.");
            if (string.IsNullOrWhiteSpace(req.contactDetails.mobile)) return Api.Fail(Codes.BadRequest, "Please enter your mobile number.");
            if (!req.agreeToTermsAndConditions) return Api.Fail(Codes.BadRequest, "You must accept the terms and conditions to register.");
            lock (s.Gate)
            {
                if (s.FindByEmail(email) != null)
                    return Api.Fail(Codes.BadRequest, "An account with this email address already exists; please log in or reset your password.");
                var next = s.Accounts.Select(a => int.TryParse(a.userReference.TrimStart('C', 'R'), out var n) ? n : 0).DefaultIfEmpty(100000).Max() + 1;
                req.contactDetails.email = email;
                var account = new Account
                {
                    userReference = "CR" + next,
                    password = req.password,
                    contactDetails = req.contactDetails,
                    vrn = req.vrn.Trim().ToUpperInvariant(),
                    paymentTypeID = s.PaymentTypes.LastOrDefault()?.paymentTypeID ?? 0,   // the seed's last: Prepaid Credit
                    userAccountTypes = new AccountTypes { parkingUser = true },
                };
                s.Accounts.Add(account);
                return Results.Json(new { status = Api.Ok("Thank you for registering."), details = AccountEndpoints.Details(s, account) });
            }
        });

        // RCResponse. No email leaves this stand-in; the answer is the same whether or not the
        // address has an account, so that it does not tell who has one.
        g.MapPost("Account/Password/Reset", (ResetPasswordRequest req) => Results.Json(LooksLikeEmail(req.email)
            ? Api.Ok($"If {req.email.Trim()} is registered with us, an email with a link to reset your password has been sent to it.")
            : new Rc(Codes.BadRequest, "Please enter a valid email address.")));

        // RCResponse. The email is the login name, so it must stay unique.
        g.MapPut("Account/Update/ContactDetails", (UpdateContactRequest req, Store s) => Api.AsUser(s, req.userReference, a =>
        {
            var c = req.contactDetails;
            c.email = c.email.Trim();
            if (!LooksLikeEmail(c.email)) return new Rc(Codes.BadRequest, "Please enter a valid email address.");
            if (string.IsNullOrWhiteSpace(c.mobile)) return new Rc(Codes.BadRequest, "Please enter your mobile number.");
            if (s.FindByEmail(c.email) is { } other && other != a) return new Rc(Codes.BadRequest, "Another account already uses this email address.");
            a.contactDetails = c;
            return Api.Ok("Your account details have been updated.");
        }, plain: true));

        // RCResponse. Only the current password can be changed; afterwards only the new one logs in.
        g.MapPut("Account/Update/Password", (UpdatePasswordRequest req, Store s) => Api.AsUser(s, req.userReference, a =>
        {
            if (a.password != req.oldPassword) return new Rc(Codes.BadRequest, "Your current password is not correct.");
            if (req.newPassword.Length < MinimumPasswordLength) return new Rc(Codes.BadRequest, $"Your new password must be at least {MinimumPasswordLength} characters long.");
            a.password = req.newPassword;
            return Api.Ok("Your password has been changed.");
        }, plain: true));

        // RCResponse.
        g.MapPut("Account/Update/Marketing", (UpdateMarketingRequest req, Store s) => Api.AsUser(s, req.userReference, a =>
        {
            a.acceptsMarketing = req.acceptsMarketing;
            return Api.Ok(a.acceptsMarketing ? "You will receive marketing from us." : "You will no longer receive marketing from us.");
        }, plain: true));

        // RCResponse. The account is closed at once: it can no longer log in and its tokens stop working.
        g.MapPost("Account/Unsubscribe/User", (UnsubscribeRequest req, Store s) => Api.AsUser(s, req.userReference, a =>
        {
            if (!req.agreedTerms) return new Rc(Codes.BadRequest, "You must accept the terms and conditions to unsubscribe.");
            if (!string.Equals(req.email.Trim(), a.contactDetails.email, StringComparison.OrdinalIgnoreCase))
                return new Rc(Codes.BadRequest, "The email address does not match this account.");
            s.Accounts.Remove(a);
            return Api.Ok("Your account has been closed and your personal data removed.");
        }, plain: true));

        // RCResponse. The device's push token, kept per account.
        g.MapPost("Manage/User/Account/Token/Add", (PushTokenRequest req, Store s) => Api.AsUser(s, req.userReference, a =>
        {
            if (string.IsNullOrWhiteSpace(req.token)) return new Rc(Codes.BadRequest, "There is no push token.");
            Mine<string>(s, "pushTokens", a).Add(req.token.Trim());
            return Api.Ok("The push token was saved.");
        }, plain: true));

        // AnnouncementListResponse { status, announcements }.
        g.MapGet("Announcement/List/{token}", (string token, Store s) =>
        {
            var list = s.Section<List<AnnouncementInfo>>("announcements");
            return Api.AsUser(s, token, a =>
            {
                var opened = Mine<int>(s, "announcementsOpened", a);
                foreach (var n in list) n.opened = opened.Contains(n.recordID);
                return new { status = Api.Ok(), announcements = list };
            });
        });

        // RCResponse.
        g.MapPost("Announcement/Opened", (AnnouncementOpenedRequest req, Store s) =>
        {
            var known = s.Section<List<AnnouncementInfo>>("announcements").Any(n => n.recordID == req.recordID);
            return Api.AsUser(s, req.userReference, a =>
            {
                if (!known) return new Rc(Codes.NotFound, "There is no such announcement.");
                Mine<int>(s, "announcementsOpened", a).Add(req.recordID);
                return Api.Ok("The announcement was marked as opened.");
            }, plain: true);
        });

        // InformationContentResponse { status, content, isHTML }.
        g.MapGet("SpacefinderSensors/About/Content", (Store s) =>
        {
            var about = s.SeedCopy("accountPages")?["about"]?.GetValue<string>() ?? "";
            return Results.Json(new { status = Api.Ok(), content = about, isHTML = about.TrimStart().StartsWith('<') });
        });
    }
}
