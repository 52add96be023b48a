// Stand-in for the AndroidX.Car.App types (CarContext, CarToast, Screen, ScreenManager, Session,
// CarAppService) of the Android for Cars App Library binding, so the Android Auto code compiles and
// runs on net10.0. There is no car here: what a car host would do (start a navigation app, show a
// toast, close the app, show the top screen's template) is raised as events a console host can
// print; see CarContext and ScreenManager.
using System;
using System.Collections.Generic;
using Android.Content;
using AndroidX.Car.App.Model;

namespace AndroidX.Car.App
{
    /// <summary>
    /// The car app's context. One per Session. The host observes the app through its events:
    /// <see cref="CarAppStarted"/> (StartCarApp, e.g. a navigation intent), <see cref="ToastShown"/>
    /// (CarToast.Show), <see cref="Finished"/> (FinishCarApp), and the screen stack on
    /// <see cref="ScreenManager"/>.
    /// </summary>
    public class CarContext : Context
    {
        /// <summary>The action of an intent asking the car's navigation app to navigate.</summary>
        public const string ActionNavigate = "androidx.car.app.action.NAVIGATE";

        /// <summary>Name of the screen manager service for GetCarService(string).</summary>
        public const string ScreenService = "screen";

        public CarContext()
        {
            ScreenManager = new ScreenManager(this);
        }

        /// <summary>The screen stack of this car app.</summary>
        public ScreenManager ScreenManager { get; }

        /// <summary>True once FinishCarApp was called.</summary>
        public bool IsFinished { get; private set; }

        /// <summary>Raised by StartCarApp with the intent the app asked the host to start.</summary>
        public event EventHandler<Intent>? CarAppStarted;

        /// <summary>Raised by CarToast.Show with the toast (Text, Duration).</summary>
        public event EventHandler<CarToast>? ToastShown;

        /// <summary>Raised by FinishCarApp.</summary>
        public event EventHandler? Finished;

        /// <summary>Asks the host to start the app the intent resolves to (for ACTION_NAVIGATE, the navigation app).</summary>
        public void StartCarApp(Intent intent)
        {
            if (intent is null) throw new ArgumentNullException(nameof(intent));
            CarAppStarted?.Invoke(this, intent);
        }

        /// <summary>Ends the car app (the whole session, not only the top screen).</summary>
        public void FinishCarApp()
        {
            IsFinished = true;
            Finished?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>The car service of the given class; only ScreenManager exists here.</summary>
        public Java.Lang.Object GetCarService(Java.Lang.Class serviceClass) => GetCarService(serviceClass.Type);

        /// <summary>The car service of the given type; only ScreenManager exists here.</summary>
        public Java.Lang.Object GetCarService(Type serviceType)
        {
            if (serviceType == typeof(ScreenManager)) return ScreenManager;
            throw new ArgumentException($"No car service of type {serviceType}", nameof(serviceType));
        }

        /// <summary>The car service of the given name ("screen"); only ScreenManager exists here.</summary>
        public Java.Lang.Object GetCarService(string name)
        {
            if (name == ScreenService) return ScreenManager;
            throw new ArgumentException($"No car service named {name}", nameof(name));
        }

        public T GetCarService<T>() where T : Java.Lang.Object => (T)GetCarService(typeof(T));

        internal void RaiseToast(CarToast toast) => ToastShown?.Invoke(this, toast);
    }

    /// <summary>A short message the car shows. Show() raises CarContext.ToastShown.</summary>
    public sealed class CarToast : Java.Lang.Object
    {
        public const int LengthShort = 0;
        public const int LengthLong = 1;

        private CarToast(CarContext carContext) { CarContext = carContext; }

        public CarContext CarContext { get; }

        public string? Text { get; private set; }

        /// <summary>LengthShort or LengthLong.</summary>
        public int Duration { get; private set; }

        public static CarToast MakeText(CarContext carContext, string? text, int duration) =>
            new CarToast(carContext ?? throw new ArgumentNullException(nameof(carContext))) { Text = text, Duration = duration };

        public CarToast SetText(string? text) { Text = text; return this; }

        public CarToast SetDuration(int duration) { Duration = duration; return this; }

        public void Show() => CarContext.RaiseToast(this);

        public override string ToString() => Text ?? string.Empty;
    }

    /// <summary>A screen of the car app; the host shows the template of the top screen.</summary>
    public abstract class Screen : Java.Lang.Object
    {
        protected Screen(CarContext carContext)
        {
            CarContext = carContext ?? throw new ArgumentNullException(nameof(carContext));
        }

        public CarContext CarContext { get; }

        public ScreenManager ScreenManager => CarContext.ScreenManager;

        /// <summary>Builds this screen's template; the app overrides it.</summary>
        public abstract ITemplate OnGetTemplate();

