// Stand-in for the phone: what its platform does to start the app and show it. It installs the
// device services, calls MauiProgram.CreateMauiApp(), creates the App's window, gives the window
// and each page shown a do-nothing handler, prints the shown page as plain lines and turns the
// lines read from standard input into touches (commands: see Help below).
//
// Options (or environment variables):
//   --preferences FILE   CALRARA_PREFERENCES   where Preferences are kept (default ~/.calrara/preferences.json)
//   --location LAT,LON   CALRARA_LOCATION      the phone's location (default 54.2490,-6.9680; "none": no fix)
//   --settle MS          CALRARA_SETTLE_MS     how long the app must be quiet before the page is printed (500)
using System.Collections.Concurrent;
using System.Globalization;
using System.Reflection;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Maui.Devices.Sensors;
using Microsoft.Maui.Dispatching;
using Microsoft.Maui.Handlers;

namespace PhoneHost;

static partial class Program
{
    const string Help = """
        commands:
          tap TEXT [#N]        press a button, tappable label or frame, or toolbar item; or focus a field
                               (#N: the Nth of several so named)
          type FIELD TEXT      type into an entry (FIELD: its placeholder, name or label; "quote" names with spaces)
          pick PICKER ITEM     choose an item of a picker
          check NAME           flip a switch or checkbox, choose a radio button
          item N [TEXT]        tap list item N (or TEXT inside it)
          pin LABEL            tap a map pin
          open URL             the web view on the page goes to URL
          refresh              pull the page (or its list) down to refresh it
          back                 the phone's back button
          up                   the navigation bar's back arrow (the page's Shell.BackButtonBehavior command, else back
                               from the pushed page)
          menu                 open the flyout menu (listed with the page until an item is chosen or back)
          go ITEM              choose a flyout item or tab
          car                  connect the car (Android Auto) or print its screen
          car tap ROW|ACTION   tap a row (its title or number) or an action on the car screen
          quit
        an empty line prints the page again; a dialog takes the next line as its answer
        (a button's text, an action sheet's number, or an empty line or back to cancel)
        """;

    static Loop _loop;
    static readonly Dialogs _dialogs = new();
    static Web _web;
    static readonly BlockingCollection<string> _input = new();
    static IMauiContext _context;
    static Window _window;
    static Screen _screen;
    static TimeSpan _settle;
    static bool _echo;

    static int Main(string[] args)
    {
        string Option(string name, string env, string fallback)
        {
            var i = Array.IndexOf(args, name);
            return i >= 0 && i + 1 < args.Length ? args[i + 1] : Environment.GetEnvironmentVariable(env) ?? fallback;
        }
        var home = Environment.GetFolderPath(Environment.SpecialFolder.UserProfile);
        var preferences = Option("--preferences", "CALRARA_PREFERENCES",
            Path.Combine(string.IsNullOrEmpty(home) ? Path.GetTempPath() : home, ".calrara", "preferences.json"));
        var at = Option("--location", "CALRARA_LOCATION", "54.2490,-6.9680").Split(',');
        // "--location none": the phone has no location fix.
        var location = at.Length != 2 ? null : new Location(double.Parse(at[0], CultureInfo.InvariantCulture), double.Parse(at[1], CultureInfo.InvariantCulture));
        _settle = TimeSpan.FromMilliseconds(int.Parse(Option("--settle", "CALRARA_SETTLE_MS", "500")));
        _echo = Console.IsInputRedirected;

        _loop = new Loop { OnError = e => AppError(e) };
        DispatcherProvider.SetCurrent(_loop);
        _web = new Web();   // after the loop: its HttpClient must see the request counting
        Device.Install(preferences, location, typeof(CalraRa.MauiProgram).Assembly.GetName().Name);

        new Thread(() =>
        {
            string line;
            while ((line = Console.ReadLine()) != null) _input.Add(line);
            _input.CompleteAdding();
        }) { IsBackground = true }.Start();

        _loop.Post(Start);
        Run();
        return 0;
    }

