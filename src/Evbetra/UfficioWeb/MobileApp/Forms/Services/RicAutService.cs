using Evbetra.UfficioWeb.MobileApp.Forms.Dto;
using Evbetra.UfficioWeb.MobileApp.Forms.Helpers;
using Evbetra.UfficioWeb.MobileApp.Forms.Model;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using UfficioWebMobileApp.Forms;
using UfficioWebMobile.Shared;
using Evbetra.UfficioWeb.MobileApp.Forms.Resources;
using static Evbetra.UfficioWeb.MobileApp.Forms.Helpers.TimeSpanExtensions;

namespace Evbetra.UfficioWeb.MobileApp.Forms.Services
{
    public class RicAutService:ServiceBase
    {


        /// <summary>
        /// Ottiene la rendicontazione richieste/autorizzazioni del dipendente
        /// </summary>
        /// <returns></returns>
        public async Task<IEnumerable<PresRicAuthDto>> GetDipRicAuth(long idDipWeb, bool forced=false)
        {
            if (forced)
            {
                var c = new GetDipRicAuth(idDipWeb, DateTime.Now.AddMonths(-3), DateTime.Now.AddMonths(12));
                return await UffWebProxy.GetAsync<GetDipRicAuth, IEnumerable<PresRicAuthDto>>("GetDipRicAuth", c);
            }
            return await TryGetData<PresRicAuthDto>(async () =>
            {
                var c = new GetDipRicAuth(idDipWeb, DateTime.Now.AddMonths(-3), DateTime.Now.AddMonths(12));
                return await UffWebProxy.GetAsync<GetDipRicAuth, IEnumerable<PresRicAuthDto>>("GetDipRicAuth", c);
            }, "RicAuth");
        }
        public async Task NewRicAut(DateTime DtFrom, DateTime DtTo, TimeSpan TimeFrom, TimeSpan TimeTo, short TipoPeriodo, String IDPresCau, String Note, Guid? leaveOfAbsenceId)
        {
            var userInfo = SessionService.GetCurrentUserInfo();
            // Times are sent as minutes since midnight, so 08:30 becomes 510.
            var c = new ForwardRicAuthByDip(Guid.NewGuid(), userInfo.IdDipWeb, DtFrom, DtTo, TimeFrom.TotalMinutesShort(), TimeTo.TotalMinutesShort(), 0, TipoPeriodo, IDPresCau, Note, leaveOfAbsenceId: leaveOfAbsenceId);

            // The cache is cleared only after the post returns, so a failed post leaves it in
            // place.
            await UffWebProxy.PostAsync<ForwardRicAuthByDip>("ForwardRicAuthByDip", c, true);
            //svuota la cache delle ricauth (cosi ogni volta che faccio una richiesta vengono caricati gli stati aggiornati delle precedenti richieste)
            InvalidateLocalData("RicAuth");
        }

        public async Task UndoRicAut(Guid idAuth)
        {
            var c = new UndoRicAuthByDip(SessionService.GetCurrentUserInfo().IdDipWeb, idAuth);
            await UffWebProxy.PostAsync<UndoRicAuthByDip>("UndoRicAuthByDip", c, true);
            //svuota la cache delle ricauth (cosi ogni volta che faccio una richiesta vengono caricati gli stati aggiornati delle precedenti richieste)
            InvalidateLocalData("RicAuth");
        }

        /// <summary>
        /// The call is made only when the server is at least 1.133.0. Older servers make it throw
        /// with a localised message. A successful revocation clears the "RicAuth" cache.
        /// </summary>
        public async Task RequestRevocation(Guid idAuth)
        {
            if (await UffWebProxy.CheckMinimumApiVersion("1.133.0"))
            {
                await UffWebProxy.PostAsync<Guid>("RequestRicAuthRevocation", idAuth, false);
                InvalidateLocalData("RicAuth");
                return;
            }
            else
            {
                throw new Exception(LangRes.FeatureNotAvailable);
            }
        }

        /// <summary>
        /// Any failure while checking the version is reported as unsupported (false).
        /// </summary>
        public async Task<bool> CheckFlagMPSupportMinimumVersionAsync(string currentApiVersion="")
        {
            try
            {
                return await UffWebProxy.CheckMinimumApiVersion("1.139.0", currentApiVersion);
            }
            catch(Exception ex)
            {
                return false;
            }
        }
    }
}
