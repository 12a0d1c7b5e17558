/*
 * Defines a fixed set of five period kinds with ids 0 to 4 and literal names, exposed as shared
 * static instances and as a list.
 */
using System.Collections.Generic;

namespace Evbetra.UfficioWeb.MobileApp.Forms.Model
{
	public class TipoPeriodoModel
	{
		public static TipoPeriodoModel AlcuneOre = new TipoPeriodoModel(0, "Alcune Ore");
		public static TipoPeriodoModel Mattino = new TipoPeriodoModel(1, "Mattino");
		public static TipoPeriodoModel Pomeriggio = new TipoPeriodoModel(2, "Pomeriggio");
		public static TipoPeriodoModel InteraGiornata = new TipoPeriodoModel(3, "Intera Giornata");
		public static TipoPeriodoModel PiuGiornate = new TipoPeriodoModel(4, "Più giornate");

		public TipoPeriodoModel(short id, string name)
		{
			Id = id;
			Name = name;
		}

		public short Id { get; set; }
		public string Name { get; set; }

		/// <summary>
		/// Returns a new list on each call, but it holds the same shared static instances, in id
		/// order.
		/// </summary>
		public static IEnumerable<TipoPeriodoModel> GetAll()
		{
			return new List<TipoPeriodoModel>()
			{
				AlcuneOre,
				Mattino,
				Pomeriggio,
				InteraGiornata,
				PiuGiornate
			};
		}
	}
}
