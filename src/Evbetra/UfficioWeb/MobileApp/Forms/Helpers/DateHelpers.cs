using System;

namespace Evbetra.UfficioWeb.MobileApp.Forms.Helpers
{
    public static class DateHelpers
    {
        private static readonly string[] DayShortStrings = { "Dom", "Lun", "Mar", "Mer", "Gio", "Ven", "Sab" };

        /// <summary>
        /// Midnight of the first day of dt's week, the week starting on startOfWeek.
        /// </summary>
        public static DateTime StartOfWeek(DateTime dt, DayOfWeek startOfWeek)
        {
            return dt.Date.AddDays(-((7 + (dt.DayOfWeek - startOfWeek)) % 7));
        }

        /// <summary>
        /// The days of the week from Monday to Sunday.
        /// </summary>
        public static DayOfWeek[] ItalianWeek()
        {
            return new[] { DayOfWeek.Monday, DayOfWeek.Tuesday, DayOfWeek.Wednesday, DayOfWeek.Thursday, DayOfWeek.Friday, DayOfWeek.Saturday, DayOfWeek.Sunday };
        }

        public static string GetDayShortString(DayOfWeek day)
        {
            return DayShortStrings[(int)day];
        }
    }
}
