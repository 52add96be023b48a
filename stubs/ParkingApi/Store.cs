// Stand-in for the parking API server that CalraRa's RestService, BaseService and HubService call.
// This file: the server's state in memory (accounts, stored cards, transactions and balances,
// management users, tokens) loaded from seed.json, and the seed sections other endpoint groups read.
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Text.Json.Serialization;

namespace ParkingApi;

public class TokenSettings
{
    public int managementTokenSeconds { get; set; } = 3600;
    public int userTokenSeconds { get; set; } = 3600;
    /// <summary>How far the timestamp inside the management credentials may be from now, either way.</summary>
    public int credentialsMaxAgeSeconds { get; set; } = 300;
    /// <summary>How long after its expiry a user token can still be reissued with its ReIssueKey.</summary>
    public int reissueWindowDays { get; set; } = 30;
}

/// <summary>The app's build-time API account (AppConfig android_/ios_ username, password, aID).</summary>
public class ManagementUser
{
    public string authID { get; set; } = "";
    public string user { get; set; } = "";
    public string password { get; set; } = "";
}

public class PaymentTypeInfo
{
    public int paymentTypeID { get; set; }
    public string paymentType { get; set; } = "";
}

public class StoredCard
{
    public int storedCardID { get; set; }
    public string cardMask { get; set; } = "";
}

/// <summary>One ledger line, named as the app's Models/Transaction. Amounts are never negative.</summary>
public class Tx
{
    public int transactionID { get; set; }
    public DateTime at { get; set; }
    public int zoneID { get; set; }
    public decimal credit { get; set; }
    public decimal debit { get; set; }
    /// <summary>The account balance after this line.</summary>
    public decimal balance { get; set; }
    public int transactionType { get; set; }
    public string ukey { get; set; } = "";
    public string transactionText { get; set; } = "";
    public string area { get; set; } = "";
    public string reference { get; set; } = "";
    /// <summary>Seed only: when, in days before the server started.</summary>
    [JsonIgnore(Condition = JsonIgnoreCondition.WhenWritingDefault)]
    public double daysAgo { get; set; }
}

public static class TxTypes
{
    public const int TopUp = 1, Parking = 2, Refund = 3, Fee = 4, Purchase = 5;
}

public class Contact
{
    public string firstName { get; set; } = "";
    public string lastName { get; set; } = "";
    public string companyName { get; set; } = "";
    public string mobile { get; set; } = "";
    public string email { get; set; } = "";
    public string addressLine1 { get; set; } = "";
    public string addressLine2 { get; set; } = "";
    public string addressLine3 { get; set; } = "";
    public string addressLine4 { get; set; } = "";
    public string zip { get; set; } = "";
    public int countryID { get; set; } = -1;
}

public class AccountTypes
{
    public bool parkingUser { get; set; }
    public bool tollingUser { get; set; }
    public bool reservationUser { get; set; }
}

/// <summary>A subscriber account. The email in contactDetails is the login name.</summary>
public class Account
{
    public string userReference { get; set; } = "";
    public string password { get; set; } = "";
    public Contact contactDetails { get; set; } = new();
    public string vrn { get; set; } = "";
    public string decal { get; set; } = "";
    public bool acceptsMarketing { get; set; }
    public int paymentTypeID { get; set; }
    public AccountTypes userAccountTypes { get; set; } = new();
    /// <summary>Views beyond the public sensors: "LoadingBay", "BusBay".</summary>
    public HashSet<string> permissions { get; set; } = new();
    public List<StoredCard> storedCards { get; set; } = new();
    /// <summary>Seed: the account's past ledger lines, oldest first; at run time: the whole ledger.</summary>
    public List<Tx> transactions { get; set; } = new();
    public HashSet<string> viewedNotices { get; set; } = new();
    /// <summary>The device block of the last login (decrypted), as the app sent it.</summary>
    public string lastDevice { get; set; } = "";
}

public record IssuedToken(string token, string reissueKey, DateTime dateCreated, DateTime expiryDate);

public class Seed
{
    public string tokenSecret { get; set; } = "";
    public TokenSettings tokens { get; set; } = new();
    public List<ManagementUser> managementUsers { get; set; } = new();
    public List<PaymentTypeInfo> paymentTypes { get; set; } = new();
    public List<Account> accounts { get; set; } = new();
}

