using System;

namespace Evbetra.UfficioWeb.MobileApp.Forms
{
    /// <summary>
    /// Command for to send authorization request for dipendente.
    /// </summary>
    public class ForwardRicAuthByDip
    {
        /// <summary>
        /// Leaves every member at its default: empty Guid, zero ids, null optionals; callers must
        /// fill them in.
        /// </summary>
        public ForwardRicAuthByDip()
        {
        }

        /// <summary>
        /// Nothing is checked here: the ids and the caller-supplied IDAuth are stored as given, and
        /// TipoPeriodo decides which of DataFine, OraInizio, OraFine and Qta matter.
        /// </summary>
        public ForwardRicAuthByDip(Guid iDAuth, long iDDipWeb, DateTime dataInizio, DateTime? dataFine, short? oraInizio, short? oraFine, short? qta, short tipoPeriodo, string iDPresCau, string note, Guid? leaveOfAbsenceId)
        {
            IDAuth = iDAuth;
            IDDipWeb = iDDipWeb;
            DataInizio = dataInizio;
            DataFine = dataFine;
            OraInizio = oraInizio;
            OraFine = oraFine;
            Qta = qta;
            TipoPeriodo = tipoPeriodo;
            IDPresCau = iDPresCau;
            Note = note;
            // Null when the request is not tied to a leave of absence.
            LeaveOfAbsenceId = leaveOfAbsenceId;
        }

        /// <summary>
        /// Database generated unique id.
        /// </summary>
        public Guid IDAuth { get; set; }
        /// <summary>
        /// Azienda dipendente id.
        /// </summary>
        public long IDDipWeb { get; set; }
        /// <summary>
        /// Data inizio.
        /// </summary>
        public DateTime DataInizio { get; set; }
        /// <summary>
        /// DataFine.
        /// </summary>
        public DateTime? DataFine { get; set; }
        /// <summary>
        /// Ora inizio.
        /// </summary>
        public short? OraInizio { get; set; }
        /// <summary>
        /// Ora fine.
        /// </summary>
        public short? OraFine { get; set; }
        /// <summary>
        /// Minuti.
        /// </summary>
        public short? Qta { get; set; }
        /// <summary>
        /// Tipo periodo.
        /// <see cref="UfficioWebMobileApp.ClientServerShared.TTipoPeriodo"/>
        /// </summary>
        public short TipoPeriodo { get; set; }
        /// <summary>
        /// Codice causale.
        /// </summary>
        public string IDPresCau { get; set; }
        /// <summary>
        /// Colonna note.
        /// </summary>
        public string Note { get; set; }
        /// <summary>
        /// Assenza per malattia figlio oppure per permessi legge 104 id.
        /// </summary>
        public Guid? LeaveOfAbsenceId { get; set; }
    }
}
