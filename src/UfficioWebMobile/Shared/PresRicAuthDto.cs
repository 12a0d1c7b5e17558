/*
 * Carries one record as plain auto-properties with no logic, validation or computed members, so
 * every value is exactly what the code that fills or deserializes it assigns. Non-nullable members
 * cannot signal absence: when unset they hold their type's default, while nullable members can be
 * null to mean not supplied.
 */
using System;

namespace UfficioWebMobile.Shared
{
    public class PresRicAuthDto
    {
        /// <summary>
        /// A non-nullable Guid: an unassigned instance keeps the Guid default rather than null, so
        /// code cannot tell unset from set by checking for null.
        /// </summary>
        public Guid IDAuth { get; set; }
        public long IDDipWeb { get; set; }
        /// <summary>
        /// DataInizio always holds a DateTime, DateTime.MinValue if never assigned, whereas
        /// DataFine may be null.
        /// </summary>
        public DateTime DataInizio { get; set; }
        public DateTime? DataFine { get; set; }
        public short? OraInizio { get; set; }
        public short? OraFine { get; set; }
        public string IDPresCau { get; set; }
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
        public short? Qta { get; set; }
        public string Attivita { get; set; }
        public string LuogoTrasferta { get; set; }
        /// <summary>
        /// A nullable bool, so it has three states: true, false, or null when not provided.
        /// </summary>
        public bool? FlagUtilizzoMP { get; set; }
        public short? FlagVittoAlloggio { get; set; }
        public int? IDPiano { get; set; }
        public int? IDServizio { get; set; }
        public long? IDDipWebVar { get; set; }
        public byte? ProgDip { get; set; }
        public byte? FlagMP { get; set; }
        public byte? Origine { get; set; }
        public string DipOrario { get; set; }
        public string DipOrarioVar { get; set; }
        public int IDAziPaghe { get; set; }
        public int IDDipPaghe { get; set; }
        public string Cognome { get; set; }
        public string Nome { get; set; }
        public string PresCauDescriz { get; set; }
        public string PresCauDescrizBreve { get; set; }
        public string TipoCau { get; set; }
        public byte? TipoTrasf { get; set; }
        public string RespRichiestaCognomeNome { get; set; }
        public string RespApprovazioneCognomeNome { get; set; }
        public string RespRevocaCognomeNome { get; set; }
        public string Periodo { get; set; }
        /// <summary>
        /// An int that cannot be null, unlike the short? flags above; it reads 0 when not assigned.
        /// </summary>
        public int FlagApprovata { get; set; }
        public Guid? LeaveOfAbsenceTypeId { get; set; }
        public string IDAuthExt { get; set; }
        public DateTime? DataRichiestaRevoca { get; set; }
    }
}
