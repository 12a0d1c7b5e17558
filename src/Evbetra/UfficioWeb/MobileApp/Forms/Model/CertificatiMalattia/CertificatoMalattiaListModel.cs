/*
 * Builds the display strings and visibility flags of one certificate row from its raw values. The
 * period text decides which of the period and insertion-date lines shows: exactly one of
 * IsPeriodVisible and IsInsertDateDescriptionVisible is true.
 */
using System;

using Evbetra.UfficioWeb.MobileApp.Forms.Resources;

namespace Evbetra.UfficioWeb.MobileApp.Forms.Model.CertificatiMalattia
{
    public class CertificatoMalattiaListModel
    {
        public CertificatoMalattiaListModel(Guid id, DateTime? startDate, DateTime? endDate, DateTime insertDate, int protocolNo, string note, string nomeAllegato)
        {
            ID = id;
            StartDate = startDate;
            EndDate = endDate;
            ProtocolNo = protocolNo;
            Note = note;
            NomeAllegato = nomeAllegato;
            // Without a start date PeriodDescription stays null; an end date alone is ignored.
            if (StartDate != null)
            {
                if (EndDate != null)
                {
                    // Compares full DateTime values, so the same day with different times still
                    // gives the 'start-end' form.
                    if (StartDate != EndDate)
                    {
                        PeriodDescription = StartDate.Value.ToShortDateString() + "-" + EndDate.Value.ToShortDateString();
                    }
                    else
                    {
                        PeriodDescription = StartDate.Value.ToShortDateString();
                    }

                }
                else
                {
                    PeriodDescription = StartDate.Value.ToShortDateString();
                }
            }
            IsPeriodVisible = !string.IsNullOrWhiteSpace(PeriodDescription);
            ProtocolNoDescription = $"{LangRes.Protocol}: {ProtocolNo}";
            // The insertion date is kept only in this text, as short date and short time, and has
            // no property of its own.
            InsertDateDescription = LangRes.Inserted + ": " + insertDate.ToShortDateString() + " " + insertDate.ToShortTimeString();
            // Inverse of IsPeriodVisible, so the insertion line shows only when there is no
            // period.
            IsInsertDateDescriptionVisible = string.IsNullOrWhiteSpace(PeriodDescription);
            IsNoteVisible = !string.IsNullOrWhiteSpace(Note);
            IsAllegatoVisible = !string.IsNullOrWhiteSpace(NomeAllegato);
        }

        public Guid ID { get; set; }
        public DateTime? StartDate { get; set; }
        public DateTime? EndDate { get; set; }
        public string PeriodDescription { get; set; }
        public bool IsPeriodVisible { get; set; }
        public string InsertDateDescription { get; set; }
        public bool IsInsertDateDescriptionVisible { get; set; }
        public int ProtocolNo { get; set; }
        public string ProtocolNoDescription { get; set; }
        public string Note { get; set; }
        public bool IsNoteVisible { get; set; }
        public string NomeAllegato { get; set; }
        public bool IsAllegatoVisible { get; set; }
    }
}
