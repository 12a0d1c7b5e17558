/*
 * Holds display values for one day or hour quantity, with a label picked from TipoQta.
 */
using System;
using UfficioWebMobileApp.ClientServerShared;

namespace UfficioWebMobileApp.Forms
{
    public class CastRetDif
    {
        public int TipoRetDif { get; set; }
        public String TipoQta { get; set; }
        public decimal Totale { get; set; }
        public decimal Goduto { get; set; }
        public decimal Residuo { get; set; }

        public CastRetDif()
        {

        }
        /// <summary>
        /// The check is case-sensitive: only "G" gives "giorni", and every other value, including
        /// null, gives "ore".
        /// </summary>
        public String TipoQtaString
        {

            get {
                if (TipoQta == "G") return "giorni";
                return "ore";
            }
        }
    }
}
