using System;

namespace Evbetra.UfficioWeb.MobileApp.Forms.Model
{
    /// <summary>
    /// One day card of the agenda. Each line is shown only when its description has text; the
    /// descriptions start empty so that callers can append to them.
    /// </summary>
    public class CalendarDayItem
    {
        public CalendarDayItem(DateTime date)
        {
            Date = date.Date;
        }

        public DateTime Date { get; }
        public string DateDescription => Date.ToString("dddd") + " " + Date.ToShortDateString();
        public string OreTEODescription { get; set; }
        public System.Drawing.Color BackgroundColor { get; set; } = System.Drawing.Color.White;

        public string RicAuthDescription { get; set; } = string.Empty;
        public bool IsRicAuthVisible => !string.IsNullOrWhiteSpace(RicAuthDescription);
        public string ActDescription { get; set; } = string.Empty;
        public bool IsActVisible => !string.IsNullOrWhiteSpace(ActDescription);
        public string RendTempoStrDescription { get; set; } = string.Empty;
        public bool IsRendTempoStrVisible => !string.IsNullOrWhiteSpace(RendTempoStrDescription);
        public string RendTempoIndDescription { get; set; } = string.Empty;
        public bool IsRendTempoIndVisible => !string.IsNullOrWhiteSpace(RendTempoIndDescription);
        public string TaskDipDescription { get; set; } = string.Empty;
        public bool IsTaskDipVisible => !string.IsNullOrWhiteSpace(TaskDipDescription);
        public string TaskGGDipDescription { get; set; } = string.Empty;
        public bool IsTaskGGDipVisible => !string.IsNullOrWhiteSpace(TaskGGDipDescription);

        /// <summary>
        /// Gives a day without any line the height of one line, so that it stays easy to tap.
        /// </summary>
        public double WhiteSpaceHeight => IsRicAuthVisible || IsActVisible || IsRendTempoStrVisible
            || IsRendTempoIndVisible || IsTaskDipVisible || IsTaskGGDipVisible ? 0 : 20;
    }
}
