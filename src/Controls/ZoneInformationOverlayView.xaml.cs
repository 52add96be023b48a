namespace CalraRa.Controls;

/// <summary>
/// The zone map's overlay for a tapped zone pin (ZoneMapPage); SensorZoneInformationOverlayView is
/// its twin for sensors. It binds to the page's MapViewModel: ZoneName, OpeningHours, Durations and
/// "Park Here" (NavigateParkingPageCommand).
/// </summary>
[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class ZoneInformationOverlayView : ContentView
{
    public ZoneInformationOverlayView()
    {
        InitializeComponent();
    }
}
