// Stand-in for the phone: the device services MAUI Essentials has no implementation of on plain
// net10.0 (preferences, connectivity, device and app info, location, launcher, browser). Each is
// installed through Essentials' own internal static hook, one reflection call each. Also the
// platform's named font sizes (FontSize="Medium" in XAML), which each MAUI platform registers.
using System.Globalization;
using System.Reflection;
using System.Text.Json;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Devices;
using Microsoft.Maui.Devices.Sensors;
using Microsoft.Maui.Networking;
using Microsoft.Maui.Storage;

namespace PhoneHost;

public static class Device
{
    public static void Install(string preferencesFile, Location location, string appName)
    {
        Hook(typeof(Preferences), "SetDefault", new FilePreferences(preferencesFile));
        Hook(typeof(Connectivity), "SetCurrent", new Online());
        Hook(typeof(DeviceInfo), "SetCurrent", new Phone());
        Hook(typeof(AppInfo), "SetCurrent", new TheApp(appName));
        Hook(typeof(Geolocation), "SetDefault", new Gps(location));
        Hook(typeof(Launcher), "SetDefault", new PrintingLauncher());
        Hook(typeof(Browser), "SetDefault", new PrintingBrowser());
        DependencyService.RegisterSingleton<Microsoft.Maui.Controls.Internals.IFontNamedSizeService>(new NamedSizes());
    }

