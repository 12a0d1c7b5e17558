/*
 * Holds an editable certificate's id, required start and end dates, and optional protocol number
 * and note.
 */
using System;

namespace Evbetra.UfficioWeb.MobileApp.Forms.Model.CertificatiMalattia
{
    public class CertificatoMalattiaModel
    {
        public CertificatoMalattiaModel(Guid id, DateTime startDate, DateTime endDate)
        {
            ID = id;
            StartDate = startDate;
            EndDate = endDate;
        }

        public Guid? ID { get; set; }
        public DateTime StartDate { get; set; }
        public DateTime EndDate { get; set; }
        /// <summary>
        /// ProtocolNo and Note are not set by the constructor and start as null.
        /// </summary>
        public int? ProtocolNo { get; set; }
        public string Note { get; set; }
    }
}
