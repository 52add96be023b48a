// Stand-in for the Android.Content, Android.Content.PM, Android.Content.Res, Android.Net,
// Android.Views and Android.App types (Mono.Android) that the Android Auto code calls, so the
// Android Auto code compiles and runs on net10.0.
using System;
using System.Collections.Generic;

namespace Android.Content.PM
{
    [Flags]
    public enum ApplicationInfoFlags
    {
        None = 0,
        System = 1,
        Debuggable = 2,
    }

    /// <summary>The app's manifest facts. Only Flags is read (AACarAppService checks Debuggable).</summary>
    public class ApplicationInfo : Java.Lang.Object
    {
        public ApplicationInfoFlags Flags { get; set; }
        public string? PackageName { get; set; }
    }
}

namespace Android.Content.Res
{
    /// <summary>Placeholder so `using Android.Content.Res;` resolves. Nothing reads resources here.</summary>
    public class AssetManager : Java.Lang.Object { }
}

namespace Android.Views
{
    /// <summary>Placeholder so `using Android.Views;` resolves.</summary>
    public enum ViewStates { Visible = 0, Invisible = 4, Gone = 8 }
}

namespace Android.Net
{
    /// <summary>
    /// An Android URI as the code builds navigation intents with it ("geo:0,0?q=LAT,LNG").
    /// Keeps the text it was parsed from; ToString returns it unchanged.
    /// </summary>
    public sealed class Uri : Java.Lang.Object
    {
        private readonly string _text;

        private Uri(string text) { _text = text; }

        public static Uri Parse(string uriString) =>
            new Uri(uriString ?? throw new ArgumentNullException(nameof(uriString)));

        /// <summary>The part before the first ':', or null when there is none.</summary>
        public string? Scheme
        {
            get
            {
                int colon = _text.IndexOf(':');
                int slash = _text.IndexOf('/');
                return colon > 0 && (slash < 0 || colon < slash) ? _text.Substring(0, colon) : null;
            }
        }

        /// <summary>Everything after "scheme:" (for "geo:0,0?q=1,2" that is "0,0?q=1,2"), without any fragment.</summary>
        public string SchemeSpecificPart
        {
            get
            {
                string s = Scheme is null ? _text : _text.Substring(Scheme.Length + 1);
                int hash = s.IndexOf('#');
                return hash >= 0 ? s.Substring(0, hash) : s;
            }
        }

        public override string ToString() => _text;
    }
}

namespace Android.Content
{
    /// <summary>The app's context. Code reads ApplicationContext and ApplicationInfo.</summary>
    public abstract class Context : Java.Lang.Object
    {
        /// <summary>The application context; here the context itself.</summary>
        public virtual Context? ApplicationContext => this;

        /// <summary>The app's manifest facts; a host may set Flags (e.g. Debuggable) before use.</summary>
        public virtual PM.ApplicationInfo? ApplicationInfo { get; set; } = new PM.ApplicationInfo { PackageName = "calrara" };

        public virtual string? PackageName => ApplicationInfo?.PackageName;
    }

    /// <summary>An intent: an action and a data URI (the navigation intents the car code starts).</summary>
    public class Intent : Java.Lang.Object
    {
        private readonly Dictionary<string, string?> _extras = new();

        public Intent() { }

        public Intent(string? action) { Action = action; }

        public Intent(string? action, Android.Net.Uri? uri) { Action = action; Data = uri; }

        public string? Action { get; set; }

        public Android.Net.Uri? Data { get; set; }

        public string? DataString => Data?.ToString();

        public IReadOnlyDictionary<string, string?> Extras => _extras;

        public Intent SetAction(string? action) { Action = action; return this; }

        public Intent SetData(Android.Net.Uri? data) { Data = data; return this; }

        public Intent PutExtra(string name, string? value) { _extras[name] = value; return this; }

        public string? GetStringExtra(string name) => _extras.TryGetValue(name, out var v) ? v : null;

        public override string ToString() => $"Intent {{ act={Action} dat={Data} }}";
    }
}

namespace Android.App
{
    /// <summary>Marks a class as an Android service in the manifest. Only kept here.</summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = false)]
    public sealed class ServiceAttribute : Attribute
    {
        public bool Exported { get; set; }
        public bool Enabled { get; set; } = true;
        public string? Name { get; set; }
        public string? Label { get; set; }
        public string? Permission { get; set; }
    }

    /// <summary>An intent filter of a manifest component. Only kept here.</summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = false)]
    public sealed class IntentFilterAttribute : Attribute
    {
        public IntentFilterAttribute(string[] actions) { Actions = actions; }
        public string[] Actions { get; }
        public string[]? Categories { get; set; }
        public string? DataScheme { get; set; }
        public string? Label { get; set; }
        public int Priority { get; set; }
    }

    /// <summary>An Android service; base of CarAppService.</summary>
    public abstract class Service : Content.Context { }
}
