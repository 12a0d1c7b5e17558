namespace Evbetra.UfficioWeb.MobileApp.Forms
{
    /// <summary>
    /// Command for query presenza for badge system.
    /// </summary>
    public class GetPresGGAutStrByDip
    {
        /// <summary>
        /// Anno.
        /// </summary>
        public int Year { get; set; }
        /// <summary>
        /// Mese.
        /// </summary>
        public int Month { get; set; }
        /// <summary>
        /// Azienda dipendente id.
        /// </summary>
        public long IDDipWeb { get; set; }

        /// <summary>
        /// Ctor.
        /// </summary>
        /// <param name="iDDipWeb">Azienda dipendente id.</param>
        /// <param name="year">Year.</param>
        /// <param name="month">Month.</param>
        public GetPresGGAutStrByDip(long iDDipWeb, int year, int month)
        {
            // Year and Month are stored unchecked, so a month outside 1 to 12 is passed on as is.
            Year = year;
            Month = month;
            IDDipWeb = iDDipWeb;
        }
    }

}
