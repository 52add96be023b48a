// Stand-in for the Maui.GoogleMaps package (not served by any registry here): the builder call
// CalraRa makes at start. The stand-in Map needs no handler or key, so there is nothing to set up.
using Microsoft.Maui.Hosting;

namespace Maui.GoogleMaps;

public static class AppHostBuilderExtensions
{
    public static MauiAppBuilder UseGoogleMaps(this MauiAppBuilder builder) => builder;
}
