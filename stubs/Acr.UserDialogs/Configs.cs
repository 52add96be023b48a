// Stand-in for the Acr.UserDialogs package (not served by any registry here): the option and
// result types CalraRa passes to and gets from UserDialogs.Instance.
using Color = System.Drawing.Color;

namespace Acr.UserDialogs;

public enum MaskType
{
    Black,
    Clear
}

public enum ToastPosition
{
    Top,
    Bottom
}

public class ToastConfig
{
    public ToastConfig(string message) => Message = message;

    public string Message { get; set; }
    public TimeSpan Duration { get; set; } = TimeSpan.FromSeconds(3);
    public Color? MessageTextColor { get; set; }
    public Color? BackgroundColor { get; set; }
    public ToastPosition Position { get; set; } = ToastPosition.Bottom;

    public ToastConfig SetDuration(TimeSpan duration)
    {
        Duration = duration;
        return this;
    }

    public ToastConfig SetMessageTextColor(Color color)
    {
        MessageTextColor = color;
        return this;
    }

    public ToastConfig SetBackgroundColor(Color color)
    {
        BackgroundColor = color;
        return this;
    }

    public ToastConfig SetPosition(ToastPosition position)
    {
        Position = position;
        return this;
    }
}

public class DatePromptConfig
{
    public string Title { get; set; }
    public string OkText { get; set; } = "OK";
    public string CancelText { get; set; } = "Cancel";
    public bool IsCancellable { get; set; } = true;
    public DateTime? MinimumDate { get; set; }
    public DateTime? MaximumDate { get; set; }
    public Action<DatePromptResult> OnAction { get; set; }
}

public class DatePromptResult
{
    public DatePromptResult(bool ok, DateTime selectedDate)
    {
        Ok = ok;
        SelectedDate = selectedDate;
    }

    public bool Ok { get; }
    public DateTime SelectedDate { get; }
}
