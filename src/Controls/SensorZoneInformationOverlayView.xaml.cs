/*
 * A map overlay control that turns three button clicks from its XAML into public events, each
 * raised with this control as sender and empty arguments, so the hosting page decides what
 * reserving, navigating or booking does.
 */
using CalraRa.Models.SpacefinderModels;
using CalraRa.ViewModels;

namespace CalraRa.Controls;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class SensorZoneInformationOverlayView : ContentView
{
    public event EventHandler ReserveButtonClicked;
    public event EventHandler NavigateButtonClicked;
    public event EventHandler OnBookNowButtonClicked;

    public SensorZoneInformationOverlayView()
    {
        InitializeComponent();
    }

    private void rb_ReserveButtonClicked(object sender, EventArgs e)
    {
        ReserveButtonClicked?.Invoke(this, EventArgs.Empty);
    }

    private void rb_NavigateButtonClicked(object sender, EventArgs e)
    {
        NavigateButtonClicked?.Invoke(this, EventArgs.Empty);
    }

    private void rb_OnBookNowButtonClicked(object sender, EventArgs e)
    {
        OnBookNowButtonClicked?.Invoke(this, EventArgs.Empty);
    }
}