    static void Start()
    {
        var app = CalraRa.MauiProgram.CreateMauiApp();
        Push.Start();
        // Unlike a phone's, this context carries no platform context, only the services, with the
        // three dialog keys answered by Dialogs.
        _context = new MauiContext(new PhoneServices(app.Services, _dialogs));
        var application = app.Services.GetRequiredService<IApplication>();
        _window = (Window)application.CreateWindow(new ActivationState(_context));
        // A new root page (the app swaps its Shells) is on screen at once: it takes its handler now,
        // so its alerts can show; the page it shows is built when the host next looks.
        _window.PropertyChanged += (_, e) => { if (e.PropertyName == nameof(Window.Page)) Show(_window.Page); };
        if (application is Application a)
        {
            a.PageAppearing += (_, page) => Show(page);
            a.ModalPushed += (_, e) => Show(e.Modal);
        }
        ShowPages();
        ((IWindow)_window).Created();
        ((IWindow)_window).Activated();
    }

    // ---- the main loop: app work, then the page once the app is quiet, then the next command ----

    static void Run()
    {
        var maxWait = TimeSpan.FromSeconds(20);
        var commandAt = DateTime.UtcNow;
        var pending = true;     // a page to print
        while (true)
        {
            if (_loop.RunOnce(TimeSpan.Zero))
                continue;
            if (_dialogs.Showing)
            {
                _dialogs.PrintTop();
                if (_input.TryTake(out var answer, 10))
                {
                    Echo(answer);
                    if (answer.Trim() == "quit") return;
                    _dialogs.Answer(answer);
                    pending = true;
                    commandAt = DateTime.UtcNow;
                }
                else if (_input.IsCompleted) return;
                continue;
            }
            if (pending)
            {
                // Pages that came on screen since the last look get their handler (and a Shell's
                // page is built) now, before waiting for quiet: building a page starts its work.
                try { if (ShowPages(out var shownNew) != null && shownNew) { Loop.Activity(); continue; } }
                catch (Exception e) { AppError(e); }
                var now = DateTime.UtcNow;
                var quiet = !_loop.Busy && now - Loop.LastWork >= _settle && now - commandAt >= _settle;
                if (quiet || now - commandAt > maxWait)
                {
                    Page page;
                    try
                    {
                        page = ShowPages();
                        _screen = page == null ? null : Screen.Of(page, _web.Address);
                    }
                    catch (Exception e)
                    {
                        // The page could not be built or read (on a phone the app would stop here).
                        AppError(e);
                        page = null;
                        _screen = null;
                    }
                    if (_screen != null && _web.Scan(_screen.Nodes.Where(n => n.Kind == "web").Select(n => (WebView)n.Target)))
                    {
                        commandAt = DateTime.UtcNow;   // a web view started loading: wait for it
                        continue;
                    }
                    Loop.Trace(quiet ? "quiet: page printed" : "waited too long: page printed");
                    Print(page);
                    if (!quiet) Console.WriteLine($"busy: (the app was still working after {maxWait.TotalSeconds:0} s)");
                    pending = false;
                }
                else _loop.RunOnce(TimeSpan.FromMilliseconds(10));
                continue;
            }
            if (_input.TryTake(out var line))
            {
                Echo(line);
                Loop.Trace("command " + line);
                if (line.Trim() == "quit") return;
                commandAt = DateTime.UtcNow;
                pending = true;
                _ = Command(line.Trim());
            }
            else if (_input.IsCompleted) return;
            else _loop.RunOnce(TimeSpan.FromMilliseconds(20));
        }
    }

    static void Echo(string line) { if (_echo) Console.WriteLine("> " + line); }

    static void AppError(Exception e)
    {
        var inner = e is TargetInvocationException { InnerException: { } x } ? x : e;
        Console.WriteLine($"app error: {inner.GetType().Name}: {inner.Message}");
        Console.Error.WriteLine(inner);
    }

    // ---- pages and handlers ----

    sealed class NoHandler : ViewHandler<IView, object>
    {
        /// <summary>
        /// The property mapper here has no entries and the platform view is a plain object, so
        /// properties the app sets never reach a native control as MAUI's own handlers would map
        /// them.
        /// </summary>
        public NoHandler() : base(new PropertyMapper<IView, NoHandler>()) { }
        protected override object CreatePlatformView() => new object();
    }

