// Stand-in for the Maui.GoogleMaps package (not served by any registry here): the pins, their
// icons and the polygon overlays that CalraRa puts on a Map.
using Microsoft.Maui.Graphics;

namespace Maui.GoogleMaps;

public class Pin
{
    public string Label { get; set; }
    public string Address { get; set; }
    public Position Position { get; set; }
    public PinType Type { get; set; } = PinType.Place;
    public BitmapDescriptor Icon { get; set; }
    public object Tag { get; set; }
}

public enum PinType
{
    Place,
    SearchResult
}

// A marker image; the default marker is known only by its colour.
public class BitmapDescriptor
{
    internal BitmapDescriptor(Color color) => Color = color;

    public Color Color { get; }
}

public static class BitmapDescriptorFactory
{
    public static BitmapDescriptor DefaultMarker(Color color) => new BitmapDescriptor(color);
}

public class Polygon
{
    public IList<Position> Positions { get; } = new List<Position>();
    public Color StrokeColor { get; set; }
    public Color FillColor { get; set; }
    public float StrokeWidth { get; set; } = 1f;
    public object Tag { get; set; }
}
