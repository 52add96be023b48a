// Stand-in for the car: the Android Auto host (the car's head unit). `car` binds the app's car app
// service as a car host would (host validation, a session, its first screen) and prints the top
// screen's template; `car tap ROW|ACTION` taps a row or an action of it. What the app asks of the
// car (start navigation, show a toast, finish the car app, a new screen pushed) is printed.
using System.Diagnostics;
using System.Reflection;
using AndroidX.Car.App.Model;
using CalraRa.Platforms.Android.AndroidAuto.Services;

namespace PhoneHost;

static partial class Program
{
    static AndroidX.Car.App.Session _car;

    static void Car(string rest)
    {
        if (_car == null)
        {
            if (rest != "") throw new Miss("no car connected (car connects it)");
            var service = new AACarAppService();
            // An Android build of the Debug configuration is debuggable.
            if (typeof(CalraRa.MauiProgram).Assembly.GetCustomAttribute<DebuggableAttribute>()?.IsJITTrackingEnabled == true)
                service.ApplicationInfo.Flags |= Android.Content.PM.ApplicationInfoFlags.Debuggable;
            var validator = service.CreateHostValidator();
            if (!validator.AllowsAllHosts)
                throw new Miss($"the car app accepts only the car hosts in its allowlist (array 0x{validator.AllowedHostsResIds.FirstOrDefault():X8}); this host is not one");
            Console.WriteLine("car: host accepted (debuggable build: all hosts)");
            var session = service.OnCreateSession();
            var context = session.CarContext;
            context.CarAppStarted += (_, intent) => Console.WriteLine($"car: starts {intent}");
            context.ToastShown += (_, toast) => Console.WriteLine($"car toast: {toast.Text}");
            context.Finished += (_, _) => { Console.WriteLine("car: the car app finished"); _car = null; };
            context.ScreenManager.Pushed += (_, s) => PrintCar(s);
            _car = session;
            session.Start();
            return;
        }
        var top = _car.CarContext.ScreenManager.Top;
        if (rest == "") { PrintCar(top); return; }
        if (!rest.StartsWith("tap ")) throw new Miss("car takes nothing or tap ROW|ACTION");
        var name = rest[4..].Trim();
        var (rows, actions) = Parts(top.GetTemplate());
        var listener = int.TryParse(name, out var n) && n >= 1 && n <= rows.Count ? rows[n - 1].OnClickListener
            : rows.FirstOrDefault(r => r.Title.Contains(name, StringComparison.OrdinalIgnoreCase))?.OnClickListener
            ?? actions.FirstOrDefault(a => string.Equals(a.Title, name, StringComparison.OrdinalIgnoreCase))?.OnClickListener
            ?? throw new Miss($"no row or action '{name}' on the car screen");
        listener.OnClick();
    }

    static (List<Row> Rows, IReadOnlyList<AndroidX.Car.App.Model.Action> Actions) Parts(ITemplate t) => t is PlaceListMapTemplate p
        ? (p.ItemList?.Items.OfType<Row>().ToList() ?? [], p.ActionStrip?.Actions ?? [])
        : ([], []);

    static void PrintCar(AndroidX.Car.App.Screen screen)
    {
        var template = screen.GetTemplate();
        var p = template as PlaceListMapTemplate;
        Console.WriteLine($"== car: {p?.Title ?? template.GetType().Name} ==");
        if (p?.Anchor != null) Console.WriteLine($"anchor: {p.Anchor}");
        var (rows, actions) = Parts(template);
        for (int i = 0; i < rows.Count; i++)
            Console.WriteLine($"row {i + 1}: {rows[i].Title}{string.Concat(rows[i].Texts.Select(t => " | " + t))}"
                + (rows[i].Metadata?.Place?.Marker is { } m ? $" | {m}" : ""));
        if (actions.Count > 0) Console.WriteLine("actions: " + string.Join(" | ", actions));
        Console.WriteLine("== end ==");
    }
}
