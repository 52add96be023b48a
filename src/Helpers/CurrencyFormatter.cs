/*
 * Turns amounts and currency names into display text. Decimal amounts use the currency pattern of
 * the shared en-IE culture. ConvertCurrencyTextToCurrencySymbol maps free-text currency names to
 * symbol constants on K by case-insensitive substring checks.
 */
using System.Globalization;

namespace CalraRa.Helpers
{
    public static class CurrencyFormatter
    {
        /// <summary>
        /// Changing this culture changes the symbol and separators that OutputToCurrency(decimal)
        /// produces.
        /// </summary>
        public static CultureInfo currentCulture = new CultureInfo("en-IE");
        public static string OutputToCurrency(decimal amount)
        {
            // The "C" format applies the culture's currency symbol and its default number of
            // decimal places.
            string result = amount.ToString("C", currentCulture);
            return result; 
        }
        public static string OutputToCurrency(string amount)
        {
            string result = amount.ToString( currentCulture);
            return result;
        }

        public static string ConvertCurrencyTextToCurrencySymbol(string curText)
        {
            // Null or empty input returns "n/a" instead of a symbol.
            if(string.IsNullOrEmpty(curText))
            {
                return "n/a";
            }
            // Tests run in order and the first match wins, so text containing both "euro" and
            // "dollar" maps to the euro symbol. Matching is done on trimmed, lower-cased text, so
            // " EUROS " also matches.
            if(curText.Trim().ToLowerInvariant().Contains("euro"))
            {
                return K.info_CurrencySymbolEuro;
            }
            else if(curText.Trim().ToLowerInvariant().Contains("dollar"))
            {
                return K.info_CurrencySymbolDollar;
            }
            else if (curText.Trim().ToLowerInvariant().Contains("stg") || 
                curText.Trim().ToLowerInvariant().Contains("gbp") ||
                curText.Trim().ToLowerInvariant().Contains("sterling") ||
                curText.Trim().ToLowerInvariant().Contains("pound"))
            {
                return K.info_CurrencySymbolSTG;
            }
            else if (curText.Trim().ToLowerInvariant().Contains("nok"))
            {
                return K.info_CurrencySymbolNOK;
            }
            else if (curText.Trim().ToLowerInvariant().Contains("dkk"))
            {
                return K.info_CurrencySymbolDKK;
            }
            else   
            {
                // Text that matches no case is returned exactly as given, untrimmed.
                return curText;
            }
        }
    }
}