    // The window is no view: it takes the same do-nothing handler as an element handler.
    sealed class NoWindowHandler : ElementHandler<IWindow, object>
    {
        /// <summary>
        /// As with NoHandler, an empty mapper and a plain object stand where a real handler would
        /// make the platform window.
        /// </summary>
        public NoWindowHandler() : base(new PropertyMapper<IWindow, NoWindowHandler>()) { }
        protected override object CreatePlatformElement() => new object();
    }

    static bool _shownNew;

    static void Show(Element e)
    {
        if (e == null || e.Handler != null) return;
        _shownNew = true;
        ElementHandler handler = e is Window ? new NoWindowHandler() : new NoHandler();
        handler.SetMauiContext(_context);
        e.Handler = handler;
    }

    /// <summary>Gives the window and the pages on screen a handler; returns the page on top.</summary>
    static Page ShowPages(out bool shownNew)
    {
        _shownNew = false;
        var page = ShowPages();
        shownNew = _shownNew;
        return page;
    }

    static Page ShowPages()
    {
        if (_window == null) return null;
        Show(_window);
        Page page = _window.Navigation.ModalStack.LastOrDefault() ?? _window.Page;
        Show(_window.Page);
        while (page != null)
        {
            Show(page);
            Page inner = page switch
            {
                Shell s => ShellPage(s),
                NavigationPage n => n.CurrentPage,
                FlyoutPage f => f.IsPresented ? f.Flyout : f.Detail,
                TabbedPage t => t.CurrentPage,
                _ => null,
            };
            if (inner == null || inner == page) return page;
            page = inner;
        }
        return null;
    }

    /// <summary>The page a Shell shows: the top of the current section's stack, else the current
    /// content's page, built as the platform's shell renderer builds it.</summary>
    static Page ShellPage(Shell shell)
    {
        if (shell.CurrentItem?.CurrentItem is not { } section) return null;
        if (section.Stack.Count > 1) return section.Stack[^1];
        return section.CurrentItem is IShellContentController content ? content.GetOrCreateContent() : null;
    }

    static void Print(Page page)
    {
        if (page == null || _screen == null) { Console.WriteLine("== (no page) =="); Console.WriteLine("== end =="); return; }
        var title = page.Title;
        if (string.IsNullOrWhiteSpace(title) && _window.Page is Shell { CurrentItem: { } item })
            title = new BaseShellItem[] { item.CurrentItem?.CurrentItem, item.CurrentItem, item }
                .Select(i => i?.Title).FirstOrDefault(t => !string.IsNullOrWhiteSpace(t));
        Console.WriteLine($"== {title} ({page.GetType().Name}) ==");
        foreach (var (name, tabs, current) in Tabs())
            if (tabs.Count > 1)
                Console.WriteLine(name + ": " + string.Join(" | ", tabs.Select(t => t == current ? "[" + t + "]" : t)));
        foreach (var line in _screen.Lines) Console.WriteLine(line);
        if (_window.Page is Shell { FlyoutIsPresented: true })
        {
            Console.WriteLine("menu open:");
            MenuLines();
        }
        Console.WriteLine("== end ==");
    }

    static string Title(BaseShellItem item) =>
        !string.IsNullOrEmpty(item.Title) ? item.Title
        : item is ShellItem si && si.Items.Count == 1 ? Title(si.Items[0])
        : item is ShellSection ss && ss.Items.Count == 1 ? Title(ss.Items[0])
        : item.Route;

    /// <summary>The tab bars on screen: Shell's bottom tabs (sections) and top tabs (contents), or a TabbedPage's.</summary>
    static IEnumerable<(string Name, List<string> Tabs, string Current)> Tabs()
    {
        var root = _window?.Page;
        if (root is Shell { CurrentItem: { } item })
        {
            var sections = ((IShellItemController)item).GetItems();
            yield return ("tabs", sections.Select(Title).ToList(), item.CurrentItem == null ? null : Title(item.CurrentItem));
            if (item.CurrentItem is { } section)
                yield return ("top tabs", ((IShellSectionController)section).GetItems().Select(Title).ToList(), section.CurrentItem == null ? null : Title(section.CurrentItem));
        }
        else if (root is TabbedPage tp)
            yield return ("tabs", tp.Children.Select(c => c.Title).ToList(), tp.CurrentPage?.Title);
    }

