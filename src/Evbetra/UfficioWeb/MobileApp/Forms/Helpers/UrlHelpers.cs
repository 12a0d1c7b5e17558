using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace Evbetra.UfficioWeb.MobileApp.Forms.Helpers
{
    /// <summary>
    /// Builds "key=value&amp;..." query strings (without the leading '?'). Keys and values are
    /// URL-encoded, null values are left out, dates are written yyyy-MM-ddTHH:mm:ss and numbers
    /// in the invariant culture, whatever the device language.
    /// </summary>
    public static class UrlHelpers
    {
        public static string ToQueryString(Dictionary<string, object> args)
        {
            return Join(args.Select(a => (a.Key, a.Value)), ",");
        }

        /// <summary>
        /// One pair per public property of request; collection values are joined with separator.
        /// </summary>
        public static string ToQueryString(object request, string separator)
        {
            return Join(request.GetType().GetProperties()
                .Where(p => p.CanRead && p.GetIndexParameters().Length == 0)
                .Select(p => (p.Name, p.GetValue(request))), separator);
        }

        private static string Join(IEnumerable<(string Key, object Value)> pairs, string separator)
        {
            return string.Join("&", pairs
                .Where(p => p.Value != null)
                .Select(p => Uri.EscapeDataString(p.Key) + "=" + Uri.EscapeDataString(Format(p.Value, separator))));
        }

        private static string Format(object value, string separator)
        {
            switch (value)
            {
                case DateTime date:
                    return date.ToString("yyyy-MM-ddTHH:mm:ss", CultureInfo.InvariantCulture);
                case string text:
                    return text;
                case IEnumerable items:
                    return string.Join(separator, items.Cast<object>().Select(i => Format(i, separator)));
                case IFormattable formattable:
                    return formattable.ToString(null, CultureInfo.InvariantCulture);
                default:
                    return value.ToString();
            }
        }
    }
}