    /// <summary>Android's named font sizes, in device-independent units.</summary>
    sealed class NamedSizes : Microsoft.Maui.Controls.Internals.IFontNamedSizeService
    {
        public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes) => size switch
        {
            NamedSize.Micro => 10,
            NamedSize.Small => 14,
            NamedSize.Medium => 17,
            NamedSize.Large => 22,
            NamedSize.Body => 16,
            NamedSize.Caption => 12,
            NamedSize.Header => 96,
            NamedSize.Title => 24,
            NamedSize.Subtitle => 16,
            _ => 14,
        };
    }

    public static void Hook(Type type, string method, object implementation) =>
        type.GetMethod(method, BindingFlags.Static | BindingFlags.NonPublic)!.Invoke(null, [implementation]);

    /// <summary>Preferences kept in one JSON file: {"sharedName|key": "value"}.</summary>
    sealed class FilePreferences : IPreferences
    {
        readonly string _file;
        readonly Dictionary<string, string> _values;
        readonly object _lock = new();

        public FilePreferences(string file)
        {
            _file = file;
            _values = File.Exists(file)
                ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(file)) ?? new()
                : new();
        }

        static string Key(string key, string sharedName) => (sharedName ?? "") + "|" + key;

        void Save()
        {
            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(_file))!);
            File.WriteAllText(_file, JsonSerializer.Serialize(_values, new JsonSerializerOptions { WriteIndented = true }));
        }

        public bool ContainsKey(string key, string sharedName = null) { lock (_lock) return _values.ContainsKey(Key(key, sharedName)); }
        public void Remove(string key, string sharedName = null) { lock (_lock) { _values.Remove(Key(key, sharedName)); Save(); } }
        public void Clear(string sharedName = null)
        {
            lock (_lock)
            {
                foreach (var k in _values.Keys.Where(k => k.StartsWith((sharedName ?? "") + "|")).ToList())
                    _values.Remove(k);
                Save();
            }
        }

        public void Set<T>(string key, T value, string sharedName = null)
        {
            lock (_lock)
            {
                if (value is null) _values.Remove(Key(key, sharedName));
                else _values[Key(key, sharedName)] = value switch
                {
                    DateTime d => d.ToBinary().ToString(CultureInfo.InvariantCulture),
                    DateTimeOffset d => d.ToString("O", CultureInfo.InvariantCulture),
                    IFormattable f => f.ToString(null, CultureInfo.InvariantCulture),
                    _ => value.ToString(),
                };
                Save();
            }
        }

        public T Get<T>(string key, T defaultValue, string sharedName = null)
        {
            string text;
            lock (_lock)
                if (!_values.TryGetValue(Key(key, sharedName), out text))
                    return defaultValue;
            try
            {
                object value = typeof(T) == typeof(string) ? text
                    : typeof(T) == typeof(DateTime) ? DateTime.FromBinary(long.Parse(text, CultureInfo.InvariantCulture))
                    : typeof(T) == typeof(DateTimeOffset) ? DateTimeOffset.Parse(text, CultureInfo.InvariantCulture)
                    : Convert.ChangeType(text, typeof(T), CultureInfo.InvariantCulture);
                return (T)value;
            }
            catch (FormatException) { return defaultValue; }
        }
    }

    sealed class Online : IConnectivity
    {
        public IEnumerable<ConnectionProfile> ConnectionProfiles => [ConnectionProfile.WiFi];
        public NetworkAccess NetworkAccess => NetworkAccess.Internet;
        /// <summary>
        /// The stub always reports Wi-Fi with internet access and never raises ConnectivityChanged,
        /// where the MAUI service reports the device's actual network and raises the event when it
        /// changes.
        /// </summary>
        public event EventHandler<ConnectivityChangedEventArgs> ConnectivityChanged;
    }

    sealed class Phone : IDeviceInfo
    {
        public string Model => "PhoneHost";
        public string Manufacturer => "CalraRa stand-in";
        public string Name => "PhoneHost";
        public string VersionString => "1.0";
        public Version Version => new(1, 0);
        // Neither Android nor iOS: the pages' platform-only branches (permission requests) are skipped.
        public DevicePlatform Platform => DevicePlatform.Create("PhoneHost");
        public DeviceIdiom Idiom => DeviceIdiom.Phone;
        public DeviceType DeviceType => DeviceType.Virtual;
    }

    sealed class TheApp(string name) : IAppInfo
    {
        public string PackageName => "com.calrara.phonehost";
        public string Name => name;
        public string VersionString => "1.0.0";
        public Version Version => new(1, 0, 0);
        public string BuildString => "1";
        public void ShowSettingsUI() => Console.WriteLine("settings: the app's settings screen would open");
        public AppTheme RequestedTheme => AppTheme.Light;
        public AppPackagingModel PackagingModel => AppPackagingModel.Packaged;
        public LayoutDirection RequestedLayoutDirection => LayoutDirection.LeftToRight;
    }

    sealed class Gps(Location location) : IGeolocation
    {
        Location Now() => location == null ? null : new Location(location) { Timestamp = DateTimeOffset.UtcNow };
        // The last fix was taken before the app started (as on a phone), so the app asks for a current one.
        readonly DateTimeOffset _lastFix = DateTimeOffset.UtcNow.AddMinutes(-5);
        public Task<Location> GetLastKnownLocationAsync() => Task.FromResult(location == null ? null : new Location(location) { Timestamp = _lastFix });
        /// <summary>
        /// The request's accuracy and timeout and the cancellation token are ignored: the fixed
        /// location comes back at once, stamped with the current time, or null when none was given,
        /// where MAUI asks the device for a fix.
        /// </summary>
        public Task<Location> GetLocationAsync(GeolocationRequest request, CancellationToken cancelToken) => Task.FromResult(Now());
        public bool IsListeningForeground { get; private set; }
        public bool IsEnabled => location != null;
        public event EventHandler<GeolocationLocationChangedEventArgs> LocationChanged;
        public event EventHandler<GeolocationListeningFailedEventArgs> ListeningFailed;
        /// <summary>
        /// LocationChanged is raised at most once, at start, with the fixed location; MAUI keeps
        /// raising it as the device moves.
        /// </summary>
        public Task<bool> StartListeningForegroundAsync(GeolocationListeningRequest request)
        {
            IsListeningForeground = true;
            if (location != null)
                LocationChanged?.Invoke(this, new GeolocationLocationChangedEventArgs(Now()));
            return Task.FromResult(true);
        }
        public void StopListeningForeground() => IsListeningForeground = false;
    }

    sealed class PrintingLauncher : ILauncher
    {
        /// <summary>
        /// Every URI counts as openable and OpenAsync only prints it, so TryOpenAsync always
        /// answers true too; MAUI's launcher asks the platform whether an app can handle the URI.
        /// </summary>
        public Task<bool> CanOpenAsync(Uri uri) => Task.FromResult(true);
        public Task<bool> OpenAsync(Uri uri) { Console.WriteLine("launcher: " + uri); return Task.FromResult(true); }
        public Task<bool> OpenAsync(OpenFileRequest request) { Console.WriteLine("launcher: file " + request.File?.FullPath); return Task.FromResult(true); }
        public Task<bool> TryOpenAsync(Uri uri) => OpenAsync(uri);
    }

    sealed class PrintingBrowser : IBrowser
    {
        public Task<bool> OpenAsync(Uri uri, BrowserLaunchOptions options) { Console.WriteLine("browser: " + uri); return Task.FromResult(true); }
    }
}