    // ---- commands ----

    static async Task Command(string line)
    {
        var space = line.IndexOf(' ');
        var verb = space < 0 ? line : line[..space];
        var rest = space < 0 ? "" : line[(space + 1)..].Trim();
        try
        {
            ShowPages();
            var screen = _screen;
            switch (verb)
            {
                case "":
                    break;
                case "tap":
                    Touch(screen?.Find(rest, 0, "button", "tap", "frame", "toolbar", "radio", "entry", "date", "time")
                        ?? throw new Miss($"no '{rest}' to tap"));
                    break;
                case "type":
                {
                    var (node, text) = screen?.FindLeading(rest, "entry", "date", "time") ?? default;
                    if (node == null) throw new Miss($"no field named in '{rest}'");
                    switch (node.Target)
                    {
                        case InputView { IsEnabled: false } or InputView { IsReadOnly: true }: throw new Miss("the field does not take typing");
                        case InputView input:
                            // The finger goes to the field (its Focused handlers run), types, and leaves it.
                            Focus(input);
                            // The whole text is set in one assignment, replacing what the field
                            // held, so TextChanged runs once with the full text, not once per
                            // character at the cursor as typing on a phone does.
                            if (input.IsFocused) { input.Text = text; Focus(null); }
                            break;
                        case EntryCell cell: cell.Text = text; break;
                        case DatePicker dp: dp.Date = DateTime.Parse(text, CultureInfo.InvariantCulture); break;
                        case TimePicker tp: tp.Time = TimeSpan.Parse(text, CultureInfo.InvariantCulture); break;
                    }
                    break;
                }
                case "pick":
                {
                    var (node, text) = screen?.FindLeading(rest, "picker") ?? default;
                    if (node == null) throw new Miss($"no picker named in '{rest}'");
                    var picker = (Picker)node.Target;
                    var items = picker.Items.ToList();
                    var index = items.FindIndex(i => string.Equals(i, text, StringComparison.OrdinalIgnoreCase));
                    if (index < 0 && items.Count(i => i.Contains(text, StringComparison.OrdinalIgnoreCase)) == 1)
                        index = items.FindIndex(i => i.Contains(text, StringComparison.OrdinalIgnoreCase));
                    if (index < 0) throw new Miss($"no item '{text}' in the picker; it has: {string.Join(" | ", items)}");
                    picker.SelectedIndex = index;
                    break;
                }
                case "check":
                    Touch(screen?.Find(rest, 0, "switch", "check", "radio") ?? throw new Miss($"no switch or checkbox '{rest}'"));
                    break;
                case "item":
                {
                    var parts = rest.Split(' ', 2);
                    if (!int.TryParse(parts[0], out var n)) throw new Miss("item takes a number");
                    var row = screen?.Nodes.FirstOrDefault(x => x.Kind == "item" && x.Item == n) ?? throw new Miss($"no item {n}");
                    if (parts.Length == 2)
                        Touch(screen.Find(parts[1], n, "button", "tap", "frame", "radio", "switch", "check") ?? throw new Miss($"no '{parts[1]}' in item {n}"));
                    else
                        TapRow(screen, row);
                    break;
                }
                case "pin":
                    Touch(screen?.Find(rest, 0, "pin") ?? throw new Miss($"no pin '{rest}'"));
                    break;
                case "open":
                {
                    var web = screen?.Nodes.FirstOrDefault(x => x.Kind == "web") ?? throw new Miss("no web view on the page");
                    await _web.Open((WebView)web.Target, rest);
                    break;
                }
                case "refresh":
                {
                    var target = ShowPages()?.GetVisualTreeDescendants().FirstOrDefault(e => e is RefreshView or ListView { IsPullToRefreshEnabled: true })
                        ?? throw new Miss("nothing on the page refreshes by pulling");
                    if (target is RefreshView rv) rv.IsRefreshing = true; else ((ListView)target).BeginRefresh();
                    break;
                }
                case "back" when _window.Page is Shell { FlyoutIsPresented: true } open:
                    open.FlyoutIsPresented = false;   // back closes the open flyout
                    break;
                case "back":
                    if (!((IWindow)_window).BackButtonClicked())
                        Console.WriteLine("back: nothing to go back to (the phone would leave the app)");
                    break;
                case "up":
                    await Up();
                    break;
                case "menu":
                    Menu();
                    break;
                case "go":
                    await Go(rest);
                    break;
                case "car":
                    Car(rest);
                    break;
                case "help":
                    Console.WriteLine(Help);
                    break;
                default:
                    throw new Miss($"unknown command '{verb}' (help lists them)");
            }
        }
        catch (Miss m) { Console.WriteLine("error: " + m.Message); }
        catch (Exception e) { AppError(e); }
    }

