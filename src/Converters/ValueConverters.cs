/*
 * Binding converters that turn a bound value into the text or bool a page shows. Bools are
 * inverted or worded, text is tested or defaulted, amounts go through
 * CurrencyFormatter.OutputToCurrency, and dates are formatted with
 * CurrencyFormatter.currentCulture. Only BooleanInverter converts back; every other ConvertBack
 * throws NotSupportedException, so those converters fit one-way bindings only.
 */
using System.Globalization;
using CalraRa.Helpers;

namespace CalraRa.Converters
{
    /// <summary>The opposite of a bool.</summary>
    public class BooleanInverter : IValueConverter
    {
        /// <summary>
        /// Only a boxed true gives false; null, false and any value that is not a bool give true.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) => !(value is bool b && b);
        /// <summary>
        /// Back conversion is the same inversion, so a two-way binding round-trips: true becomes
        /// false on the page and true again in the source.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => !(value is bool b && b);
    }

    /// <summary>True when the value has text.</summary>
    public class HasTextBooleanConverter : IValueConverter
    {
        /// <summary>
        /// The test goes by ToString, so a number such as 0 counts as text, while null, "" and "
        /// " give false.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) => !string.IsNullOrWhiteSpace(value?.ToString());
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => throw new NotSupportedException();
    }

    /// <summary>An amount as currency, as CurrencyFormatter writes it; text that is no number stays as it is.</summary>
    public class CurrencyTextConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Null shows as empty text rather than as a formatted zero.
            if (value == null) return "";
            // A string is read with the invariant culture, so "12.50" reaches the formatter as
            // 12.50, while "abc" is returned unchanged.
            if (value is string s)
                return decimal.TryParse(s, NumberStyles.Number, CultureInfo.InvariantCulture, out var parsed) ? CurrencyFormatter.OutputToCurrency(parsed) : s;
            // Any other value, such as a decimal or a double, is first converted to decimal with
            // the invariant culture.
            return CurrencyFormatter.OutputToCurrency(System.Convert.ToDecimal(value, CultureInfo.InvariantCulture));
        }
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => throw new NotSupportedException();
    }

    /// <summary>A date and time as the pages show it, e.g. "Mon 3 Jul 2023 14:05".</summary>
    public class DateTimeTextConverter : IValueConverter
    {
        /// <summary>
        /// Day and month names come from CurrencyFormatter.currentCulture, not from the binding's
        /// culture. A value that is not a DateTime shows its own text, and null shows as empty.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) =>
            value is DateTime d ? d.ToString("ddd d MMM yyyy HH:mm", CurrencyFormatter.currentCulture) : value?.ToString() ?? "";
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => throw new NotSupportedException();
    }

    /// <summary>"n/a" for a missing value, else its text.</summary>
    public class NullEmptyTextConverter : IValueConverter
    {
        /// <summary>
        /// Whitespace-only text also gives "n/a"; any other value is shown through its ToString.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) =>
            string.IsNullOrWhiteSpace(value?.ToString()) ? "n/a" : value.ToString();
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => throw new NotSupportedException();
    }

    /// <summary>"Yes" or "No" for a bool.</summary>
    public class YesNoTextConverter : IValueConverter
    {
        /// <summary>
        /// Null, or any value that is not a bool, shows as "No".
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) => value is bool b && b ? "Yes" : "No";
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => throw new NotSupportedException();
    }

    /// <summary>A vehicle's number plate access, with the car park access prefix.</summary>
    public class CarParkAccessYesNoTextConverter : IValueConverter
    {
        /// <summary>
        /// K.carParkAccessStatusPrefix is always put first; true adds "Active", and anything else
        /// adds "Not active".
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) =>
            K.carParkAccessStatusPrefix + (value is bool b && b ? "Active" : "Not active");
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => throw new NotSupportedException();
    }

    /// <summary>A toll tag's premium car park access.</summary>
    public class PremiumYesNoTextConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) =>
            "Premium Car Park Access: " + (value is bool b && b ? "Active" : "Not active");
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => throw new NotSupportedException();
    }
}
