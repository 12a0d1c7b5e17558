/*
 * Fetches the presence causes available to the session's employee through the cached TryGetData
 * path, each list under its own cache key: all requestable causes, overtime causes, allowance
 * causes, or overtime and allowance combined. The employee id is read from
 * SessionService.GetCurrentUserInfo() when the remote call runs, not when the service is built.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using UfficioWebMobileApp.Forms;
using UfficioWebMobileApp.ClientServerShared;


namespace Evbetra.UfficioWeb.MobileApp.Forms.Services
{
    public class PresCauService : ServiceBase
    {
        public async Task<IEnumerable<PresCauDto>> GetAllPerCau()
        {
            return await TryGetData<PresCauDto>(async () =>
            {
                var c = new GetRicAuthPresCauForDip(SessionService.GetCurrentUserInfo().IdDipWeb);
                var causes= await UffWebProxy.GetAsync<GetRicAuthPresCauForDip, IEnumerable<PresCauDto>>("GetRicAuthPresCauForDip", c);

                // Keeps only causes with TipoTrasf equal to 0 and TipoCau other than "XAUT"; the
                // filtered list, not the raw server answer, is what gets cached under "PresCau".
                return causes.Where(r => r.TipoTrasf == 0 && r.TipoCau != "XAUT").ToList();
            }, "PresCau");
        }

        public async Task<IEnumerable<PresCauDto>> GetStrPerCau(){
            return await TryGetData<PresCauDto>(async () =>
            {
                var c = new GetRendTempoStrPresCauByDip( SessionService.GetCurrentUserInfo().IdDipWeb);
                return await UffWebProxy.GetAsync<GetRendTempoStrPresCauByDip, IEnumerable<PresCauDto>>("GetRendTempoStrPresCauByDip", c);
            },"PresStrCau");
        }

        public async Task<IEnumerable<PresCauDto>> GetIndPerCau()
        {
            return await TryGetData<PresCauDto>(async () =>
            {
                var c = new GetRendTempoIndPresCauByDip(SessionService.GetCurrentUserInfo().IdDipWeb);
                return await UffWebProxy.GetAsync<GetRendTempoIndPresCauByDip, IEnumerable<PresCauDto>>("GetRendTempoIndPresCauByDip", c);
            },"PresIndCau");
        }

        public async Task<IEnumerable<PresCauDto>> GetStrAndIndPerCau()
        {
            return await TryGetData<PresCauDto>(async () =>
            {
                var userInfo=SessionService.GetCurrentUserInfo();
                var str = new GetRendTempoStrPresCauByDip(userInfo.IdDipWeb);
                var ind = new GetRendTempoIndPresCauByDip(userInfo.IdDipWeb);

                var caustr=await UffWebProxy.GetAsync<GetRendTempoStrPresCauByDip, IEnumerable<PresCauDto>>("GetRendTempoStrPresCauByDip", str);
                var causind= await UffWebProxy.GetAsync<GetRendTempoIndPresCauByDip, IEnumerable<PresCauDto>>("GetRendTempoIndPresCauByDip", ind);

                // Union keeps overtime causes first, then adds allowance causes not already
                // present, so a cause returned by both calls appears once only if PresCauDto's
                // equality treats the two objects as equal.
                return caustr.Union<PresCauDto>(causind);
            }, "PresStrIndCau");
        }

    }
}
