/*
 * Describes one day's task entry, deriving hour captions, visibility flags and an icon on each
 * read from its stored values.
 */
using System;

using Evbetra.UfficioWeb.MobileApp.Forms.MvvmFramework;


namespace Evbetra.UfficioWeb.MobileApp.Forms.Model.TaskTipoAtt
{
    public class TaskGGDipModel
    {
        public TaskGGDipModel()
        {
        }

        public Guid? IDTaskGGDip { get; set; }
        public string TipoAttDescriz { get; set; }
        public string OreCons { get; set; }
        /// <summary>
        /// OreCons '2' gives 'C2h' and OreStr '1' gives 'S1h'; blank input gives an empty caption
        /// and hides it.
        /// </summary>
        public string OreConsDescription { get { return string.IsNullOrWhiteSpace(OreCons) ? string.Empty : "C" + OreCons + "h"; } }
        public bool IsOreConsVisible { get { return !string.IsNullOrWhiteSpace(OreConsDescription); } }
        public string OreStr { get; set; }
        public string OreStrDescription { get { return string.IsNullOrWhiteSpace(OreStr) ? string.Empty : "S" + OreStr + "h"; } }
        public bool IsOreStrVisible { get { return !string.IsNullOrWhiteSpace(OreStrDescription); } }
        public string TaskGGDipValuesDescription { get; set; }
        public bool IsTaskGGDipValuesVisible { get { return !string.IsNullOrEmpty(TaskGGDipValuesDescription); } }
        public string Note { get; set; }
        /// <summary>
        /// Uses IsNullOrEmpty, so a whitespace-only Note still shows.
        /// </summary>
        public bool IsNoteVisible { get { return !string.IsNullOrEmpty(Note); } }
        public Guid? IDTask { get; set; }
        /// <summary>
        /// Plus-sign glyph while IDTaskGGDip is null, clock glyph once it has a value.
        /// </summary>
        public string IconLblTxt { get { return IDTaskGGDip == null ? Glyphicons.FontGlyphicons.GIplus_sign : Glyphicons.FontGlyphicons.GIclock; } }
    }
}
