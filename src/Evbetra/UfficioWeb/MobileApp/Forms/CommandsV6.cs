using System;

namespace Evbetra.UfficioWeb.MobileApp.Forms
{
    #region UndoRicAuthByDip
    /// <summary>
    /// Command for to undo delete presenza authorization for dipendente.
    /// </summary>
    public class UndoRicAuthByDip
    {
        /// <summary>
        /// Azienda dipendente id.
        /// </summary>
        public long IDDipWeb { get; set; }
        /// <summary>
        /// Database generated unique id.
        /// </summary>
        public Guid IDAuth { get; set; }
        /// <summary>
        /// Command unique id.
        /// </summary>
        public Guid CommandId { get; set; }
        /// <summary>
        /// Ctor.
        /// </summary>
        /// <param name="iDDipWeb"><see cref="IDDipWeb"/></param>
        /// <param name="iDAuth"><see cref="IDAuth"/></param>
        public UndoRicAuthByDip(long iDDipWeb, Guid iDAuth)
        {
            IDDipWeb = iDDipWeb;
            IDAuth = iDAuth;
            // A fresh id per instance, so two commands for the same IDAuth still carry distinct
            // CommandId values.
            CommandId = Guid.NewGuid();
        }
    }
    #endregion

    #region GetRicAuthPresCauForDip
    /// <summary>
    /// Command for return causali for asks authorizations to dipendenti.
    /// </summary>
    public class GetRicAuthPresCauForDip
    {
        /// <summary>
        /// Azienda dipendente id.
        /// </summary>
        public long IDDipWeb { get; set; }
        /// <summary>
        /// Ctor.
        /// </summary>
        /// <param name="iDDipWeb"><see cref="IDDipWeb"/></param>
        public GetRicAuthPresCauForDip(long iDDipWeb)
        {
            // Only the dipendente id is carried; which causali come back is decided by whoever
            // handles the command.
            IDDipWeb = iDDipWeb;
        }
    }
    #endregion

    #region Rimandi tempi

    #region GetRendTempoStrPresCauByDip
    /// <summary>
    /// Command for return causali for send rimando tempo struttura.
    /// </summary>
    public class GetRendTempoStrPresCauByDip
    {
        /// <summary>
        /// Azienda dipendente id.
        /// </summary>
        public long IDDipWeb { get; set; }
        /// <summary>
        /// Ctor.
        /// </summary>
        /// <param name="iDDipWeb"><see cref="IDDipWeb"/></param>
        public GetRendTempoStrPresCauByDip(long iDDipWeb)
        {
            // Same shape as the individuale variant, but this one has no parameterless ctor.
            IDDipWeb = iDDipWeb;
        }
    }
    #endregion

    #region GetRendTempoIndPresCauByDip
    /// <summary>
    /// Command for return causali for send rimando tempo individuale.
    /// </summary>
    public class GetRendTempoIndPresCauByDip
    {
        /// <summary>
        /// Azienda dipendente id.
        /// </summary>
        public long IDDipWeb { get; set; }
        /// <summary>
        /// Ctor.
        /// </summary>
        public GetRendTempoIndPresCauByDip()
        {

        }
        /// <summary>
        /// Ctor.
        /// </summary>
        /// <param name="iDDipWeb"><see cref="IDDipWeb"/></param>
        public GetRendTempoIndPresCauByDip(long iDDipWeb)
        {
            IDDipWeb = iDDipWeb;
        }
    }
    #endregion

    #region GetRendTempoStrPresCau
    /// <summary>
    /// Command for return causali for send rimando tempo struttura.
    /// </summary>
    public class GetRendTempoStrPresCau
    {
        /// <summary>
        /// Ctor.
        /// </summary>
        public GetRendTempoStrPresCau()
        {

        }
    }
    #endregion

    #region GetRendTempoIndPresCau
    /// <summary>
    /// Command for return causali for send rimando tempo individuale.
    /// </summary>
    public class GetRendTempoIndPresCau
    {
        /// <summary>
        /// Ctor.
        /// </summary>
        public GetRendTempoIndPresCau()
        {

        }
    }
    #endregion
    #endregion

    #region GetDipRicAuth
    /// <summary>
    /// Command for query presenza authorization requests for a date range.
    /// </summary>
    public class GetDipRicAuth
    {
        /// <summary>
        /// Azienda dipendente id.
        /// </summary>
        public long IDDipWeb { get; set; }
        /// <summary>
        /// From date.
        /// </summary>
        public DateTime DtFrom { get; set; }
        /// <summary>
        /// To date.
        /// </summary>
        public DateTime DtTo { get; set; }
        /// <summary>
        /// Ctor.
        /// </summary>
        /// <param name="idDipWeb"><see cref="IDDipWeb"/></param>
        /// <param name="dtFrom"><see cref="DtFrom"/></param>
        /// <param name="dtTo"><see cref="DtTo"/></param>
        public GetDipRicAuth(long idDipWeb, DateTime dtFrom, DateTime dtTo)
        {
            // Values are stored as given; DtFrom is not checked against DtTo, so an inverted range
            // reaches the receiver unchanged.
            IDDipWeb = idDipWeb;
            DtFrom = dtFrom;
            DtTo = dtTo;
        }
    }
    #endregion

    #region GetPresGGRendTempoStrByDip
    /// <summary>
    /// Command for query rimando tempo struttura for a date range.
    /// </summary>
    public class GetPresGGRendTempoStrByDip
    {
        /// <summary>
        /// Azienda dipendente id.
        /// </summary>
        public long IDDipWeb { get; set; }
        /// <summary>
        /// From date.
        /// </summary>
        public DateTime DtFrom { get; set; }
        /// <summary>
        /// To date.
        /// </summary>
        public DateTime DtTo { get; set; }
        /// <summary>
        /// Ctor.
        /// </summary>
        public GetPresGGRendTempoStrByDip()
        {
        }
    }
    #endregion

    #region GetPresGGRendTempoIndByDip
    /// <summary>
    /// Command for query rimando tempo individuale for a date range.
    /// </summary>
    public class GetPresGGRendTempoIndByDip
    {
        /// <summary>
        /// Azienda dipendente id.
        /// </summary>
        public long IDDipWeb { get; set; }
        /// <summary>
        /// From date.
        /// </summary>
        public DateTime DtFrom { get; set; }
        /// <summary>
        /// To date.
        /// </summary>
        public DateTime DtTo { get; set; }
        /// <summary>
        /// Ctor.
        /// </summary>
        public GetPresGGRendTempoIndByDip()
        {
        }
    }
    #endregion

    #region GetPresCartWebGGByDip
    /// <summary>
    /// Command for query cartolini for a date range.
    /// </summary>
    public class GetPresCartWebGGByDip
    {
        /// <summary>
        /// Azienda dipendente id.
        /// </summary>
        public long IDDipWeb { get; set; }
        /// <summary>
        /// From date.
        /// </summary>
        public DateTime DtFrom { get; set; }
        /// <summary>
        /// To date.
        /// </summary>
        public DateTime DtTo { get; set; }
        /// <summary>
        /// Ctor.
        /// </summary>
        /// <param name="idDipWeb"><see cref="IDDipWeb"/></param>
        /// <param name="dtFrom"><see cref="DtFrom"/></param>
        /// <param name="dtTo"><see cref="DtTo"/></param>
        public GetPresCartWebGGByDip(long idDipWeb, DateTime dtFrom, DateTime dtTo)
        {
            // Values are stored as given; DtFrom is not checked against DtTo.
            IDDipWeb = idDipWeb;
            DtFrom = dtFrom;
            DtTo = dtTo;
        }
    }
    #endregion
}
