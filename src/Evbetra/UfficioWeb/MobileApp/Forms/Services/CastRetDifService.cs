/*
 * Serves the counters area: it fetches accumulator grids for an employee and picks which web page
 * to open for counters from the server's API version and a caller flag.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using UfficioWebMobileApp.ClientServerShared;
using Xamarin.Essentials;
using static UfficioWebMobileApp.Forms.AppConstants;

namespace Evbetra.UfficioWeb.MobileApp.Forms.Services
{
    public class CastRetDifService : ServiceBase
    {
        public async Task<IEnumerable<AccumuliGridsDto>> GetAccumuliGrids(long idDipWeb)
        {
            // The request runs inside ServiceBase's TryGetData and is tagged with the name
            // AccumuliGrids.
            return await TryGetData(async () =>
            {
                Dictionary<string, object> parameters = new Dictionary<string, object>
                {
                { "idDipWeb", idDipWeb }
                };
                return await UffWebProxy.GetAsync<IEnumerable<AccumuliGridsDto>>("GetAccumuliGrids", parameters);
            }, "AccumuliGrids");
        }

        /// <summary>
        /// Example: on a server at 1.140.0 or later with accumulatoriActive false, the result is
        /// CastRetDifMobile. Below 1.140.0 the flag is ignored and the legacy aspx page is
        /// returned.
        /// </summary>
        public async Task<string> GetContatoriPageRelativeUrlAsync(bool accumulatoriActive)
        {
            var isThere1140 = await UffWebProxy.CheckMinimumApiVersion("1.140.0", "");
            if (isThere1140)
            {
                if (accumulatoriActive)
                    return "AccumuliGridsMobile";
                else
                    return "CastRetDifMobile";
            }

            return "dipendente/Contatori_mobile.aspx";
        }

    }
}
