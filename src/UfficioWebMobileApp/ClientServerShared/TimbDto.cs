/*
 * Holds one Timb record as auto-properties only. It has IDs, the moment split into six strings
 * from Anno to Secondi, text fields such as Verso and Causale, an optional position, approval
 * fields, and the local markers LocalID, Pushed and IsManual. Nothing parses or checks any field.
 */
using System;

namespace UfficioWebMobileApp.ClientServerShared
{
    public class TimbDto
    {
        /// <summary>
        /// A Guid, so it reads Guid.Empty until assigned; nothing here generates one.
        /// </summary>
        public Guid LocalID
        {
            get;
            set;
        }

        /// <summary>
        /// Defaults to false for a new instance.
        /// </summary>
        public bool Pushed
        {
            get; set;
        }

        public long IDDipWeb
        {
            get; set;
        }
        public int IDTransaz
        {
            get;
            set;
        }
        public string Verso
        {
            get;
            set;
        }
        public string Terminale
        {
            get;
            set;
        }
        /// <summary>
        /// Giorno, Mese, Anno, Ore, Minuti and Secondi are independent strings. No format, padding
        /// or range is enforced, and they are not tied to DataInput.
        /// </summary>
        public string Giorno
        {
            get;
            set;
        }
        public string Mese
        {
            get;
            set;
        }
        public string Anno
        {
            get;
            set;
        }
        public string Ore
        {
            get;
            set;
        }
        public string Minuti
        {
            get;
            set;
        }
        public string Secondi
        {
            get;
            set;
        }
        public string Causale
        {
            get;
            set;
        }
        public string Provenienza
        {
            get;
            set;
        }
        public int? IDAziPaghe
        {
            get;
            set;
        }
        public int? IDDipPaghe
        {
            get;
            set;
        }
        public DateTime? DataInput
        {
            get;
            set;
        }
        public short? LivelloApprovazione
        {
            get;
            set;
        }
        public DateTime? DataApprovazione
        {
            get;
            set;
        }
        /// <summary>
        /// Both are decimal? and null when not set; one can be set without the other.
        /// </summary>
        public decimal? Latitude
        {
            get;
            set;
        }
        public decimal? Longitude
        {
            get;
            set;
        }
        public string Tag
        {
            get;
            set;
        }
        public string Annotazioni
        {
            get;
            set;
        }
        /// <summary>
        /// Nullable here, although DipDto declares IDAziWeb as a plain long.
        /// </summary>
        public long? IDAziWeb
        {
            get;
            set;
        }
        public int? IDLuogoLav
        {
            get;
            set;
        }
        public string LuogoLavDenominazione
        {
            get;
            set;
        }
        /// <summary>
        /// Defaults to false unless set.
        /// </summary>
        public bool IsManual
        {
            get; 
            set;
        }


    }
}
