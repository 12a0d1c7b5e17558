/*
 * Plain data carrier for one day's time report: settable properties only, with no checks, so
 * keeping Minuti, MinutiDa and MinutiA consistent is left to whoever fills it.
 */
using System;

namespace Evbetra.UfficioWeb.MobileApp.Forms.Dto
{
    /// <summary>
    /// Overtime or allowance report of a day; minutes are counted from midnight.
    /// </summary>
    public class PresGGRendTempoDto
    {
        public Guid IDRend { get; set; }
        public long IDDipWeb { get; set; }
        public DateTime PresGGData { get; set; }
        public string IDPresCau { get; set; }
        public string PresCauDescriz { get; set; }
        public short? Minuti { get; set; }
        /// <summary>
        /// 23:59 is 1439 minutes, well within short's 32767 limit.
        /// </summary>
        public short? MinutiDa { get; set; }
        public short? MinutiA { get; set; }
        public string Note { get; set; }
        public short? LivelloApprovazione { get; set; }
        public byte FlagRendTipoInput { get; set; }
        public Guid? IDTaskGGDip { get; set; }
    }
}
