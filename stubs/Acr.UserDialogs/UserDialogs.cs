// Stand-in for the Acr.UserDialogs package (not served by any registry here): only the members CalraRa calls.
// Alerts, confirmations and the date prompt go to the person through MAUI's own page dialogs on the
// page that is showing, so whatever answers MAUI's dialogs answers them. Toasts and the loading
// overlay are written to the program's console.
using System.Globalization;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Dispatching;

namespace Acr.UserDialogs;

public static class UserDialogs
{
    public static IUserDialogs Instance { get; } = new PageDialogs();
}

public interface IUserDialogs
{
    Task Alert(string message, string title = null, string okText = null);
    Task AlertAsync(string message, string title = null, string okText = null);
    Task<bool> ConfirmAsync(string message, string title = null, string okText = null, string cancelText = null);
    Task<DatePromptResult> DatePrompt(DatePromptConfig config);
    void Toast(ToastConfig config);
    void ShowLoading(string title = null, MaskType? maskType = null);
    void HideLoading();
}

sealed class PageDialogs : IUserDialogs
{
    const string DateFormat = "yyyy-MM-dd";
    string loading;

    public Task Alert(string message, string title = null, string okText = null) =>
        AlertAsync(message, title, okText);

    public Task AlertAsync(string message, string title = null, string okText = null) =>
        OnShowingPage(async page =>
        {
            await page.DisplayAlertAsync(title, message, okText ?? "OK");
            return true;
        });

    public Task<bool> ConfirmAsync(string message, string title = null, string okText = null, string cancelText = null)
    {
        // With an empty cancel text the only button is OK, so closing the alert is the confirmation.
        if (cancelText == "")
        {
            return OnShowingPage(async page =>
            {
                await page.DisplayAlertAsync(title, message, okText ?? "OK");
                return true;
            });
        }
        return OnShowingPage(page => page.DisplayAlertAsync(title, message, okText ?? "OK", cancelText ?? "Cancel"));
    }

    public async Task<DatePromptResult> DatePrompt(DatePromptConfig config)
    {
        var min = config.MinimumDate?.Date;
        var max = config.MaximumDate?.Date;
        var shown = DateTime.Today;
        if (min.HasValue && shown < min.Value) shown = min.Value;
        if (max.HasValue && shown > max.Value) shown = max.Value;

        var range = (min, max) switch
        {
            ({ } from, { } to) => $" from {from.ToString(DateFormat)} to {to.ToString(DateFormat)}",
            ({ } from, null) => $" from {from.ToString(DateFormat)} on",
            (null, { } to) => $" up to {to.ToString(DateFormat)}",
            _ => ""
        };
        var message = $"Enter a date{range} as {DateFormat}.";
        var cancel = config.IsCancellable ? config.CancelText ?? "Cancel" : null;

        while (true)
        {
            var text = await OnShowingPage(page => page.DisplayPromptAsync(
                config.Title, message, config.OkText ?? "OK", cancel,
                placeholder: DateFormat, initialValue: shown.ToString(DateFormat)));

            // No text means the prompt was cancelled: nothing was chosen, so OnAction is not called.
            if (text is null)
                return new DatePromptResult(false, shown);

            if (TryParseDate(text, out var date) && (!min.HasValue || date >= min) && (!max.HasValue || date <= max))
            {
                var result = new DatePromptResult(true, date);
                config.OnAction?.Invoke(result);
                return result;
            }
            message = $"\"{text}\" is not a date{range}. Enter one as {DateFormat}.";
        }
    }

    public void Toast(ToastConfig config) => Console.WriteLine($"Toast: {config.Message}");

    public void ShowLoading(string title = null, MaskType? maskType = null)
    {
        loading = title ?? "Loading";
        Console.WriteLine($"Loading: {loading}");
    }

    public void HideLoading()
    {
        if (Interlocked.Exchange(ref loading, null) is { } title)
            Console.WriteLine($"Loading done: {title}");
    }

    static bool TryParseDate(string text, out DateTime date)
    {
        text = text.Trim();
        var parsed = DateTime.TryParseExact(text, DateFormat, CultureInfo.InvariantCulture, DateTimeStyles.None, out date)
            || DateTime.TryParse(text, CultureInfo.CurrentCulture, DateTimeStyles.None, out date)
            || DateTime.TryParse(text, CultureInfo.InvariantCulture, DateTimeStyles.None, out date);
        date = date.Date;
        return parsed;
    }

    // Runs the dialog on the UI thread, on the page the person sees now.
    static async Task<T> OnShowingPage<T>(Func<Page, Task<T>> show)
    {
        var dispatcher = Application.Current?.Dispatcher;
        if (dispatcher is null || !dispatcher.IsDispatchRequired)
            return await show(ShowingPage());
        return await dispatcher.DispatchAsync(() => show(ShowingPage()));
    }

    // The window's page, or the top modal page over it, followed down through Shell, flyout,
    // navigation and tab containers to the page they show.
    static Page ShowingPage()
    {
        var windows = Application.Current?.Windows;
        var page = windows is { Count: > 0 } ? windows[0].Page : null;
        if (page is null)
            throw new InvalidOperationException("No page is showing: the application has no window with a page.");

        if (page.Navigation.ModalStack.LastOrDefault() is { } modal)
            page = modal;

        while (true)
        {
            Page inner = page switch
            {
                Shell shell => shell.CurrentPage,
                FlyoutPage flyout => flyout.Detail,
                NavigationPage navigation => navigation.CurrentPage,
                TabbedPage tabs => tabs.CurrentPage,
                _ => null
            };
            if (inner is null || inner == page)
                return page;
            page = inner;
        }
    }
}
