/*
 * Declares data shapes for TaskGGDip records and their value rows: add and update requests, read
 * results, a mobile view with its update form, and the activity type, template and info source
 * entries. None has logic. Records link only through shared key names: IDTaskGGDip joins a
 * TaskGGDip to its value rows, and IDTipoAttInfo with IDTipoAttInfoSource joins values, templates
 * and sources. Minute counts are int in the add and update requests but short in the read and
 * mobile classes.
 */
using System;

namespace UfficioWebMobileApp.ClientServerShared
{
    public class AddTaskGGDipDto
    {
        /// <summary>
        /// Nullable here, so a request may omit it. The read DTOs always carry a Guid, which is
        /// Guid.Empty if unset.
        /// </summary>
        public Guid? IDTaskGGDip { get; set; }
        public long IDDipWeb { get; set; }
        public DateTime GGData { get; set; }

        public long IDAziWeb { get; set; }
        public int IDTipoAtt { get; set; }
        /// <summary>
        /// These are plain ints. A value above 32767, such as 40000 minutes, will not fit the short
        /// MinCons and MinStr of TaskGGDipDto.
        /// </summary>
        public int MinCons { get; set; }
        public int MinStr { get; set; }
        public int TipoDestStr { get; set; }
        public string Note { get; set; }
        public Guid? IDTask { get; set; }
        public string IDTaskGGDipExt { get; set; }        
    }

    public class AddTaskGGDipValuesDto
    {
        /// <summary>
        /// Non-nullable, so an unset value is Guid.Empty.
        /// </summary>
        public Guid IDTaskGGDipValues { get; set; }
        public Guid IDTaskGGDip { get; set; }
        public int IDTipoAttInfo { get; set; }
        public Guid? IDTipoAttInfoSource { get; set; }
        public string Value { get; set; }
    }

    public class AziTipoAttivitaDto
    {
        public long IDAziWeb { get; set; }
        public int IDTipoAtt { get; set; }
        public string Descriz { get; set; }
        public string Codice { get; set; }
        public string Note { get; set; }
        /// <summary>
        /// FlagAttivo is a byte here but a bool in AziTipoAttivitaInfoSourceDto, so the two need
        /// different tests.
        /// </summary>
        public byte FlagAttivo { get; set; }
        public int? IDTipoAttPadre { get; set; }
        
    }

    public class AziTipoAttivitaInfoSourceDto
    {
        public Guid IDTipoAttInfoSource { get; set; }
        public int IDTipoAttInfo { get; set; }
        public string Descriz { get; set; }
        public string Codice { get; set; }
        public bool FlagAttivo { get; set; }
        //Campi RO per Sync
        public long? IDAziWeb { get; set; }
        public int? IDTipoAtt { get; set; }
    }

    public class AziTipoAttivitaTemplateDto 
    {
        public Guid IDTipoAttTemplate { get; set; }
        public long IDAziWeb { get; set; }
        public int IDTipoAtt { get; set; }
        public int IDTipoAttInfo { get; set; }
        public string TipoAttInfoDescriz { get; set; }
        public byte TipoAttInfoValueType { get; set; }
        /// <summary>
        /// A Guid?, the same type as IDTipoAttInfoSource in the value DTOs; null when no default is
        /// set.
        /// </summary>
        public Guid? DefaultValue { get; set; }
        public bool IsRequired { get; set; }
        public byte RendContMode { get; set; }
    }

    public class TaskDipDto
    {
        public Guid Id { get; set; }
        public Guid IDTask { get; set; }

        public int TaskIDTipoAtt { get; set; }
        public string TaskTipoAttDescriz { get; set; }
        public DateTime? TaskDataInizio { get; set; }
        public DateTime? TaskDataFine { get; set; }

        public string TaskDescriz { get; set; }
        public string TaskTipoAttExtendedDescriz { get; set; }
        public string TaskNote { get; set; }

        public long IDDipWeb { get; set; }
        public string CognomeNome { get; set; }

