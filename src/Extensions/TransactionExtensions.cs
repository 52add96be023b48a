/*
 * Groups transactions into date sections for display. GroupByDate parses each transaction's date
 * text with the shared en-IE culture and sorts newest first. It then groups the transactions by
 * the label GetSortName produces and wraps each group in a Grouping keyed by that label.
 * GetSortName returns "Today" or "Yesterday" for matching days in the current year, and otherwise
 * a short weekday, day and month label.
 */
using CalraRa.Models;
using MvvmHelpers;
using System.Globalization;

namespace CalraRa.Extensions
{
    public static class TransactionExtensions
    {
        public static IEnumerable<Grouping<string, Transaction>> GroupByDate(this IEnumerable<Transaction> events)
        {
            // Sorting comes before grouping, so GroupBy keeps newest-first order, both among the
            // groups (by first appearance) and inside each group.
            return events
                .OrderByDescending(e =>
                {
                    DateTime dt = DateTime.Parse(e.transactionDateTime, appFormat);
                    return dt;
                })
                .GroupBy(e =>
                {
                    return GetSortName(e);
                })
                .Select(eventGroup => new Grouping<string, Transaction>(eventGroup.Key, eventGroup));
        }
        /// <summary>
        /// This culture is shared for parsing and formatting, and en-IE reads numeric dates day
        /// before month.
        /// </summary>
        public static CultureInfo appFormat = new CultureInfo("en-IE");

        public static string GetSortName(this Models.Transaction e)
        {
            //called from transaction group
            DateTime date = DateTime.Parse(e.transactionDateTime, appFormat);
            int currentYear = DateTime.Today.Year;
            int currentDOY = DateTime.Today.DayOfYear;
            if(currentYear == date.Year)
            {
                //same year
                if(currentDOY == date.DayOfYear)
                    {
                    return "Today";
                }
                // This is only checked within the same year, so a transaction from the last day of
                // the previous year gets a formatted label rather than "Yesterday".
                if(currentDOY-1 == date.DayOfYear)
                {
                    return "Yesterday";
                }
            }
            // The label carries no year, so the same day and month in different years fall into
            // one group.
            return date.ToString("ddd d MMM", appFormat);
        }
    }
}