        /// <summary>What the host calls to get the template to show.</summary>
        public ITemplate GetTemplate() => OnGetTemplate();

        /// <summary>Asks the host to get the template again; raises ScreenManager.Invalidated.</summary>
        public void Invalidate() => ScreenManager.RaiseInvalidated(this);

        /// <summary>Removes this screen from the stack.</summary>
        public void Finish() => ScreenManager.Remove(this);
    }

    /// <summary>
    /// The stack of screens. Push adds on top, Pop removes the top unless it is the only screen.
    /// Events Pushed, Popped (also raised by Remove) and Invalidated let a host redraw the top screen.
    /// </summary>
    public sealed class ScreenManager : Java.Lang.Object
    {
        private readonly List<Screen> _stack = new();

        internal ScreenManager(CarContext carContext) { CarContext = carContext; }

        public CarContext CarContext { get; }

        /// <summary>The screen on top, or null before the session's first screen.</summary>
        public Screen? Top => _stack.Count > 0 ? _stack[^1] : null;

        public int StackSize => _stack.Count;

        /// <summary>The stack, bottom first.</summary>
        public IReadOnlyList<Screen> Screens => _stack;

        public event EventHandler<Screen>? Pushed;
        public event EventHandler<Screen>? Popped;
        public event EventHandler<Screen>? Invalidated;

        /// <summary>Puts the screen on top (a screen already in the stack moves to the top).</summary>
        public void Push(Screen screen)
        {
            if (screen is null) throw new ArgumentNullException(nameof(screen));
            _stack.Remove(screen);
            _stack.Add(screen);
            Pushed?.Invoke(this, screen);
        }

        /// <summary>Removes the top screen, unless it is the only one.</summary>
        public void Pop()
        {
            if (_stack.Count <= 1) return;
            var top = _stack[^1];
            _stack.RemoveAt(_stack.Count - 1);
            Popped?.Invoke(this, top);
        }

        /// <summary>Removes every screen above the root.</summary>
        public void PopToRoot()
        {
            while (_stack.Count > 1) Pop();
        }

        /// <summary>Removes the screen, unless it is the only one.</summary>
        public void Remove(Screen screen)
        {
            if (_stack.Count <= 1 || !_stack.Remove(screen)) return;
            Popped?.Invoke(this, screen);
        }

        internal void RaiseInvalidated(Screen screen) => Invalidated?.Invoke(this, screen);
    }

    /// <summary>
    /// One run of the car app. The app overrides OnCreateScreen; a host calls <see cref="Start"/>,
    /// which asks for the first screen and puts it on the stack.
    /// </summary>
    public abstract class Session : Java.Lang.Object
    {
        protected Session()
        {
            CarContext = new CarContext();
        }

        public CarContext CarContext { get; }

        /// <summary>The first screen of the session, for the intent that started it.</summary>
        public abstract Screen OnCreateScreen(Intent intent);

        /// <summary>A new intent for a running session. Does nothing unless overridden.</summary>
        public virtual void OnNewIntent(Intent intent) { }

        /// <summary>Host entry (not an Android API): creates the first screen and pushes it.</summary>
        public Screen Start(Intent? intent = null)
        {
            var screen = OnCreateScreen(intent ?? new Intent());
            CarContext.ScreenManager.Push(screen);
            return screen;
        }
    }

    /// <summary>The service a car host binds to; it validates the host and creates sessions.</summary>
    public abstract class CarAppService : Android.App.Service
    {
        /// <summary>The intent action car hosts bind with.</summary>
        public const string ServiceInterface = "androidx.car.app.CarAppService";

        public abstract Validation.HostValidator CreateHostValidator();

        public abstract Session OnCreateSession();
    }
}

namespace AndroidX.Car.App.Validation
{
    /// <summary>Which car hosts may bind: all, or those in allowlist array resources.</summary>
    public sealed class HostValidator : Java.Lang.Object
    {
        private HostValidator(bool allowsAllHosts, IReadOnlyList<int> allowedHostsResIds)
        {
            AllowsAllHosts = allowsAllHosts;
            AllowedHostsResIds = allowedHostsResIds;
        }

        public static HostValidator AllowAllHostsValidator { get; } = new HostValidator(true, Array.Empty<int>());

        public bool AllowsAllHosts { get; }

        /// <summary>The array resource ids given to AddAllowedHosts.</summary>
        public IReadOnlyList<int> AllowedHostsResIds { get; }

        public sealed class Builder
        {
            private readonly List<int> _resIds = new();

            public Builder(Context context) { }

            public Builder AddAllowedHosts(int allowListResId) { _resIds.Add(allowListResId); return this; }

            public HostValidator Build() => new HostValidator(false, _resIds.ToArray());
        }
    }
}
