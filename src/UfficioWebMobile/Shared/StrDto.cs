/*
 * Holds one record as settable auto-properties with nothing computed or checked, so keeping
 * related values consistent is left to the code that builds or reads it.
 */
using System;

namespace UfficioWebMobile.Shared
{
    public class StrDto
    {
        /// <summary>
        /// IDDipWeb, PresGGData and Prog are non-nullable and default to 0 or DateTime.MinValue
        /// when unset, while most other members may be null.
        /// </summary>
        public long IDDipWeb { get; set; }
        public DateTime PresGGData { get; set; }
        public byte Prog { get; set; }
        public string IDPresCau { get; set; }
        public string IDPresCauFase { get; set; }
        /// <summary>
        /// MinutiDa, MinutiA and Minuti are independent short? values; nothing here keeps Minuti
        /// consistent with the other two.
        /// </summary>
        public short? MinutiDa { get; set; }
        public short? MinutiA { get; set; }
        public short? Minuti { get; set; }
        public string Note { get; set; }
        public DateTime? DataRichiesta { get; set; }
        public long? IDRespRichiesta { get; set; }
        public short? LivelloApprovazione { get; set; }
        public DateTime? DataApprovazione { get; set; }
        public long? IDRespApprovazione { get; set; }
        public string NoteApprovazione { get; set; }
        public short? FlagRevocata { get; set; }
        public DateTime? DataRevoca { get; set; }
        public long? IDRespRevoca { get; set; }
        public string NoteRevoca { get; set; }
        public DateTime? DataImportazione { get; set; }
        public short? FlagImportata { get; set; }
        public short? FlagCompilazione { get; set; }
        public int? IDAtt { get; set; }
        public int? IDLuogoLav { get; set; }
        public byte? Origine { get; set; }
        public int? IDTipoAtt { get; set; }
        public short? MinProg { get; set; }
        public short? MinCons { get; set; }
        public short? MinStr { get; set; }
        public Guid? IDAuth { get; set; }
        public long? IDAziWeb { get; set; }
        public short? MinRic { get; set; }
        public Guid? IDTaskGGDip { get; set; }
        /// <summary>
        /// TipoDestStr and FlagApprovata cannot be null and read 0 when unassigned.
        /// </summary>
        public byte TipoDestStr { get; set; }
        public int FlagApprovata { get; set; }
    }
}
