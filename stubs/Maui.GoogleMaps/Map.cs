// Stand-in for the Maui.GoogleMaps package (not served by any registry here): only the members CalraRa calls.
// The map draws nothing: it keeps its pins, polygons, settings and visible region, and raises
// PinClicked and MapClicked when a caller (the phone host or a test) taps it through
// SendPinClicked and SendMapClicked.
using System.Collections.ObjectModel;
using Microsoft.Maui.Controls;

namespace Maui.GoogleMaps;

public class Map : View
{
    public static readonly BindableProperty MyLocationEnabledProperty =
        BindableProperty.Create(nameof(MyLocationEnabled), typeof(bool), typeof(Map), false);

    public static readonly BindableProperty MapTypeProperty =
        BindableProperty.Create(nameof(MapType), typeof(MapType), typeof(Map), MapType.Street);

    public bool MyLocationEnabled
    {
        get => (bool)GetValue(MyLocationEnabledProperty);
        set => SetValue(MyLocationEnabledProperty, value);
    }

    public MapType MapType
    {
        get => (MapType)GetValue(MapTypeProperty);
        set => SetValue(MapTypeProperty, value);
    }

    public IList<Pin> Pins { get; } = new ObservableCollection<Pin>();

    public IList<Polygon> Polygons { get; } = new ObservableCollection<Polygon>();

    public UiSettings UiSettings { get; } = new UiSettings();

    // The region last moved to; null until MoveToRegion is first called.
    public MapSpan VisibleRegion { get; private set; }

    public event EventHandler<PinClickedEventArgs> PinClicked;

    public event EventHandler<MapClickedEventArgs> MapClicked;

    public void MoveToRegion(MapSpan mapSpan, bool animated = true)
    {
        ArgumentNullException.ThrowIfNull(mapSpan);
        VisibleRegion = mapSpan;
        OnPropertyChanged(nameof(VisibleRegion));
    }

    // A tap on one of this map's pins; returns whether a PinClicked handler marked it handled.
    public bool SendPinClicked(Pin pin)
    {
        ArgumentNullException.ThrowIfNull(pin);
        if (!Pins.Contains(pin))
            throw new ArgumentException("The pin is not on this map.", nameof(pin));
        var args = new PinClickedEventArgs(pin);
        PinClicked?.Invoke(this, args);
        return args.Handled;
    }

    // A tap on the map itself, away from any pin.
    public void SendMapClicked(Position point) => MapClicked?.Invoke(this, new MapClickedEventArgs(point));
}

public enum MapType
{
    Street,
    Satellite,
    Hybrid
}

public class UiSettings
{
    public bool ZoomControlsEnabled { get; set; } = true;
    public bool RotateGesturesEnabled { get; set; } = true;
    public bool MapToolbarEnabled { get; set; } = true;
}

public class PinClickedEventArgs : EventArgs
{
    public PinClickedEventArgs(Pin pin) => Pin = pin;

    public Pin Pin { get; }
    public bool Handled { get; set; }
}

public class MapClickedEventArgs : EventArgs
{
    public MapClickedEventArgs(Position point) => Point = point;

    public Position Point { get; }
}
