/*
 * Carries one accumulator record between client and server. It holds only auto-properties, so
 * nothing is computed, defaulted or checked here, and every value is whatever the code that fills
 * it sets. Most amounts are nullable decimals, and their variants with names such as Ap, HG and
 * Ric sit side by side without any link enforced between them.
 */
using System;

namespace UfficioWebMobileApp.ClientServerShared
{
    public class AccumuliGridsDto
    {
        public System.Guid IDAccumuloGridWeb
        {
            get;
            set;
        }

        public System.Guid IDGenConfigWeb
        {
            get;
            set;
        }

        public long IDDipWeb
        {
            get;
            set;
        }

        /// <summary>
        /// Anno is a short and Mese a byte, so Mese can hold 0–255 and Anno up to 32767. Nothing
        /// here checks either range or ties the two to AnnoMese, which is set on its own.
        /// </summary>
        public short Anno
        {
            get;
            set;
        }

        public byte Mese
        {
            get;
            set;
        }

        public int AnnoMese
        {
            get;
            set;
        }

        public string Descriz
        {
            get;
            set;
        }

        /// <summary>
        /// Each nullable amount keeps null apart from zero, so a reader must decide how a missing
        /// value counts. No property here is derived from another.
        /// </summary>
        public decimal? Totale
        {
            get;
            set;
        }

        public decimal? Limite
        {
            get;
            set;
        }

        public decimal? Residuo
        {
            get;
            set;
        }

        public decimal? ResiduoHG
        {
            get;
            set;
        }

        public bool? Forzato
        {
            get;
            set;
        }

        public decimal? LiquidatoPositivo
        {
            get;
            set;
        }

        public decimal? LiquidatoNegativo
        {
            get;
            set;
        }

        public decimal? TotaleAp
        {
            get;
            set;
        }

        public decimal? LimiteAp
        {
            get;
            set;
        }

        public decimal? ResiduoAp
        {
            get;
            set;
        }

        public decimal? ResiduoApHG
        {
            get;
            set;
        }

        public decimal? ResiduoRicOnlyAutHG
        {
            get;
            set;
        }

        public decimal? ResiduoRicAllHG
        {
            get;
            set;
        }

        /// <summary>
        /// This key is nullable while IDAccumuloGridWeb is not, so a record can exist without it.
        /// </summary>
        public System.Nullable<System.Guid> IDAccumuloGridPaghe
        {
            get;
            set;
        }

        public byte IDTipoAccumulatore
        {
            get;
            set;
        }

        public decimal? TotaleHG
        {
            get;
            set;
        }

        public decimal? LimiteHG
        {
            get;
            set;
        }

        public DateTime? DataUm
        {
            get;
            set;
        }

        /// <summary>
        /// These two compact auto-properties behave the same as the expanded ones above.
        /// </summary>
        public string CognomeNome { get; set; }
        public string TipoQuantitaValue { get; set; }
    }



   
}