    sealed class Miss(string message) : Exception(message);

    /// <summary>The navigation bar's back arrow, as MAUI's navigation bar handles it: the page's
    /// BackButtonBehavior command where it sets one, else the pushed page is popped (the page's
    /// OnBackButtonPressed is not asked, unlike the phone's back button).</summary>
    static async Task Up()
    {
        var page = ShowPages();
        if (page != null && Shell.GetBackButtonBehavior(page) is { Command: { } command } behaviour)
        {
            if (command.CanExecute(behaviour.CommandParameter)) command.Execute(behaviour.CommandParameter);
        }
        else if (page?.Parent is NavigationPage navigation && navigation.Navigation.NavigationStack.Count > 1)
            await navigation.PopAsync();
        else if (_window.Page is Shell { CurrentItem.CurrentItem: { } section } && section.Stack.Count > 1 && section.Stack[^1] == page)
            await section.Navigation.PopAsync();
        else
            throw new Miss("no back arrow on this page (nothing was pushed onto it)");
    }

    static readonly MethodInfo SendTapped = typeof(TapGestureRecognizer).GetMethod("SendTapped", BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);

    static void Tap(View sender, IEnumerable<IGestureRecognizer> recognizers)
    {
        // Every TapGestureRecognizer on the element fires once, whatever its NumberOfTapsRequired,
        // where a phone fires a two-tap recognizer only on a double tap; the null position
        // argument leaves Tapped handlers with no tap position.
        foreach (var g in recognizers.OfType<TapGestureRecognizer>().ToList())
            SendTapped.Invoke(g, [sender, null]);
    }

    static void Touch(Node node)
    {
        switch (node.Target)
        {
            case VisualElement { IsEnabled: false }:
                throw new Miss($"'{node.Text}' is disabled");
            case IButton b:           // Button, ImageButton
                b.Pressed(); b.Released(); b.Clicked();
                break;
            case ToolbarItem t:
                if (!t.IsEnabled) throw new Miss($"'{t.Text}' is disabled");
                ((IMenuItemController)t).Activate();
                break;
            case InputView or DatePicker or TimePicker: Focus((View)node.Target); break;
            case Switch sw: sw.IsToggled = !sw.IsToggled; break;
            case CheckBox cb: cb.IsChecked = !cb.IsChecked; break;
            case RadioButton rb: rb.IsChecked = true; break;
            case SwitchCell sc: sc.On = !sc.On; break;
            case View v: Tap(v, v.GestureRecognizers); break;
            case (Span span, Label label): Tap(label, span.GestureRecognizers); break;
            case (View map, object pin):
                var send = map.GetType().GetMethod("SendPinClicked") ?? throw new Miss("this map takes no pin taps");
                send.Invoke(map, [pin]);
                break;
            default: throw new Miss($"'{node.Text}' does not take a tap");
        }
    }

    static VisualElement _focused;

    /// <summary>Moves the focus (the keyboard) to <paramref name="view"/>, or away when null.</summary>
    static void Focus(VisualElement view)
    {
        // Focus here is only the IsFocused flag, with no keyboard shown; only a field focused
        // through this method loses focus when another takes it, where a phone moves its one
        // platform focus whatever set it.
        if (_focused != null && _focused != view) ((IView)_focused).IsFocused = false;
        _focused = view;
        if (view != null) ((IView)view).IsFocused = true;
    }

