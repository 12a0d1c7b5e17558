/*
 * Reads, adds, updates and deletes an employee's time reports for single days, calling the server
 * through the proxy without the local cache. Overtime (STR) and allowance (IND) reports come from
 * separate endpoints and are mapped into StrRendCont, and the combined method runs both reads in
 * turn. Write operations turn a false server answer into an exception, while the two settings
 * readers log failures and answer -1.
 */
using Evbetra.UfficioWeb.MobileApp.Forms.Dto;
using Evbetra.UfficioWeb.MobileApp.Forms.Helpers;
using System.Linq;
using System;
using System.Threading.Tasks;
using System.Collections.Generic;
using Evbetra.UfficioWeb.MobileApp.Forms.Model;
using Serilog;

namespace Evbetra.UfficioWeb.MobileApp.Forms.Services
{
    public class PresGGRendTempoService : ServiceBase
    {
        /// <summary>
        /// Ottiene le rendicontazioni di tipo STR di un dipendente per la data passata
        /// </summary>
        /// <param name="idDipWeb"></param>
        /// <param name="presGGData"></param>
        /// <returns></returns>
        public async Task<IEnumerable<StrRendCont>> GetPresGGRendTempoStrByDip(long idDipWeb, DateTime presGGData)
        {
            // DtFrom and DtTo are both set to presGGData, so the requested range is that one date
            // only.
            var cmd = new GetPresGGRendTempoStrByDip()
            {
                IDDipWeb = idDipWeb,
                DtFrom = presGGData,
                DtTo = presGGData
            };
            var lista = await UffWebProxy.GetAsync<GetPresGGRendTempoStrByDip, IEnumerable<PresGGRendTempoDto>>("GetPresGGRendTempoStrByDip", cmd);

            // Select is deferred: each enumeration of the returned sequence maps the DTOs again
            // into new StrRendCont objects.
            return lista.Select(r => StrRendCont.CreateFromDto(r));
        }


        /// <summary>
        /// Ottiene le rendicontazioni di tipo IND di un dipendente per la data passata
        /// </summary>
        /// <param name="idDipWeb"></param>
        /// <param name="presGGData"></param>
        /// <returns></returns>
        public async Task<IEnumerable<StrRendCont>> GetPresGGRendTempoIndByDip(long idDipWeb, DateTime presGGData)
        {
            var cmd = new GetPresGGRendTempoIndByDip()
            {
                IDDipWeb = idDipWeb,
                DtFrom = presGGData,
                DtTo = presGGData
            };
            var lista = await UffWebProxy.GetAsync<GetPresGGRendTempoIndByDip, IEnumerable<PresGGRendTempoDto>>("GetPresGGRendTempoIndByDip", cmd);
            return lista.Select(r => StrRendCont.CreateFromDto(r));
        }


        public async Task<IEnumerable<StrRendCont>> GetPresGGRendTempoStrAndIndByDip(long idDipWeb, DateTime presGGData)
        {
            // The IND request starts only after the STR one completes; an exception from either
            // propagates and no partial list is returned.
            var str = await GetPresGGRendTempoStrByDip(idDipWeb, presGGData);
            var ind = await GetPresGGRendTempoIndByDip(idDipWeb, presGGData);
            // STR entries come first; Union skips any IND entry that StrRendCont's equality
            // considers equal to one already yielded.
            return str.Union<StrRendCont>(ind);
        }

        /// <summary>
        /// Aggiunge rendicontazione di Straordinario per Timbro
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public async Task AddPresGGRendTempo(StrRendCont data)
        {
            //Aggiunge Straordinario
            var cmd = new AddPresGGRendTempo(Guid.NewGuid(), data.IDDipWeb, data.DateKey, data.IDPresCau,
                data.Minuti, data.MinutiDa, data.MinutiA, data.Note, 0, 0);
            // A new Guid is generated on every call, so a retry after a failure sends a new
            // identity; a false result from the proxy becomes an exception carrying the Italian
            // message.
            var res = await UffWebProxy.PostAsync<AddPresGGRendTempo>("AddPresGGRendTempo", cmd, false);
            if (!res)
            {
                throw new Exception("Rendicontazione di Straordinario non inserita");
            }
        }

        public async Task UpdatePresGGRendTempo(StrRendCont data)
        {
            //modifica Straordinario per timbro
            var cmd = new UpdatePresGGRendTempo(data.Id, data.IDPresCau,
                 data.Minuti, data.MinutiDa, data.MinutiA, data.Note, 0, 0);
            // Only Id identifies the report here; employee and date are not part of the update
            // command.
            var res = await UffWebProxy.PostAsync<UpdatePresGGRendTempo>("UpdatePresGGRendTempo", cmd, false);
            if (!res)
            {
                throw new Exception("Rendicontazione di Straordinario non inserita");
            }

            return;
        }

        public async Task DeletePresGGRendTempo(StrRendCont data)
        {
            //elimina Straordinario per timbro
            var cmd = new DeletePresGGRendTempo(data.Id);
            // Deletion sends only the report Id; a false answer is raised as an exception so
            // callers cannot mistake a failed delete for success.
            var res = await UffWebProxy.PostAsync<DeletePresGGRendTempo>("DeletePresGGRendTempo", cmd, false);
            if (!res)
            {
                throw new Exception("Rendicontazione di Straordinario non eliminata");
            }
            return;
        }

        /// <summary>
        /// Returns -1 when the request throws, after logging, so callers must treat -1 as "setting
        /// unavailable" rather than as a configured value.
        /// </summary>
        public async Task<int> GetTipoDestStrSetting()
        {
            try
            {
                return await UffWebProxy.GetAsync<int>("GetTipoDestStrSetting");
            }
            catch (Exception ex)
            {
                Log.Error(ex, "Errore durante ottenimento configurazione della scelta di tipo destinazione Straordinario");
            }
            return -1;
        }

        /// <summary>
        /// Same contract as GetTipoDestStrSetting: the setting value on success, -1 after a logged
        /// failure.
        /// </summary>
        public async Task<int> GetRendContIndEnabledSettings()
        {
            try
            {
                return await UffWebProxy.GetAsync<int>("GetRendContIndEnabledSetting");
            }
            catch (Exception ex)
            {
                Log.Error(ex, "Errore durante ottenimento configurazione relativa alle Rendicontazioni di Indennità");
            }
            return -1;
        }
    }
}
