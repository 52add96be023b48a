// Stand-in for the phone: its alert, action sheet and prompt dialogs. MAUI asks the MauiContext's
// services for these under three keys; this provider wraps the app's services and answers those
// keys itself. A dialog is printed and answered by the next line read from standard input.
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Maui.Controls.Internals;

namespace PhoneHost;

sealed class PhoneServices(IServiceProvider app, Dialogs dialogs) : IServiceProvider, IKeyedServiceProvider
{
    public object GetService(Type serviceType) => app.GetService(serviceType);

    public object GetKeyedService(Type serviceType, object serviceKey) => serviceKey switch
    {
        "Microsoft.Maui.Controls.DisplayAlert" when serviceType == typeof(Func<Page, AlertArguments, Task<bool>>) =>
            new Func<Page, AlertArguments, Task<bool>>(dialogs.Alert),
        "Microsoft.Maui.Controls.DisplayActionSheet" when serviceType == typeof(Func<Page, ActionSheetArguments, Task<string>>) =>
            new Func<Page, ActionSheetArguments, Task<string>>(dialogs.ActionSheet),
        "Microsoft.Maui.Controls.DisplayPrompt" when serviceType == typeof(Func<Page, PromptArguments, Task<string>>) =>
            new Func<Page, PromptArguments, Task<string>>(dialogs.Prompt),
        _ => (app as IKeyedServiceProvider)?.GetKeyedService(serviceType, serviceKey),
    };

    public object GetRequiredKeyedService(Type serviceType, object serviceKey) =>
        GetKeyedService(serviceType, serviceKey) ?? throw new InvalidOperationException($"No service {serviceType} keyed {serviceKey}");
}

sealed class Dialogs
{
    // A dialog on screen: printed once, then each input line is offered to Answer until it takes one.
    sealed record Open(string[] Lines, Func<string, bool> Answer);

    readonly Queue<Open> _open = new();
    readonly object _lock = new();
    bool _printed;

    public bool Showing { get { lock (_lock) return _open.Count > 0; } }

    /// <summary>
    /// The page is ignored: every dialog joins one queue and prints in turn, where a phone shows it
    /// over the asking page's window.
    /// </summary>
    public Task<bool> Alert(Page page, AlertArguments a)
    {
        var done = new TaskCompletionSource<bool>();
        var buttons = new[] { a.Accept, a.Cancel }.Where(b => b != null).ToArray();
        Add(Lines("alert", a.Title, a.Message, buttons), line =>
        {
            if (a.Accept != null && Same(line, a.Accept)) { done.TrySetResult(true); return true; }
            if (Same(line, a.Cancel) || line == "" || line == "back") { done.TrySetResult(false); return true; }
            return false;
        });
        return done.Task;
    }

    public Task<string> ActionSheet(Page page, ActionSheetArguments a)
    {
        var done = new TaskCompletionSource<string>();
        var buttons = (a.Buttons ?? []).Where(b => b != null).ToList();
        if (a.Destruction != null) buttons.Insert(0, a.Destruction);
        if (a.Cancel != null) buttons.Add(a.Cancel);
        Add(Lines("sheet", a.Title, null, buttons.ToArray()), line =>
        {
            var hit = buttons.FirstOrDefault(b => Same(line, b))
                ?? (int.TryParse(line, out var n) && n >= 1 && n <= buttons.Count ? buttons[n - 1] : null);
            if (hit == null && (line == "" || line == "back") && a.Cancel != null) hit = a.Cancel;
            if (hit == null) return false;
            done.TrySetResult(hit);
            return true;
        });
        return done.Task;
    }

    /// <summary>
    /// Keyboard is ignored, unlike a phone, where it picks the keyboard the prompt's field offers.
    /// </summary>
    public Task<string> Prompt(Page page, PromptArguments a)
    {
        var done = new TaskCompletionSource<string>();
        var lines = Lines("prompt", a.Title, a.Message, [a.Accept, a.Cancel]).ToList();
        lines.Insert(lines.Count - 1, $"  [{a.Placeholder}: {a.InitialValue}] (type the answer; an empty line or back presses {a.Cancel})");
        Add(lines.ToArray(), line =>
        {
            // An empty line gives null even with an InitialValue, unlike a phone, whose field
            // starts filled with it and returns it on accept; longer answers are cut to MaxLength
            // here, where a phone's field stops taking characters at that length.
            if (line == "" || line == "back") done.TrySetResult(null);
            else done.TrySetResult(a.MaxLength > 0 && line.Length > a.MaxLength ? line[..a.MaxLength] : line);
            return true;
        });
        return done.Task;
    }

    static string[] Lines(string kind, string title, string message, string[] buttons)
    {
        var lines = new List<string> { $"{kind}: {title}" };
        if (!string.IsNullOrEmpty(message))
            lines.AddRange(message.Split('\n').Select(l => "  " + l.TrimEnd('\r')));
        lines.Add("  buttons: " + string.Join(" | ", buttons));
        lines.Add("answer?");
        return lines.ToArray();
    }

    static bool Same(string line, string button) =>
        button != null && string.Equals(line.Trim(), button.Trim(), StringComparison.OrdinalIgnoreCase);

    void Add(string[] lines, Func<string, bool> answer)
    {
        lock (_lock) _open.Enqueue(new Open(lines, answer));
        PrintTop();
    }

    /// <summary>Prints the dialog on top, once.</summary>
    public void PrintTop()
    {
        Open top;
        lock (_lock)
        {
            if (_printed || _open.Count == 0) return;
            top = _open.Peek();
            _printed = true;
        }
        foreach (var l in top.Lines) Console.WriteLine(l);
    }

    /// <summary>Offers an input line to the dialog on top. An empty line or "back" is the phone's
    /// back button: it cancels the dialog.</summary>
    public void Answer(string line)
    {
        Open top;
        lock (_lock) top = _open.Peek();
        if (!top.Answer(line.Trim()))
        {
            Console.WriteLine("error: no button '" + line + "'; " + top.Lines[^2].Trim());
            Console.WriteLine("answer?");
            return;
        }
        lock (_lock) { _open.Dequeue(); _printed = false; }
        PrintTop();
    }
}
