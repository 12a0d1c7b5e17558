using Evbetra.UfficioWeb.MobileApp.Forms.Dto;
using LiteDB;
using Serilog;
using UfficioWebMobileApp.ClientServerShared;

namespace Evbetra.UfficioWeb.MobileApp.Forms.Services
{
    /// <summary>
    /// Punches are kept in the user's LiteDB collection until the server confirms them, then
    /// flagged as pushed.
    /// </summary>
    public class TimbService : ServiceBase
    {

        #region API Web
        public async Task<SimpleResponseDto<TimbDto>> SendTimb(TimbDto timbDto)
        {
            return await this.UffWebProxy.SendTimb(timbDto);
        }

        public bool SaveTimbLocalBuffer(TimbDto timbDto)
        {
            var dbt = this.UserDb.Db.GetCollection<TimbDto>();

            // Always reports success; errors from the insert are not caught here.
            dbt.Insert(timbDto);

            return true;
        }

        public IEnumerable<TimbDto> GetTimbsToPush()
        {
            var dbt = this.UserDb.Db.GetCollection<TimbDto>();
            // Only punches not yet confirmed by the server; pushed ones stay in the collection
            // with the flag set. Read at once, in the order they were taken (the id is random).
            return dbt.Find(x => x.Pushed == false).OrderBy(x => x.DataInput).ToList();
        }

        /// <summary>
        /// Sends pending punches in the order they were taken and returns how many were confirmed.
        /// </summary>
        public async Task<int> PushLocalTimb()
        {
            var dbt = this.UserDb.Db.GetCollection<TimbDto>();
            var q = GetTimbsToPush();

            int counter = 0;

            foreach (var timbDto in q)
            {
                var response = await SendTimb(timbDto);

                // A null response counts as a failure, like a response that reports an error.
                if (response != null && response.Error == false)
                {
                    timbDto.Pushed = true; //TimbDto
                    // Marking the record pushed as soon as each send succeeds means a later
                    // failure does not cause it to be sent again.
                    dbt.Update(timbDto);
                    counter++;
                }
                else
                {
                    Log.Error(response?.Message ?? "Invio della timbratura non riuscito");
                    // Stops at the first failure, so later punches wait for the next push instead
                    // of going ahead of an unsent one; the count so far is returned.
                    return counter;
                }
            }

            return counter;

        }

        public async Task<List<TimbDto>> GetTimbList()
        {
            return await this.UffWebProxy.GetTimbList();
        }

        public async Task<IEnumerable<PresTermDto>> GetPresTermByAzi(long idAziWeb)
        {
            return await this.UffWebProxy.GetPresTermByAzi(idAziWeb);
        }

        public async Task<int> GetPresTermLuoghiLavMaxDistance()
        {
            return await this.UffWebProxy.GetPresTermLuoghiLavMaxDistance();
        }

        public async Task<bool> GetTimbLuogoLavRequired()
        {
            return await this.UffWebProxy.GetTimbLuogoLavRequired();
        }

        /// <summary>
        /// Ottiene l'impostazione relativa alla disabilitazione dei luoghi di lavoro, delle causali e delle Note
        /// </summary>
        /// <returns></returns>
        public async Task<bool> GetTimbLuoghiLavCauAndAnnotationsDisabled()
        {
            return await this.UffWebProxy.GetTimbLuoghiLavCauAndAnnotationsDisabled();
        }

        public async Task<DateTime> GetCurrentTime()
        {
            return await this.UffWebProxy.GetCurrentTime();
        }

        public async Task<bool> GetTimbLuoghiLavManualInsertEnabledSetting()
        {
            return  await this.UffWebProxy.GetTimbLuoghiLavManualInsertEnabledSetting();
        }

        #endregion

        public async Task<string> GetTimbPageRelativeUrlAsync()
        {
            // Servers at or above this version serve the newer punch page; older ones get the
            // legacy page.
            if (await this.UffWebProxy.CheckMinimumApiVersion("1.140.0")) return "Transaz/DipTransazMonthMobile";
                return "dipendente/Timbrature_mobile.aspx";
        }
    }
}
