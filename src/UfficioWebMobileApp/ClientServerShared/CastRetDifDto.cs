/*
 * Carries one row of day- or hour-based quantities. TipoQta decides which set of G_ or H_ values
 * the computed Totale, Goduto and Residuo read, and null counts as zero in those sums.
 */
using System;

namespace UfficioWebMobileApp.ClientServerShared
{
    public class CastRetDifDto
    {
		public long IDDipWeb { get; set; }
		public int Anno { get; set; }
		public int Mese { get; set; }
		public string Descriz { get; set; }

		public int TipoRetDif { get; set; }
		public byte AppOrigine { get; set; }

		public short? ProgCed { get; set; }

		public string TipoQta { get; set; }
		public decimal? G_Spett { get; set; }
		public decimal? H_Spett { get; set; }
		public decimal? G_ResiduoAP { get; set; }
		public decimal? H_ResiduoAP { get; set; }
		public decimal? G_Maturato { get; set; }
		public decimal? H_Maturato { get; set; }
		public decimal? G_Residuo { get; set; }
		public decimal? H_Residuo { get; set; }
		public decimal? G_Goduto { get; set; }
		public decimal? H_Goduto { get; set; }
		public DateTime? DataPubblicazione { get; set; }

		/// <summary>
		/// For example, TipoQta "G" with G_ResiduoAP 2 and G_Spett 5 gives 7. Any other TipoQta,
		/// including null or lowercase "g", reads the H_ fields instead.
		/// </summary>
		public decimal Totale
        {
            get
            {
				if (TipoQta == "G") return (G_ResiduoAP??0) + (G_Spett??0);
				return (H_ResiduoAP??0) + (H_Spett??0);
			}
        }


		public decimal Goduto
		{
			get
			{
				if (TipoQta == "G") return G_Goduto??0;
				return H_Goduto??0;
			}
		}

		/// <summary>
		/// Recomputed on each read and can go below zero. For example, Totale 7 and Goduto 9 give
		/// -2.
		/// </summary>
		public decimal Residuo
        {
            get
            {
				return Totale - Goduto;
			}
        }

	

	}
}
