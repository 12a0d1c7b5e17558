using System;

namespace Evbetra.UfficioWeb.MobileApp.Forms.Dto.TaskTipoAtt
{
    /// <summary>
    /// Value saved on a task for one additional-information field: free text in Value, or a chosen
    /// source in IDTipoAttInfoSource.
    /// </summary>
    public class TaskValuesDto
    {
        public int IDTipoAttInfo { get; set; }
        public string TipoAttInfoDescriz { get; set; }
        public Guid? IDTipoAttInfoSource { get; set; }
        public string TipoAttInfoSourceDescriz { get; set; }
        public string Value { get; set; }
    }
}
