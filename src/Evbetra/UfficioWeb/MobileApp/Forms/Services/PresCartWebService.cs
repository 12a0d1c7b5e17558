using Evbetra.UfficioWeb.MobileApp.Forms.Dto;
using Evbetra.UfficioWeb.MobileApp.Forms.Helpers;
using Evbetra.UfficioWeb.MobileApp.Forms.Model;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Evbetra.UfficioWeb.MobileApp.Forms.Services
{
    public class PresCartWebService : ServiceBase
    {

        public PresCartWebService() : base()
        {
        }

        /// <summary>
        /// Loads the day records for the range and fills each day's MinutiRend with the sum of
        /// overtime report minutes for the same calendar date, and its IndCau with the causes of the
        /// day's allowance reports.
        /// </summary>
        public async Task<IEnumerable<StrWeekDayModel>> GetStrWeekDay(long idDipWeb, DateTime dtFrom, DateTime dtTo)
        {
            var c = new GetPresCartWebGGByDip(idDipWeb, dtFrom, dtTo);
            var ric = await UffWebProxy.GetAsync<GetPresCartWebGGByDip, IEnumerable<PresCartWebGGDto>>("GetPresCartWebGGByDip", c);

            var strCommand = new GetPresGGRendTempoStrByDip()
            {
                IDDipWeb = idDipWeb,
                DtFrom = dtFrom,
                DtTo = dtTo
            };

            var strReports = await UffWebProxy.GetAsync<GetPresGGRendTempoStrByDip, IEnumerable<PresGGRendTempoDto>>("GetPresGGRendTempoStrByDip", strCommand);
            // Materialised with ToList so the MinutiRend values set below stay on the objects that
            // are returned.
            var days = ric.Select(r => StrWeekDayModel.CreateFromDto(r)).ToList();

            var indCommand = new GetPresGGRendTempoIndByDip()
            {
                IDDipWeb = idDipWeb,
                DtFrom = dtFrom,
                DtTo = dtTo
            };

            var indReports = await UffWebProxy.GetAsync<GetPresGGRendTempoIndByDip, IEnumerable<PresGGRendTempoDto>>("GetPresGGRendTempoIndByDip", indCommand);
            foreach (var it in days)
            {
                // Dates are compared by Date only, so time parts never split a day. Null minutes
                // count as zero; a day with no reports gets 0. The sum is cast to short, so a
                // total above 32767 minutes wraps to a negative value without an error.
                it.MinutiRend = (short)strReports.Where(r => r.PresGGData.Date == it.DateKey.Date).Sum(arg => arg.Minuti.GetValueOrDefault());
                it.IndCau = string.Join(", ", indReports.Where(r => r.PresGGData.Date == it.DateKey.Date).Select(r => r.PresCauDescriz));
            }

            return days;
        }

        /// <summary>
        /// Ottiene SOLO le carriere di un dipendente in un periodo di tempo.
        /// </summary>
        /// <param name="idDipWeb"></param>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <returns></returns>
        public async Task<IEnumerable<PresCartWebGGDto>> GetPresCartWebGGByDip(long idDipWeb, DateTime dateFrom, DateTime dateTo)
        {
            var c = new GetPresCartWebGGByDip(idDipWeb, dateFrom, dateTo);
            return await UffWebProxy.GetAsync<GetPresCartWebGGByDip, IEnumerable<PresCartWebGGDto>>("GetPresCartWebGGByDip", c);
        }

        /// <summary>
        /// Ottiene SOLO le rendicontazioni di strardinario di un dipendente in un periodo di tempo.
        /// </summary>
        /// <param name="idDipWeb"></param>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <returns></returns>
        public async Task<IEnumerable<PresGGRendTempoDto>> GetRendTempoStrByDip(long idDipWeb, DateTime dateFrom, DateTime dateTo)
        {
            var c = new GetPresGGRendTempoStrByDip()
            {
                IDDipWeb = idDipWeb,
                DtFrom = dateFrom,
                DtTo = dateTo
            };
            return await UffWebProxy.GetAsync<GetPresGGRendTempoStrByDip, IEnumerable<PresGGRendTempoDto>>("GetPresGGRendTempoStrByDip", c);
        }

        /// <summary>
        /// Ottiene SOLO le rendicontazioni di indennità di un dipendente in un periodo di tempo.
        /// </summary>
        /// <param name="idDipWeb"></param>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <returns></returns>
        public async Task<IEnumerable<PresGGRendTempoDto>> GetRendTempoIndByDip(long idDipWeb, DateTime dateFrom, DateTime dateTo)
        {
            var c = new GetPresGGRendTempoIndByDip()
            {
                IDDipWeb = idDipWeb,
                DtFrom = dateFrom,
                DtTo = dateTo
            };
            return await UffWebProxy.GetAsync<GetPresGGRendTempoIndByDip, IEnumerable<PresGGRendTempoDto>>("GetPresGGRendTempoIndByDip", c);
        }
    }
}
