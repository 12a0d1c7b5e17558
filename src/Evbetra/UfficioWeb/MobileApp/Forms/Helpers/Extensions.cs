using System;
using Xamarin.Forms;

namespace Evbetra.UfficioWeb.MobileApp.Forms.Helpers
{
    public static class StringExtensions
    {
        /// <summary>
        /// The text from startIndex, cut to length characters followed by "..." when longer. Null
        /// stays null.
        /// </summary>
        public static string SubstringWithPoints(this string text, int startIndex, int length)
        {
            if (text == null)
                return null;
            string rest = text.Substring(startIndex);
            return rest.Length > length ? rest.Substring(0, length) + "..." : rest;
        }

        /// <summary>
        /// Drops the separator written before the first item of a joined list (" , " or " - ").
        /// Null and shorter texts are returned unchanged.
        /// </summary>
        public static string RemoveInitialSeparator(this string text, int separatorLength = 3)
        {
            return text == null || text.Length < separatorLength ? text : text.Substring(separatorLength);
        }
    }

    public static class DecimalExtensions
    {
        /// <summary>
        /// Number of decimal places the value was written with, e.g. 0.053 gives 3 and 0.50 gives 2.
        /// </summary>
        public static int DecimalDigits(this decimal value)
        {
            return (decimal.GetBits(value)[3] >> 16) & 0xFF;
        }
    }

    public static class TextChangedEventArgsExtensions
    {
        /// <summary>
        /// True when the new text is shorter than the old one.
        /// </summary>
        public static bool IsDeletion(this TextChangedEventArgs e)
        {
            return (e.NewTextValue?.Length ?? 0) < (e.OldTextValue?.Length ?? 0);
        }
    }
}
