/*
 * Turns a link's texts and optional icon bytes into a list row; the constructor decides once
 * whether the custom or the default icon is visible.
 */
using System.IO;

using Xamarin.Forms;

namespace Evbetra.UfficioWeb.MobileApp.Forms.Model
{
    /// <summary>
    /// Row of the other-applications list; without an icon the default globe glyph is shown.
    /// </summary>
    public class ExternalLinkModel
    {
        public ExternalLinkModel(string displayText, string url, string notes, byte[] icon)
        {
            DisplayText = displayText;
            Url = url;
            Notes = notes;
            // An empty array counts as no icon, so IconImageSource stays null and
            // IsDefaultIconVisible is true.
            if (icon != null && icon.Length > 0)
            {
                // Each run of the lambda wraps the same array in a fresh MemoryStream, so the
                // image can be read more than once.
                IconImageSource = ImageSource.FromStream(() => new MemoryStream(icon));
            }
        }

        public string DisplayText { get; }
        public string Url { get; }
        public string Notes { get; }
        public bool IsNotesVisible => !string.IsNullOrWhiteSpace(Notes);
        public ImageSource IconImageSource { get; }
        public bool IsCustomIconVisible => IconImageSource != null;
        public bool IsDefaultIconVisible => !IsCustomIconVisible;
    }
}