public class Store
{
    public static readonly JsonSerializerOptions Json = new(JsonSerializerDefaults.Web) { PropertyNamingPolicy = null };

    /// <summary>Take this lock around any read-modify-write of the state below.</summary>
    public readonly object Gate = new();
    public readonly DateTime Started = DateTime.UtcNow;
    public TokenSettings Tokens = new();
    public List<ManagementUser> ManagementUsers = new();
    public List<PaymentTypeInfo> PaymentTypes = new();
    public List<Account> Accounts = new();
    /// <summary>The whole seed document; endpoint groups read their sections through Section or SeedCopy.</summary>
    JsonObject SeedDoc = new();

    byte[] secret = [];
    int nextTransactionID = 1000;
    readonly HashSet<string> revokedTokens = new();
    readonly Dictionary<string, DateTime> usedCredentials = new();

    public static Store Load(string path)
    {
        var text = File.ReadAllText(path);
        var seed = JsonSerializer.Deserialize<Seed>(text, Json)!;
        var s = new Store
        {
            SeedDoc = JsonNode.Parse(text)!.AsObject(),
            Tokens = seed.tokens,
            ManagementUsers = seed.managementUsers,
            PaymentTypes = seed.paymentTypes,
            secret = SHA256.HashData(Encoding.UTF8.GetBytes(seed.tokenSecret)),
        };
        foreach (var a in seed.accounts)
        {
            var history = a.transactions;
            a.transactions = new();
            foreach (var h in history)
                s.AddTransaction(a, h.transactionType, h.credit, h.debit, h.transactionText, h.area, h.zoneID, h.reference, s.Started.AddDays(-h.daysAgo));
            s.Accounts.Add(a);
        }
        return s;
    }

    readonly Dictionary<string, object> groupState = new();

    /// <summary>
    /// State an endpoint group keeps for itself under its own key (e.g. live sensors, views),
    /// made by create the first time it is asked for.
    /// </summary>
    public T Own<T>(string key, Func<T> create) where T : class
    {
        lock (groupState)
        {
            if (!groupState.TryGetValue(key, out var v)) groupState[key] = v = create();
            return (T)v;
        }
    }

    /// <summary>A fresh copy of a seed section read as T, e.g. Section&lt;List&lt;SensorInfo&gt;&gt;("sensors"); new T() when absent.</summary>
    public T Section<T>(string name) where T : new()
        => SeedCopy(name) is JsonNode n ? n.Deserialize<T>(Json) ?? new T() : new T();

    /// <summary>A deep copy of a seed section, or null when absent.</summary>
    public JsonNode? SeedCopy(string name)
    {
        lock (SeedDoc) return SeedDoc[name]?.DeepClone(); // JsonNode fills itself in lazily: not thread-safe
    }

    // ---- accounts and money ----

    public Account? FindByEmail(string email)
        => Accounts.FirstOrDefault(a => string.Equals(a.contactDetails.email, email.Trim(), StringComparison.OrdinalIgnoreCase));

    public Account? FindByReference(string userReference) => Accounts.FirstOrDefault(a => a.userReference == userReference);

    public decimal Balance(Account a) => a.transactions.Sum(t => t.credit - t.debit);

    /// <summary>Adds a ledger line and returns it; balance is the account's balance after it.</summary>
    public Tx AddTransaction(Account a, int type, decimal credit, decimal debit, string text, string area = "", int zoneID = 0, string reference = "", DateTime? at = null)
    {
        var tx = new Tx
        {
            transactionID = ++nextTransactionID,
            at = at ?? DateTime.UtcNow,
            transactionType = type,
            credit = credit,
            debit = debit,
            transactionText = text,
            area = area,
            zoneID = zoneID,
            reference = reference,
            ukey = Guid.NewGuid().ToString("N"),
        };
        a.transactions.Add(tx);
        tx.balance = Balance(a);
        return tx;
    }

    // ---- tokens ----
    // A token is base64url("kind|subject|expiryTicks|nonce") + "." + base64url(HMAC). The server can
    // check one without having stored it, so tokens an app kept across a restart of this stand-in
    // still work; reissued tokens are revoked in memory.