    /// <summary>A finger on list item row: a ListView's row tap; in a CollectionView the row's own
    /// tap gesture if it has one, else selection.</summary>
    static void TapRow(Screen screen, Node row)
    {
        switch (row.Owner)
        {
            case ListView lv:
                if (row.Path.Length == 2) lv.NotifyRowTapped((int)row.Path[0], (int)row.Path[1], (Cell)row.Target);
                else lv.NotifyRowTapped((int)row.Path[0], (Cell)row.Target);
                break;
            case ItemsView iv:
                var frame = screen.Nodes.FirstOrDefault(x => x.Item == row.Item && x.Kind == "frame");
                if (frame != null) { Touch(frame); break; }
                var entry = row.Path[0];
                if (iv is SelectableItemsView { SelectionMode: SelectionMode.Single } single) single.SelectedItem = entry;
                else if (iv is SelectableItemsView { SelectionMode: SelectionMode.Multiple } multi)
                {
                    if (!multi.SelectedItems.Remove(entry)) multi.SelectedItems.Add(entry);
                }
                else if (screen.Nodes.FirstOrDefault(x => x.Item == row.Item && x.Kind == "tap") is { } tap) Touch(tap);
                else throw new Miss($"item {row.Item} does not take a tap");
                break;
        }
    }

    // ---- flyout and tabs ----

    static List<(string Title, Element Target, string Kind)> MenuEntries()
    {
        var list = new List<(string, Element, string)>();
        if (_window?.Page is Shell shell)
        {
            foreach (var tab in shell.CurrentItem?.CurrentItem is { } section ? ((IShellSectionController)section).GetItems() : [])
                list.Add((Title(tab), tab, "top tab"));
            foreach (var tab in shell.CurrentItem is { } item ? ((IShellItemController)item).GetItems() : [])
                list.Add((Title(tab), tab, "tab"));
            if (shell.FlyoutBehavior != FlyoutBehavior.Disabled)
                foreach (var group in ((IShellController)shell).GenerateFlyoutGrouping())
                    foreach (var e in group)
                        list.Add((e is BaseShellItem b ? Title(b) : (e as MenuItem)?.Text, e, "menu"));
        }
        else if (_window?.Page is TabbedPage tp)
            foreach (var c in tp.Children) list.Add((c.Title, c, "tab"));
        return list;
    }

    /// <summary>Opens the flyout: a Shell's is printed with the page, a FlyoutPage's flyout is the page.</summary>
    static void Menu()
    {
        switch (_window?.Page)
        {
            case Shell { FlyoutBehavior: not FlyoutBehavior.Disabled } shell: shell.FlyoutIsPresented = true; break;
            case FlyoutPage fp: fp.IsPresented = true; break;
            default: MenuLines(); break;
        }
    }

    static void MenuLines()
    {
        var entries = MenuEntries();
        var shown = entries.Where(e => e.Kind == "menu" || entries.Count(x => x.Kind == e.Kind) > 1).ToList();
        if (shown.Count == 0) Console.WriteLine("menu: (none)");
        foreach (var (title, _, kind) in shown)
            Console.WriteLine($"{kind}: {title}");
    }

    static async Task Go(string name)
    {
        var entries = MenuEntries();
        // With the flyout open its items come first; else the tabs on screen do.
        if (_window?.Page is Shell { FlyoutIsPresented: true })
            entries = entries.OrderBy(e => e.Kind == "menu" ? 0 : 1).ToList();
        var hit = entries.Where(e => string.Equals(e.Title, name, StringComparison.OrdinalIgnoreCase)).ToList();
        if (hit.Count == 0) hit = entries.Where(e => e.Title?.Contains(name, StringComparison.OrdinalIgnoreCase) == true).ToList();
        if (hit.Count == 0) throw new Miss($"no menu item or tab '{name}'");
        var (_, target, kind) = hit[0];
        switch (target)
        {
            case Page p when _window.Page is TabbedPage tp: tp.CurrentPage = p; break;
            case Element e when kind == "menu": await ((IShellController)_window.Page).OnFlyoutItemSelectedAsync(e); break;
            case ShellContent c:
                await ((Shell)_window.Page).GoToAsync(((IShellController)_window.Page).GetNavigationState(c.Parent.Parent as ShellItem, c.Parent as ShellSection, c, false));
                break;
            case ShellSection s:
                await ((Shell)_window.Page).GoToAsync(((IShellController)_window.Page).GetNavigationState(s.Parent as ShellItem, s, s.CurrentItem, false));
                break;
        }
    }
}
