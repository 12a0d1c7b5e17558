using System;

using Evbetra.UfficioWeb.MobileApp.Forms.Dto;
using Evbetra.UfficioWeb.MobileApp.Forms.Helpers;

namespace Evbetra.UfficioWeb.MobileApp.Forms.Model
{
    /// <summary>
    /// One day of the overtime week: overtime detected on the attendance card, overtime reported
    /// (MinutiRend, filled by the caller) and the allowance causes.
    /// </summary>
    public class StrWeekDayModel : IDateKeyModel
    {
        public static StrWeekDayModel CreateFromDto(PresCartWebGGDto dto)
        {
            return new StrWeekDayModel
            {
                DateKey = dto.PresGGData,
                IDDipWeb = dto.IDDipWeb,
                MinutiSTR = dto.MinutiSTR ?? 0,
            };
        }

        public DateTime DateKey { get; set; }
        public long IDDipWeb { get; set; }
        public int MinutiSTR { get; set; }
        public string OreSTR => TimeHelpers.GetHourFromMinutes(MinutiSTR);
        public short MinutiRend { get; set; }
        public string OreRend => TimeHelpers.GetHourFromMinutes(MinutiRend);
        public string IndCau { get; set; }
    }
}
