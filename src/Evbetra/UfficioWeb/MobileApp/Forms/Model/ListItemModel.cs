namespace Evbetra.UfficioWeb.MobileApp.Forms.Model
{
    /// <summary>
    /// A picker entry: an integer value with the text shown for it.
    /// </summary>
    public class ListItemModel
    {
        public ListItemModel(int value, string displayName)
        {
            Value = value;
            DisplayName = displayName;
        }

        public int Value { get; }

        public string DisplayName { get; }
    }
}
