/*
 * Fetches GTRPianoServizioGGDto entries for an employee between two dates through one proxy GET.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Evbetra.UfficioWeb.MobileApp.Forms.Dto;
using Evbetra.UfficioWeb.MobileApp.Forms.Dto.GTR;

namespace Evbetra.UfficioWeb.MobileApp.Forms.Services
{
    public class GTRService : ServiceBase
    {
        public async Task<IEnumerable<GTRPianoServizioGGDto>> GetGTRPianoServizioGGByDipAsync(long idDipWeb, DateTime dateFrom, DateTime dateTo)
        {
            Dictionary<string, object> parameters = new Dictionary<string, object>
                {
                    { "idDipWeb", idDipWeb },
                    { "dateFrom", dateFrom },
                    { "dateTo", dateTo }
                };

            return await UffWebProxy.GetAsync<IEnumerable<GTRPianoServizioGGDto>>("GetGTRPianoServizioGGByDip", parameters);
        }
    }
}
