/*
 * Tracks which services are enabled for an employee, backed by a local copy saved under the key
 * DipServiceDto. GetActiveServiceForDip refreshes that copy from the server when online.
 * IsActiveServiceForDip answers only from the saved copy, so it depends on an earlier successful
 * refresh.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using UfficioWebMobileApp.ClientServerShared;
using UfficioWebMobileApp.Forms;
using Serilog;
using Xamarin.Essentials;

namespace Evbetra.UfficioWeb.MobileApp.Forms.Services
{
    public class DipService:ServiceBase
    {
        public async Task<IEnumerable<DipServiceDto>> GetActiveServiceForDip(long idDipWeb)
        {
            try
            {
                // When offline, the server is not contacted and the last saved list is returned.
                if (Connectivity.NetworkAccess != NetworkAccess.Internet)
                {
                    return await GetSaveData<DipServiceDto>("DipServiceDto");
                }

                Dictionary<string, object> parameters = new Dictionary<string, object>
                {
                    { "idDipWeb", idDipWeb }
                };

                IEnumerable<DipServiceDto> dipserv = await UffWebProxy.GetOrDefaultAsync<IEnumerable<DipServiceDto>>("GetDipServices", parameters);
                // Only a non-empty result replaces the saved list. A null or empty response falls
                // back to the saved one, so a server reply listing no services never clears the
                // cache.
                if (dipserv != null && dipserv.Count() > 0)
                {
                    await SaveData<DipServiceDto>(dipserv, "DipServiceDto");
                    return dipserv;
                }
                else
                {
                    return await GetSaveData<DipServiceDto>("DipServiceDto");
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, $"Impossibile scaricare i servizi attivi per il dipendente");
                // Callers must handle null here, unlike IsActiveServiceForDip, which returns false
                // on failure.
                return null;
            }
        }

        public async Task<bool> IsActiveServiceForDip(long idDipWeb, string idService)
        {
            try
            {
                IEnumerable<DipServiceDto> dipserv = await GetSaveData<DipServiceDto>("DipServiceDto");
                // Matching uses exact, case-sensitive string equality on IDServices.
                return dipserv != null && dipserv.Any(r => r.IDServices == idService);
            }
            catch (Exception ex)
            {
                Log.Debug(ex, $"Impossibile controllare i servizi attivi per il dipendente");
                return false;
            }
        }

        public async Task<DipDto> GetDipInfo(long idDipWeb)
        {
            return await UffWebProxy.GetDipInfo(idDipWeb);
        }

    }
}