    public IssuedToken IssueManagementToken(string authID) => Issue("m", authID, Tokens.managementTokenSeconds);

    public IssuedToken IssueUserToken(Account a) => Issue("u", a.userReference, Tokens.userTokenSeconds);

    /// <summary>The authID a valid, unexpired management token was issued to, or null.</summary>
    public string? CheckManagementToken(string? token)
    {
        var p = Parse(token);
        return p is { kind: "m" } && p.Value.expiry > DateTime.UtcNow ? p.Value.subject : null;
    }

    /// <summary>The account of a valid user token; else null and rc 19901 (expired) or 19902 (not valid).</summary>
    public (Account? account, int rc) CheckUserToken(string? token)
    {
        var p = Parse(token);
        if (p is not { kind: "u" } || revokedTokens.Contains(token!)) return (null, Codes.UserTokenInvalid);
        var a = FindByReference(p.Value.subject);
        if (a == null) return (null, Codes.UserTokenInvalid);
        if (p.Value.expiry <= DateTime.UtcNow) return (null, Codes.UserTokenExpired);
        return (a, Codes.Ok);
    }

    /// <summary>
    /// A new user token for an old one (expired or not) with its ReIssueKey, within reissueWindowDays
    /// of its expiry. The old token is revoked. Null when refused.
    /// </summary>
    public IssuedToken? Reissue(string token, string reissueKey)
    {
        var p = Parse(token);
        if (p is not { kind: "u" } || revokedTokens.Contains(token)) return null;
        if (!CryptographicOperations.FixedTimeEquals(Encoding.UTF8.GetBytes(reissueKey ?? ""), Encoding.UTF8.GetBytes(ReissueKey(token)))) return null;
        if (p.Value.expiry.AddDays(Tokens.reissueWindowDays) < DateTime.UtcNow) return null;
        var a = FindByReference(p.Value.subject);
        if (a == null) return null;
        revokedTokens.Add(token);
        return IssueUserToken(a);
    }

    /// <summary>
    /// Management credentials are used once: true the first time this cipher text is seen within
    /// the freshness window.
    /// </summary>
    public bool FirstUseOfCredentials(string credentials)
    {
        foreach (var old in usedCredentials.Where(kv => kv.Value < DateTime.UtcNow.AddSeconds(-2 * Tokens.credentialsMaxAgeSeconds)).ToList())
            usedCredentials.Remove(old.Key);
        return usedCredentials.TryAdd(credentials, DateTime.UtcNow);
    }

    IssuedToken Issue(string kind, string subject, int seconds)
    {
        var now = DateTime.UtcNow;
        var expiry = now.AddSeconds(seconds);
        var payload = $"{kind}|{subject}|{expiry.Ticks}|{Convert.ToHexString(RandomNumberGenerator.GetBytes(8))}";
        var token = B64(Encoding.UTF8.GetBytes(payload)) + "." + B64(HMACSHA256.HashData(secret, Encoding.UTF8.GetBytes(payload)));
        return new IssuedToken(token, ReissueKey(token), now, expiry);
    }

    string ReissueKey(string token) => B64(HMACSHA256.HashData(secret, Encoding.UTF8.GetBytes("reissue|" + token)));

    (string kind, string subject, DateTime expiry)? Parse(string? token)
    {
        try
        {
            var parts = (token ?? "").Split('.');
            if (parts.Length != 2) return null;
            var payload = UnB64(parts[0]);
            if (!CryptographicOperations.FixedTimeEquals(HMACSHA256.HashData(secret, payload), UnB64(parts[1]))) return null;
            var f = Encoding.UTF8.GetString(payload).Split('|');
            return f.Length == 4 ? (f[0], f[1], new DateTime(long.Parse(f[2]), DateTimeKind.Utc)) : null;
        }
        catch (FormatException) { return null; }
    }

    static string B64(byte[] b) => Convert.ToBase64String(b).TrimEnd('=').Replace('+', '-').Replace('/', '_');

    static byte[] UnB64(string s)
    {
        s = s.Replace('-', '+').Replace('_', '/');
        return Convert.FromBase64String(s + new string('=', (4 - s.Length % 4) % 4));
    }
}
