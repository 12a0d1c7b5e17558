/*
 * Holds one record keyed by the Guid IDUffWeb and the long IDAziWeb and IDDipWeb, with name, code
 * and date fields. Nothing here validates or derives any value.
 */
using System;
using System.Collections.Generic;

namespace UfficioWebMobileApp.ClientServerShared
{
    public class DipDto 
    {
        public Guid IDUffWeb { get; set; }
        public long IDAziWeb { get; set; }
        public long IDDipWeb { get; set; }
        /// <summary>
        /// Unlike the long web IDs, these two are nullable ints and stay null when not supplied.
        /// </summary>
        public int? IDAziPaghe { get; set; }
        public int? IDDipPaghe { get; set; }
        public string CodFiscale { get; set; }
        public string Cognome { get; set; }
        public string Nome { get; set; }
        public string Sesso { get; set; }        
        public DateTime? NascitaData { get; set;}
        public DateTime? DataAss { get; set; }
        public DateTime? DataLic { get; set; }
        public string Mansione { get; set; }
        public string Foto { get; set; }
        public bool? WebLocked { get; set; }
        /// <summary>
        /// Defaults to null, not to an empty sequence, when never set.
        /// </summary>
        public IEnumerable<long> ListIDRespWeb { get; set; }
                
    }
}
