using System.Diagnostics;
using System.Text.RegularExpressions;
using Xunit;

// The in-process tests share the app's static state (Preferences, Settings): one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace CalraRa.Tests;

/// <summary>
/// The parking API stand-in, started once for the tests on a free loopback port. Its seed's
/// important notices are left out, so that every run starts at the login page (the notice tests
/// start a server of their own with them).
/// </summary>
public sealed class ApiServer : IDisposable
{
    readonly Process _process;

    public string Address { get; }

    public ApiServer() : this(withNotices: false) { }

    /// <summary>args go to the stand-in's command line, e.g. "--userTokenSeconds", "2".</summary>
    internal ApiServer(bool withNotices, params string[] args)
    {
        var seed = Path.Combine(Path.GetDirectoryName(Phone.Built("ParkingApi")), "seed.json");
        if (!withNotices)
        {
            var json = System.Text.Json.Nodes.JsonNode.Parse(File.ReadAllText(seed));
            json["importantNotices"] = new System.Text.Json.Nodes.JsonArray();
            seed = Path.Combine(Path.GetTempPath(), "calrara-seed-" + Guid.NewGuid().ToString("N") + ".json");
            File.WriteAllText(seed, json.ToJsonString());
        }
        _process = Process.Start(new ProcessStartInfo("dotnet", [Phone.Built("ParkingApi"), "--urls", "http://127.0.0.1:0", "--seed", seed, "--testBilling", "true", .. args])
        {
            RedirectStandardOutput = true,
            UseShellExecute = false,
        });
        string line;
        while ((line = _process.StandardOutput.ReadLine()) != null)
        {
            var m = Regex.Match(line, @"Now listening on: (http://127\.0\.0\.1:\d+)");
            if (m.Success) { Address = m.Groups[1].Value + "/"; break; }
        }
        if (Address == null)
            throw new InvalidOperationException("the parking API stand-in did not start");
        _process.StandardOutput.BaseStream.CopyToAsync(Stream.Null);
    }

    /// <summary>The tests' own call to the billing stand-in: card payments are paid (true) or not.</summary>
    public void SetBillingPaid(bool paid)
    {
        using var http = new HttpClient();
        http.PostAsync(Address + "Billing/Test/Paid/" + paid, null).Result.EnsureSuccessStatusCode();
    }

    public void Dispose()
    {
        _process.Kill(true);
        _process.Dispose();
    }
}

[CollectionDefinition("phone")]
public class PhoneCollection : ICollectionFixture<ApiServer> { }

/// <summary>
/// The phone stand-in (stubs/PhoneHost) run as the program: it starts the app against the API
/// stand-in, takes the commands a person would type and returns what the phone showed.
/// </summary>
public static class Phone
{
    static readonly string Root = FindRoot();

    static string FindRoot()
    {
        var dir = new DirectoryInfo(AppContext.BaseDirectory);
        while (!File.Exists(Path.Combine(dir.FullName, "CalraRa.sln")))
            dir = dir.Parent;
        return dir.FullName;
    }

    internal static string Built(string project) =>
        Path.Combine(Root, "stubs", project, "bin", "Debug", "net10.0", project + ".dll");

    /// <summary>A new phone: its own preferences file, as on a freshly installed app.</summary>
    public static string NewPhone() => Path.Combine(Path.GetTempPath(), "calrara-test-" + Guid.NewGuid().ToString("N") + ".json");

    public static string Run(ApiServer api, params string[] commands) => RunOn(api, NewPhone(), commands);

    /// <summary>Runs the app on the phone whose preferences are in the given file.</summary>
    public static string RunOn(ApiServer api, string phone, params string[] commands)
    {
        var start = new ProcessStartInfo("dotnet", [Built("PhoneHost"), "--preferences", phone, "--settle", "300"])
        {
            RedirectStandardInput = true,
            RedirectStandardOutput = true,
            RedirectStandardError = true,
            UseShellExecute = false,
        };
        start.Environment["CALRARA_API_ADDRESS"] = api.Address;
        using var process = Process.Start(start);
        var error = process.StandardError.ReadToEndAsync();
        var output = process.StandardOutput.ReadToEndAsync();
        foreach (var command in commands)
            process.StandardInput.WriteLine(command);
        process.StandardInput.WriteLine("quit");
        process.StandardInput.Close();
        if (!process.WaitForExit(TimeSpan.FromMinutes(3)))
        {
            process.Kill(true);
            throw new TimeoutException("the phone did not finish: " + output.Result);
        }
        return output.Result;
    }

    /// <summary>Commands that log an account in from the login page. The home page pops up an urgent announcement
    /// that the account has not opened on this server yet: OK opens it (else it is an unknown command).</summary>
    public static string[] LogInAs(string email, string password) => ["type Email " + email, "type Password " + password, "tap Log In", "OK"];

    /// <summary>Commands that log the seeded account in from the login page.</summary>
    public static readonly string[] LogIn = LogInAs("driver@example.com", "Parking1!");

    /// <summary>Commands that log the seeded account with no credit and no card in.</summary>
    public static readonly string[] LogInNewDriver = LogInAs("new.driver@example.com", "Parking2!");

    /// <summary>What the phone showed from the last time it echoed the command on.</summary>
    public static string After(string screen, string command) => screen[screen.LastIndexOf("> " + command, StringComparison.Ordinal)..];
}

/// <summary>
/// The app in this test process: the phone's own device services (PhoneHost's Device.Install) and
/// the app's RestService, pointed at the API stand-in.
/// </summary>
internal static class InProcess
{
    static bool _installed;

    public static void Start(ApiServer api)
    {
        lock (typeof(InProcess))
        {
            if (!_installed)
            {
                PhoneHost.Device.Install(Phone.NewPhone(), new Microsoft.Maui.Devices.Sensors.Location(54.249, -6.968), "CalraRa");
                UseApi(api);
                _installed = true;
            }
            Settings.APIAddress = api.Address;
        }
    }

    /// <summary>The app's RestService, registered as MauiProgram does, with the API address set to api.</summary>
    public static IRestService UseApi(ApiServer api)
    {
        Settings.APIAddress = api.Address;
        Service.ServiceHelper.Initialize(new Microsoft.Extensions.DependencyInjection.ServiceCollection().AddSingleton<IRestService, RestService>().BuildServiceProvider());
        return Service.ServiceHelper.GetService<IRestService>();
    }
}
