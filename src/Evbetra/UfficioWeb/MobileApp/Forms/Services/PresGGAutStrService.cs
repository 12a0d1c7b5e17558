/*
 * Thin wrapper that asks the server for an employee's PresGGAutStr records for one year and month,
 * returning them unchanged with no local caching.
 */
using Evbetra.UfficioWeb.MobileApp.Forms.Dto;
using System;
using System.Threading.Tasks;
using System.Collections.Generic;

namespace Evbetra.UfficioWeb.MobileApp.Forms.Services
{
    public class PresGGAutStrService : ServiceBase
    {
        public async Task<IEnumerable<PresGGAutStrDto>> GetPresGGAutStrByDip(long idDipWeb, int year, int month)
        {
            var cmd = new GetPresGGAutStrByDip(idDipWeb, year, month);
            return await UffWebProxy.GetAsync<GetPresGGAutStrByDip, IEnumerable<PresGGAutStrDto>>("GetPresGGAutStrByDip", cmd);
        }
    }
}