        /// <summary>
        /// MinProg and OreProg are separate properties, and nothing here derives one from the
        /// other, so each must be filled on its own.
        /// </summary>
        public int MinProg { get; set; }        
        public string OreProg { get; set; }
    }
    public class TaskGGDipDto
    {
        public Guid IDTaskGGDip { get; set; }
        public long IDDipWeb { get; set; }
        public string CognomeNome { get; set; }
        public DateTime GGData { get; set; }

        public long IDAziWeb { get; set; }
        public int IDTipoAtt { get; set; }
        public string TipoAttDescriz { get; set; }

        public string TipoAttExtendedDescriz { get; set; }
        
        /// <summary>
        /// Each minute count sits beside its own Ore string (MinCons with OreCons, and so on). The
        /// class keeps no link between them.
        /// </summary>
        public short MinProg { get; set; }
        public short MinCons { get; set; }
        public short MinStr { get; set; }
        public string OreProg { get; set; }
        public string OreCons { get; set; }
        public string OreStr { get; set; }        

        public string Note { get; set; }
        public Guid? IDTask { get; set; }

        
    }

    public class TaskGGDipValuesDto
    {
        public Guid IDTaskGGDipValues { get; set; }
        public Guid IDTaskGGDip { get; set; }
        public int IDTipoAttInfo { get; set; }
        public string TipoAttInfoDescriz { get; set; }
        public Guid? IDTipoAttInfoSource { get; set; }
        public string TipoAttInfoSourceDescriz { get; set; }
        public string Value { get; set; }
    }

    public class TaskMobileDto
    {
        public long IDAziWeb { get; set; }
        public Guid IDTask { get; set; }
        public long IDDipWeb { get; set; }
        public DateTime GGData { get; set; }
        public short MinProg { get; set; }
        public short MinCons { get; set; }
        public Guid IDTaskGGDip { get; set; }
        /// <summary>
        /// Version is a byte[] and ServerVersion is a string; TaskMobileUpdateDto carries only the
        /// string form.
        /// </summary>
        public byte[] Version { get; set; }
        public string Descriz { get; set; }
        public DateTime? DataInizio { get; set; }
        public DateTime? DataFine { get; set; }

        public int IDTipoAtt { get; set; }
        public string TipoAttDescriz { get; set; }
        
        public int IDAtt { get; set; }
        public string AttDescriz { get; set; }
        /// <summary>
        /// IDAtt and IDLuogoLav are non-nullable ints, so absent values read as 0.
        /// </summary>
        public int IDLuogoLav { get; set; }
        public string LuogoLavDenominazione { get; set; }
        /// <summary>
        /// Quantities are strings here while MinProg and MinCons are shorts; this class does no
        /// conversion between them.
        /// </summary>
        public string QtaProg { get; set; }
        public string QtaCons { get; set; }
        public string Note { get; set; }
        public string ServerVersion { get; set; }
    }

    public class TaskMobileUpdateDto
    {
        /// <summary>
        /// Holds only the key, MinCons and ServerVersion, with the same names and types as in
        /// TaskMobileDto.
        /// </summary>
        public Guid IDTaskGGDip { get; set; }
        public short MinCons { get; set; }
        public string ServerVersion { get; set; }
    }

    /// <summary>
    /// IDDipWeb, GGData, IDAziWeb, IDTipoAtt and IDTask from AddTaskGGDipDto are absent, so they
    /// are not part of this form.
    /// </summary>
    public class UpdateTaskGGDipDto
    {
        public Guid? IDTaskGGDip { get; set; }        
        public int MinCons { get; set; }
        public int MinStr { get; set; }
        public int TipoDestStr { get; set; }
        public string Note { get; set; }
        
        public string IDTaskGGDipExt { get; set; }
    }

    /// <summary>
    /// Lacks IDTaskGGDip and IDTipoAttInfo; only the source and Value accompany the key.
    /// </summary>
    public class UpdateTaskGGDipValuesDto
    {
        public Guid IDTaskGGDipValues { get; set; }
        public Guid? IDTipoAttInfoSource { get; set; }
        public string Value { get; set; }
    }
}
