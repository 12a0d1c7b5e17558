/*
 * Wraps the server's act endpoints. Each call builds a name-to-value parameter dictionary and
 * hands it, with an endpoint name, to the UffWebProxy inherited from ServiceBase. The server's API
 * version is consulted twice: once to gate the act feature at 1.125.0, and once to choose between
 * a newer and a legacy act page at 1.140.0.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Evbetra.UfficioWeb.MobileApp.Forms.Dto;

namespace Evbetra.UfficioWeb.MobileApp.Forms.Services
{
    public class ActService : ServiceBase
    {
        /// <summary>
        /// Any failure during the check, including network errors, yields false, so callers treat
        /// an unreachable server the same as an outdated one. An empty currentApiVersion is passed
        /// to the proxy unchanged.
        /// </summary>
        public async Task<bool> CheckActMinimumVersionAsync(string currentApiVersion = "")
        {
            try
            {
                // verifica se la versione di API è la minima richiesta per il servizio
                return await UffWebProxy.CheckMinimumApiVersion("1.125.0", currentApiVersion);
            }
            catch (Exception ex)
            {
                return false;
            }
        }


        public async Task<ActDto> GetActByIdAsync(Guid idAct)
        {
            Dictionary<string, object> parameters = new Dictionary<string, object>
            {
                { "idAct", idAct }
            };

            return await UffWebProxy.GetAsync<ActDto>("GetActById", parameters);
        }

        public async Task<IEnumerable<ActDto>> GetActByDipAsync(long idDipWeb, DateTime dateFrom, DateTime dateTo)
        {
            Dictionary<string, object> parameters = new Dictionary<string, object>
            {
                { "idDipWeb", idDipWeb },
                { "dateFrom", dateFrom.ToString(DateGetFormatString) },
                { "dateTo", dateTo.ToString(DateGetFormatString) }
            };

            return await UffWebProxy.GetAsync<IEnumerable<ActDto>>("GetActByDip", parameters);
        }

        public async Task<IEnumerable<ActSpeseDto>> GetActSpeseByActAsync(Guid idAct)
        {
            Dictionary<string, object> parameters = new Dictionary<string, object>
            {
                { "idAct", idAct }
            };

            return await UffWebProxy.GetAsync<IEnumerable<ActSpeseDto>>("GetActSpeseByAct", parameters);
        }

        public async Task DeleteActAsync(Guid idAct)
        {
            _ = await UffWebProxy.DeleteAsync($"DeleteAct/{idAct}", true);
        }

        public async Task<FileContentDto> GetFileContentByDocumentIdAsync(Guid documentId)
        {
            Dictionary<string, object> parameters = new Dictionary<string, object>
            {
                { "documentId", documentId }
            };

            return await UffWebProxy.GetAsync<FileContentDto>("GetFileContentByDocumentId", parameters);
        }
        /// <summary>
        /// Unlike CheckActMinimumVersionAsync, this method catches nothing, so a failing version
        /// check propagates to the caller instead of selecting the legacy page.
        /// </summary>
        public async Task<string> GetActPageRelativeUrlAsync()
        {
            var isThere1140 = await UffWebProxy.CheckMinimumApiVersion("1.140.0", "");
            if (isThere1140) return "Act/ActMobile";
            else return "dipendente/ActNewTest.aspx";
        }
        
    }
}
