using System;

namespace Evbetra.UfficioWeb.MobileApp.Forms
{
    #region AddPresGGRendTempo
    /// <summary>
    /// Command for to send Rimando tempo.
    /// </summary>
    public class AddPresGGRendTempo
    {
        /// <summary>
        /// IDRend is supplied by the caller rather than generated here; the same value is what
        /// UpdatePresGGRendTempo and DeletePresGGRendTempo later address.
        /// </summary>
        public AddPresGGRendTempo(System.Guid iDRend, long iDDipWeb, DateTime presGGData, string iDPresCau, short minuti, short minutiDa, short minutiA, string note, int tipoDestStr, long iDRespRichiesta)
        {
            IDRend = iDRend;
            IDDipWeb = iDDipWeb;
            PresGGData = presGGData;
            IDPresCau = iDPresCau;
            // Minuti and the MinutiDa to MinutiA range are stored independently, so nothing here
            // keeps them consistent with each other.
            Minuti = minuti;
            MinutiDa = minutiDa;
            MinutiA = minutiA;
            Note = note;
            // TipoDestStr is a plain int, so any value, even one outside TTipoDestStr, is passed
            // on.
            TipoDestStr = tipoDestStr;
            IDRespRichiesta = iDRespRichiesta;
        }

        /// <summary>
        /// Database generated unique id.
        /// </summary>
        public Guid IDRend { get; set; }
        /// <summary>
        /// Azienda dipendente id.
        /// </summary>
        public long IDDipWeb { get; set; }
        /// <summary>
        /// Data.
        /// </summary>
        public DateTime PresGGData { get; set; }
        /// <summary>
        /// Codice causale.
        /// </summary>
        public string IDPresCau { get; set; }
        /// <summary>
        /// Minuti recupero.
        /// </summary>
        public short Minuti { get; set; }
        /// <summary>
        /// Da ore / minuti.
        /// </summary>
        public short MinutiDa { get; set; }
        /// <summary>
        /// A ore / minuti.
        /// </summary>
        public short MinutiA { get; set; }
        /// <summary>
        /// Colonna note.
        /// </summary>
        public string Note { get; set; }
        /// <summary>
        /// <see cref="UfficioWebMobileApp.ClientServerShared.TTipoDestStr"/>
        /// </summary>
        public int TipoDestStr { get; set; }
        /// <summary>
        /// Id Responsabile.
        /// </summary>
        public long IDRespRichiesta { get; set; }
    }
    #endregion

    #region UpdatePresGGRendTempo
    /// <summary>
    /// Command for update Rimando tempo.
    /// </summary>
    public class UpdatePresGGRendTempo
    {
        /// <summary>
        /// Ctor.
        /// </summary>
        /// <param name="iDRend">Database generated unique id.</param>
        /// <param name="iDPresCau"><see cref="IDPresCau"/></param>
        /// <param name="minuti"><see cref="Minuti"/></param>
        /// <param name="minutiDa"><see cref="MinutiDa"/></param>
        /// <param name="minutiA"><see cref="MinutiA"/></param>
        /// <param name="note"><see cref="Note"/></param>
        /// <param name="tipoDestStr"><see cref="TipoDestStr"/></param>
        /// <param name="iDRespRichiesta"><see cref="IDRespRichiesta"/></param>
        public UpdatePresGGRendTempo(Guid iDRend, string iDPresCau, short minuti, short minutiDa, short minutiA, string note, int tipoDestStr, long iDRespRichiesta)
        {
            // Unlike the add command there is no IDDipWeb or PresGGData, so the entry is found by
            // IDRend alone and its date cannot change.
            IDRend = iDRend;
            IDPresCau = iDPresCau;
            Minuti = minuti;
            MinutiDa = minutiDa;
            MinutiA = minutiA;
            Note = note;
            TipoDestStr = tipoDestStr;
            // Every editable field is sent, so a caller updating one field must repeat the current
            // values of the others.
            IDRespRichiesta = iDRespRichiesta;
        }

        /// <summary>
        /// Database generated unique id.
        /// </summary>
        public Guid IDRend { get; set; }
        /// <summary>
        /// Codice causale.
        /// </summary>
        public string IDPresCau { get; set; }
        /// <summary>
        /// Minuti recupero.
        /// </summary>
        public short Minuti { get; set; }
        /// <summary>
        /// Da ore / minuti.
        /// </summary>
        public short MinutiDa { get; set; }
        /// <summary>
        /// A ore / minuti.
        /// </summary>
        public short MinutiA { get; set; }
        /// <summary>
        /// Colonna note.
        /// </summary>
        public string Note { get; set; }
        /// <summary>
        /// <see cref="UfficioWebMobileApp.ClientServerShared.TTipoDestStr"/>
        /// </summary>
        public int TipoDestStr { get; set; }
        /// <summary>
        /// Id Responsabile.
        /// </summary>
        public long IDRespRichiesta { get; set; }
    }
    #endregion

    #region DeletePresGGRendTempo
    /// <summary>
    /// Command for delete Rimando tempo.
    /// </summary>
    public class DeletePresGGRendTempo
    {
        /// <summary>
        /// Ctor.
        /// </summary>
        /// <param name="iDRend">Database generated unique id.</param>
        public DeletePresGGRendTempo(Guid iDRend)
        {
            // IDRend alone identifies the entry to remove.
            IDRend = iDRend;
        }

        /// <summary>
        /// Database generated unique id.
        /// </summary>
        public Guid IDRend { get; set; }
    }
    #endregion
}
