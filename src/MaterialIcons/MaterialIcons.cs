namespace MaterialIcons
{
    /// <summary>
    /// Icon glyphs of the Material Icons font, read like Glyphicons.FontGlyphicons. MIglass, the
    /// NFC clock-in button, holds the code point of that font's "nfc" icon.
    /// </summary>
    public class MaterialIcons
    {
        public static string MIglass = "\ue1bb";
    }
}
