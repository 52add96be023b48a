// Stand-in for the Maui.GoogleMaps package (not served by any registry here): positions, distances
// and map regions, with the degree arithmetic a map needs to frame a region.
namespace Maui.GoogleMaps;

public readonly record struct Position(double Latitude, double Longitude);

public readonly struct Distance
{
    const double MetersPerMile = 1609.344;

    Distance(double meters) => Meters = meters;

    public double Meters { get; }
    public double Kilometers => Meters / 1000;
    public double Miles => Meters / MetersPerMile;

    public static Distance FromMiles(double miles) => new Distance(miles * MetersPerMile);

    internal static Distance FromKilometers(double kilometers) => new Distance(kilometers * 1000);
}

public class MapSpan
{
    // Length of one degree of latitude, and of one degree of longitude at the equator.
    const double KilometersPerDegree = 111.32;

    public MapSpan(Position center, double latitudeDegrees, double longitudeDegrees)
    {
        Center = center;
        LatitudeDegrees = Math.Min(Math.Abs(latitudeDegrees), 180);
        LongitudeDegrees = Math.Min(Math.Abs(longitudeDegrees), 360);
    }

    public Position Center { get; }
    public double LatitudeDegrees { get; }
    public double LongitudeDegrees { get; }

    // Half the shorter side of the region.
    public Distance Radius
    {
        get
        {
            var northSouth = LatitudeDegrees * KilometersPerDegree;
            var eastWest = LongitudeDegrees * KilometersPerDegree * Math.Cos(ToRadians(Center.Latitude));
            return Distance.FromKilometers(Math.Min(northSouth, eastWest) / 2);
        }
    }

    public static MapSpan FromCenterAndRadius(Position center, Distance radius)
    {
        var latitudeDegrees = 2 * radius.Kilometers / KilometersPerDegree;
        var longitudeDegrees = latitudeDegrees / Math.Cos(ToRadians(center.Latitude));
        return new MapSpan(center, latitudeDegrees, longitudeDegrees);
    }

    static double ToRadians(double degrees) => degrees * Math.PI / 180;
}
