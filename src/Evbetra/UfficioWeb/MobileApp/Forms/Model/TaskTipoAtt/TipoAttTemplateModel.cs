/*
 * Holds one TipoAttInfo field: its label, entered value, required, value-type and enabled flags, a
 * list of source entries and a single source entry.
 */
using System.Collections.Generic;

namespace Evbetra.UfficioWeb.MobileApp.Forms.Model.TaskTipoAtt
{
    public class TipoAttTemplateModel
    {
        public int IDTipoAttInfo { get; set; }
        public string TipoAttInfoDescriz { get; set; }
        public string Value { get; set; }
        public bool IsRequired { get; set; }
        public bool IsValueType { get; set; }
        public bool IsEnabled { get; set; }
        public IEnumerable<TipoAttInfoSourceModel> TipoAttInfoSourceList { get; set; }
        public TipoAttInfoSourceModel TipoAttInfoSource { get; set; }
    }
}
