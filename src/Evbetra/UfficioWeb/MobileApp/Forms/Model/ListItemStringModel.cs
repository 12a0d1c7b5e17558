/*
 * Holds a row whose Value and DisplayName are fixed by the constructor; Notes and IconText can be
 * set afterwards and stay null until then.
 */
namespace Evbetra.UfficioWeb.MobileApp.Forms.Model
{
    /// <summary>
    /// Pickable row identified by a text code.
    /// </summary>
    public class ListItemStringModel
    {
        public ListItemStringModel(string value, string displayName)
        {
            Value = value;
            DisplayName = displayName;
        }

        public string Value { get; }
        public string DisplayName { get; }
        public string Notes { get; set; }
        public string IconText { get; set; }
    }
}
