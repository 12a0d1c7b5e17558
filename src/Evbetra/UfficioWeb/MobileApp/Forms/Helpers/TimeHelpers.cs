using System;

namespace Evbetra.UfficioWeb.MobileApp.Forms.Helpers
{
    public static class TimeHelpers
    {
        /// <summary>
        /// Minutes as H:mm, e.g. 510 gives "8:30".
        /// </summary>
        public static string GetHourFromMinutes(int minutes)
        {
            return (minutes / 60).ToString() + ":" + (minutes % 60).ToString("00");
        }
    }

    public static class TimeSpanExtensions
    {
        /// <summary>
        /// Whole minutes of the time span, e.g. 08:30 gives 510.
        /// </summary>
        public static short TotalMinutesShort(this TimeSpan timeSpan)
        {
            return (short)timeSpan.TotalMinutes;
        }
    }
}
