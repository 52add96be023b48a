/*
 * Turns a zone name into a map colour for data bindings, and supplies fixed colour-key legends for
 * several areas. Convert lowercases a string value and hands it to ReturnColourForZone, and
 * returns red for anything else. ReturnColourForZone handles "available" and "occupied" itself.
 * Every other name goes to MayoColourPicker when the on_MapOverlay app setting is on, or to
 * DefaultColourPicker when it is off. ConvertBack throws, so bindings can only use this one way.
 */
using System.Globalization;	
using Maui.GoogleMaps;

namespace CalraRa.Helpers;

public class StringToColourConverter : IValueConverter
{
	/// <summary>
	/// Each key method builds a new array on every call, so callers may change what they get back.
	/// </summary>
	public string[] ReturnColourKeyForZonesListCalraRaApp()
	{
        List<string> cKey = new()
        {
            "Red (On Street)",
            "Blue (Car Park)",
            "Black (other)"
        };

        return cKey.ToArray();
    }


    public string[] ReturnColourKeyForZonesListDorranorCoCo()
    {
        List<string> cKey = new()
        {
            "Purple (On Street)",
            "Blue (Car Park)",
            "Black (other)"
        };

        return cKey.ToArray();
    }

    public string[] ReturnColourKeyForZonesListTorneTro()
    {
        List<string> cKey = new()
        {
            "Green (On Street)",
            "Yellow (Car Park)",
            "Black (other)"
        };

        return cKey.ToArray();
    }


    public string[] ReturnColourKeyForZonesListGaldevel()
    {
        List<string> cKey = new()
        {
            "Blue (On Street)",
            "Yellow (Car Park)",
            "Black (other)"
        };

        return cKey.ToArray();
    }

    /// <summary>
    /// This legend has four entries and no "other" entry, unlike the three-entry legends above.
    /// </summary>
    public string[] ReturnColourKeyForZonesListMayo()
    {
        List<string> cKey = new()
        {
            "Pink (On Street - first hr free)",
            "Blue (On Street)",
            "Red (On Street)",
            "Green (Car Park)"
        };

        return cKey.ToArray();
    }

    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
	{
		// A null value fails the type pattern anyway, so it falls through to red.
		if (value is string v && value is not null)
		{
			string? str = v;

			str = str.ToLowerInvariant();

			return ReturnColourForZone(str);
		}

		return AppConfig.redcolor; 
	}

    public Color ReturnColourForZone(string zoneName)
    {
        // Red is kept for null or empty names, and for "occupied" names that do not also contain
        // "available".
        Color resultColour = AppConfig.redcolor;
        if (!string.IsNullOrEmpty(zoneName))
        {
            //trim spaces from the start and end, causes crash i.e. zone not found
            zoneName = zoneName.ToLowerInvariant().Trim();

            // A name holding both words, such as "available/occupied", ends up green because the
            // "available" test decides.
            if (zoneName.ToLowerInvariant().Contains("available") || zoneName.ToLowerInvariant().Contains("occupied"))
            {
                if (zoneName.ToLowerInvariant().Contains("available"))
                {
                    resultColour = AppConfig.greencolor;
                }

                return resultColour;
            }
            else
            {	
                // The settings are deserialized again on every call, so each bound zone re-reads
                // them.
                if (Settings.DeserializeAndReturnAppControlSettingsResponse().appSettings.on_MapOverlay)
                    return MayoColourPicker(zoneName);

                resultColour = DefaultColourPicker(zoneName);
            }

        }

        return resultColour;
    }


    Color DefaultColourPicker(string name)
    {
        name = name.ToLowerInvariant();

        // A car park match wins before any other check, so "car park (red)" is still blue.
        if (name.Contains("car park") || name.Contains("carpark"))
        {
            return AppConfig.bluecolor;
        }

        // The sentinel name "_return_default_colour_" gives red. Any other name gives the app's
        // "Primary" resource if it exists, and black otherwise.
        if (name != "_return_default_colour_".ToLowerInvariant())
        {
            if (Application.Current.Resources.TryGetValue("Primary", out var value))
                return (Color)value;
        }
        else
            return AppConfig.redcolor;

        return AppConfig.blackcolor;
    }

    Color MayoColourPicker(string name)
    {
        name = name.ToLowerInvariant();

        if (name.Contains("available"))
        {
            return AppConfig.greencolor;
        }

        if (name.Contains("occupied"))
        {
            return AppConfig.redcolor;
        }

        //on street
        if (name.Contains("(pink"))
        {
            return AppConfig.lightpinkcolor;
        }

        // The first matching token wins in this order, so "zone (pink) (blue)" is light pink.
        if (name.Contains("(red"))
        {
            return AppConfig.redcolor;
        }

        if (name.Contains("(purple"))
        {
            return AppConfig.purplecolor;
        }

        // Violet and purple share one colour.
        if (name.Contains("(violet"))
        {
            return AppConfig.purplecolor;
        }

        if (name.Contains("(indigo"))
        {
            return AppConfig.indigocolor;
        }

        if (name.Contains("(blue"))
        {
            return AppConfig.bluecolor;
        }

        if (name.Contains("(yellow"))
        {
            return AppConfig.yellowcolor;
        }

        if (name.Contains("(gold"))
        {
            return AppConfig.goldcolor;
        }

        // Orange and amber both map to the orange colour.
        if (name.Contains("(orange") || name.Contains("(amber"))
        {
            return AppConfig.orangecolor;
        }

        if (name.Contains("(green"))
        {
            return AppConfig.greencolor;
        }


        // Names with no colour token fall back to black, and the sentinel gives red, matching
        // DefaultColourPicker.
        if (name != "_return_default_colour_".ToLowerInvariant())
            return AppConfig.blackcolor;
        else
            return AppConfig.redcolor;
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => throw new NotImplementedException();
}
