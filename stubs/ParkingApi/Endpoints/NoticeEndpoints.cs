// Stand-in for the parking API server that CalraRa's RestService, BaseService and HubService call.
// This file: important notices (RestService.ImportantNoticeList and ImportantNoticeViewed), from
// the seed's "importantNotices", with what each account has viewed kept in memory.
namespace ParkingApi.Endpoints;

/// <summary>The app's Models/ImportantNotice.</summary>
public class Notice
{
    public string noticeReference { get; set; } = "";
    public string title { get; set; } = "";
    public string uri { get; set; } = "";
    public bool useHTMLContent { get; set; }
    public string htmlContent { get; set; } = "";
    public bool requiresCheckbox { get; set; }
    public string checkboxLabel { get; set; } = "";
    public string buttonText { get; set; } = "";
    public bool showOnce { get; set; }
    public int hoursUntilNextShown { get; set; }
    public bool recordWhenViewed { get; set; }
    public DateTime dateCreated { get; set; }
}

public class ImportantNoticeViewed
{
    public string userReference { get; set; } = "";
    public string noticeReference { get; set; } = "";
}

public static class NoticeEndpoints
{
    public static void Map(IEndpointRouteBuilder app)
    {
        var g = app.RequireManagementToken();

        // ImportantNoticeResponse { status, notices }. With a user token, notices shown once that
        // the account has viewed are left out. The app does not reissue tokens on this call, so an
        // expired or unknown token is answered as if none were given.
        g.MapGet("ImportantNotice/List/{token?}", (string? token, Store s) =>
        {
            var notices = s.Section<List<Notice>>("importantNotices");
            lock (s.Gate)
            {
                var a = s.CheckUserToken(token).account;
                return Results.Json(new
                {
                    status = Api.Ok(),
                    notices = notices.Where(n => a == null || !(n.showOnce && a.viewedNotices.Contains(n.noticeReference))),
                });
            }
        });

        // Body ImportantNoticeViewed { userReference (the user token), noticeReference }; answers RCResponse.
        // The app sends the reference in lower case: it is matched regardless of case.
        g.MapPost("ImportantNotice/Viewed", (ImportantNoticeViewed req, Store s) =>
        {
            var notice = s.Section<List<Notice>>("importantNotices").FirstOrDefault(n => string.Equals(n.noticeReference, req.noticeReference, StringComparison.OrdinalIgnoreCase));
            return Api.AsUser(s, req.userReference, a =>
            {
                if (notice == null) return new Rc(Codes.NotFound, "There is no such notice.");
                a.viewedNotices.Add(notice.noticeReference);
                return Api.Ok("The notice was marked as viewed.");
            }, plain: true);
        });
    }
}
