/*
 * Supplies an employee's active external links, but only when the server's API is at least
 * 1.129.0. Both public methods go through ObtainActiveExternalLinksByDipAsync, which checks the
 * version again on every call before requesting the list.
 */
using Evbetra.UfficioWeb.MobileApp.Forms.Dto;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Evbetra.UfficioWeb.MobileApp.Forms.Services
{
    public class ExternalLinkService : ServiceBase
    {
        public async Task<bool> CheckExternalLinkMinimumVersionAsync(string currentApiVersion = "")
        {
            try
            {
                // verifica se la versione di API è la minima richiesta per il servizio
                return await UffWebProxy.CheckMinimumApiVersion("1.129.0", currentApiVersion);
            }
            catch (Exception ex)
            {
                return false;
            }
        }
        public async Task<int> GetActiveExternalLinksCountByDipAsync(long idDipWeb)
        {
            var links = await ObtainActiveExternalLinksByDipAsync(idDipWeb);
            // Count() walks the returned sequence. Example: a server below 1.129.0 gives an empty
            // sequence, so the count is 0.
            return links.Count();
        }

        public async Task<IEnumerable<ExternalLinkDto>> GetActiveExternalLinksByDipAsync(long idDipWeb)
        {
            return await ObtainActiveExternalLinksByDipAsync(idDipWeb);
        }

        private async Task<IEnumerable<ExternalLinkDto>> ObtainActiveExternalLinksByDipAsync(long idDipWeb)
        {
            if (await CheckExternalLinkMinimumVersionAsync())
            {
                Dictionary<string, object> parameters = new Dictionary<string, object>
                {
                    { "idDipWeb", idDipWeb }
                };

                return await UffWebProxy.GetAsync<IEnumerable<ExternalLinkDto>>("GetActiveExternalLinksByDip", parameters);
            }

            // An outdated server, or a version check that threw and was turned into false, yields
            // an empty sequence instead of an error.
            return Enumerable.Empty<ExternalLinkDto>();
        }
    }
}
