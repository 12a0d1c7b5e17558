/*
 * Holds one notice with up to three attachment names, publication and expiry times, and
 * read-status flags. The nullable bools keep "unknown" apart from false, and DataLettura stays
 * null until a read time is set.
 */
using System;

namespace UfficioWebMobileApp.ClientServerShared
{
    public class AvvisoDto
    {
        public long IDAvviso { get; set; }
        public long? IDAziWeb { get; set; }
        public string Oggetto { get; set; }
        public string Corpo { get; set; }
        public DateTime DataPubblicazione { get; set; }
        public DateTime DataScadenza { get; set; }
        public string NomeAllegato1 { get; set; }
        public string NomeAllegato2 { get; set; }
        public string NomeAllegato3 { get; set; }
        public bool? InEvidenza { get; set; }
        public bool? PresaVisione { get; set; }
        public DateTime? DataLettura { get; set; }
        public bool? PresaVisioneConfermata { get; set; }
        public String AziCognomeRagSoc { get; set; }
    }
}
