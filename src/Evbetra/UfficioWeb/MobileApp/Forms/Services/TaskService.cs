/*
 * Wraps the task endpoints of the remote Web API. Every method except GetTaskStrEnabledSetting
 * first awaits a version check on UffWebProxy against a minimum version string, and only then
 * builds the request. Read methods pack their arguments into a name-to-value dictionary and fetch
 * a typed collection. Write methods copy their arguments into a DTO and post it, or put the id in
 * a delete path. When the version check returns false, reads return null and writes return without
 * sending anything, so a caller cannot tell a skipped write from a completed one.
 */
using Evbetra.UfficioWeb.MobileApp.Forms.Dto.TaskTipoAtt;
using Serilog;
using UfficioWebMobileApp.ClientServerShared;

namespace Evbetra.UfficioWeb.MobileApp.Forms.Services
{
    public class TaskService : ServiceBase
    {
        #region Gestione compatibilità con WebApi
        /// <summary>
        /// Threshold for all task and activity-type calls; only GetTaskValuesByTaskAsync uses the
        /// later value below.
        /// </summary>
        private String TaskMinimumApiVersion = "1.117.0";
        private String TaskValuesMinimumApiVersion = "1.145.0";
        #endregion

        public async Task<IEnumerable<TaskDipDto>> GetTaskDipByDip(long idDipWeb, DateTime dateFrom, DateTime dateTo)
        {
            // On an older server the method returns null, not an empty sequence, so callers must
            // test for null before enumerating.
            if (await this.UffWebProxy.CheckMinimumApiVersion(this.TaskMinimumApiVersion))
            {
                // The dates are sent as strings formatted with the inherited DateGetFormatString,
                // not as DateTime values.
                Dictionary<String, Object> paramsj = new Dictionary<string, object>
                {
                    { "idDipWeb", idDipWeb },
                    { "dateFrom", dateFrom.ToString(DateGetFormatString) },
                    { "dateTo", dateTo.ToString(DateGetFormatString) },
                };

                return await this.UffWebProxy.GetAsync<IEnumerable<TaskDipDto>>("GetTaskDipByDip", paramsj);
            }
            else
                return null;
        }

        public async Task<IEnumerable<TaskGGDipDto>> GetTaskGGDipByDip(long idDipWeb, DateTime dateFrom, DateTime dateTo)
        {
            if (await this.UffWebProxy.CheckMinimumApiVersion(this.TaskMinimumApiVersion))
            {
                Dictionary<String, Object> paramsj = new Dictionary<string, object>
                {
                    { "idDipWeb", idDipWeb },
                    { "dateFrom", dateFrom.ToString(DateGetFormatString) },
                    { "dateTo", dateTo.ToString(DateGetFormatString) },
                };

                // Same version check and parameters as GetTaskDipByDip, but this calls a different
                // endpoint and deserializes the reply as TaskGGDipDto.
                return await this.UffWebProxy.GetAsync<IEnumerable<TaskGGDipDto>>("GetTaskGGDipByDip", paramsj);
            }
            else
                return null;
        }

        public async Task<IEnumerable<TaskGGDipValuesDto>> GetTaskGGDipValuesByTaskGGDipDip(Guid idTaskGGDip)
        {
            if (await this.UffWebProxy.CheckMinimumApiVersion(this.TaskMinimumApiVersion))
            {
                // The Guid goes into the dictionary as an object; turning it into request text is
                // left to the proxy.
                Dictionary<String, Object> paramsj = new Dictionary<string, object>
                {
                    { "idTaskGGDip", idTaskGGDip }
                };

                return await this.UffWebProxy.GetAsync<IEnumerable<TaskGGDipValuesDto>>("GetTaskGGDipValuesByTaskGGDipDip", paramsj);
            }
            else
                return null;
        }

        public async Task<IEnumerable<AziTipoAttivitaDto>> GetActiveTipoAttivitaByDip(long idDipWeb)
        {
            if (await this.UffWebProxy.CheckMinimumApiVersion(this.TaskMinimumApiVersion))
            {
                // Only the idDipWeb value is sent; any filtering to active types happens in the
                // endpoint.
                Dictionary<String, Object> paramsj = new Dictionary<string, object>
                {
                    { "idDipWeb", idDipWeb },
                };

                return await this.UffWebProxy.GetAsync<IEnumerable<AziTipoAttivitaDto>>("GetActiveTipoAttivitaByDip", paramsj);
            }
            else
                return null;
        }

        public async Task<IEnumerable<AziTipoAttivitaTemplateDto>> GetTipoAttivitaTemplateByTipoAtt(long idAziWeb, int idTipoAtt)
        {
            if (await this.UffWebProxy.CheckMinimumApiVersion(this.TaskMinimumApiVersion))
            {
                // Both the company id and the activity type id are sent, so the templates are
                // fetched for that pair.
                Dictionary<String, Object> paramsj = new Dictionary<string, object>
                {
                    { "idAziWeb", idAziWeb },
                    { "idTipoAtt", idTipoAtt },
                };

                return await this.UffWebProxy.GetAsync<IEnumerable<AziTipoAttivitaTemplateDto>>("GetTipoAttivitaTemplateByTipoAtt", paramsj);
            }
            else
                return null;
        }

        public async Task<IEnumerable<AziTipoAttivitaInfoSourceDto>> GetTipoAttivitaInfoSourceByTipoAttInfo(int idTipoAttInfo)
        {
            if (await this.UffWebProxy.CheckMinimumApiVersion(this.TaskMinimumApiVersion))
            {
                // Like the other reads, this yields null on an older server rather than an empty
                // list.
                Dictionary<String, Object> paramsj = new Dictionary<string, object>
                {
                    { "idTipoAttInfo", idTipoAttInfo },
                };

                return await this.UffWebProxy.GetAsync<IEnumerable<AziTipoAttivitaInfoSourceDto>>("GetTipoAttivitaInfoSourceByTipoAttInfo", paramsj);
            }
            else
                return null;
        }

        /// <summary>
        /// All eleven arguments are copied one-to-one into AddTaskGGDipDto without checks; nullable
        /// ids and texts are passed on as null.
        /// </summary>
        public async Task AddTaskGGDip(Guid? idTaskGGDip, long idDipWeb, DateTime ggData, long idAziWeb, int idTipoAtt, int minCons, int minStr, String? note, Guid? idTask, String? idTaskGGDipExt, int tipoDestStr)
        {
            if (await this.UffWebProxy.CheckMinimumApiVersion(this.TaskMinimumApiVersion))
            {
                AddTaskGGDipDto addTaskGGDipDto = new AddTaskGGDipDto
                {
                    IDTaskGGDip = idTaskGGDip,
                    IDDipWeb = idDipWeb,
                    GGData = ggData,
                    IDAziWeb = idAziWeb,
                    IDTipoAtt = idTipoAtt,
                    MinCons = minCons,
                    MinStr = minStr,
                    Note = note,
                    IDTask = idTask,
                    IDTaskGGDipExt = idTaskGGDipExt,
                    TipoDestStr = tipoDestStr,
                };
                // Nothing from the post is returned to the caller, and on an older server this
                // line is never reached.
                await this.UffWebProxy.PostAsync<AddTaskGGDipDto>("AddTaskGGDip", addTaskGGDipDto, true);
            }
        }

        public async Task UpdateTaskGGDip(Guid? idTaskGGDip, int minCons, int minStr, String? note, String? idTaskGGDipExt)
        {
            if (await this.UffWebProxy.CheckMinimumApiVersion(this.TaskMinimumApiVersion))
            {
                // Carries only the id, minutes, note and external id; other fields of the entry
                // are not part of this DTO.
                UpdateTaskGGDipDto updateTaskGGDipDto = new UpdateTaskGGDipDto
                {
                    IDTaskGGDip = idTaskGGDip,
                    MinCons = minCons,
                    MinStr = minStr,
                    Note = note,
                    IDTaskGGDipExt = idTaskGGDipExt
                };
                await this.UffWebProxy.PostAsync<UpdateTaskGGDipDto>("UpdateTaskGGDip", updateTaskGGDipDto, true);
            }
        }

        public async Task DeleteTaskGGDip(Guid idTaskGGDip)
        {
            if (await this.UffWebProxy.CheckMinimumApiVersion(this.TaskMinimumApiVersion))
            {
                // The id goes in the URL path instead of a parameter dictionary. With an older
                // server nothing is deleted and no error is raised.
                await this.UffWebProxy.DeleteAsync($"DeleteTaskGGDip/{idTaskGGDip}", true);
            }
        }

        public async Task AddTaskGGDipValues(Guid idTaskGGDipValues, Guid idTaskGGDip, int idTipoAttInfo, Guid? idTipoAttInfoSource, String value)
        {
            if (await this.UffWebProxy.CheckMinimumApiVersion(this.TaskMinimumApiVersion))
            {
                // The caller supplies idTaskGGDipValues, so the client chooses the id of the new
                // value.
                AddTaskGGDipValuesDto addTaskGGDipValuesDto = new AddTaskGGDipValuesDto
                {
                    IDTaskGGDipValues = idTaskGGDipValues,
                    IDTaskGGDip = idTaskGGDip,
                    IDTipoAttInfo = idTipoAttInfo,
                    IDTipoAttInfoSource = idTipoAttInfoSource,
                    Value = value
                };
                await this.UffWebProxy.PostAsync<AddTaskGGDipValuesDto>("AddTaskGGDipValues", addTaskGGDipValuesDto, true);
            }
        }

        public async Task UpdateTaskGGDipValues(Guid idTaskGGDipValues, int idTipoAttInfo, Guid? idTipoAttInfoSource, String value)
        {
            if (await this.UffWebProxy.CheckMinimumApiVersion(this.TaskMinimumApiVersion))
            {
                UpdateTaskGGDipValuesDto updateTaskGGDipValuesDto = new UpdateTaskGGDipValuesDto
                {
                    IDTaskGGDipValues = idTaskGGDipValues,
                    IDTipoAttInfoSource = idTipoAttInfoSource,
                    Value = value
                };
                await this.UffWebProxy.PostAsync<UpdateTaskGGDipValuesDto>("UpdateTaskGGDipValues", updateTaskGGDipValuesDto, true);
            }
        }

        public async Task DeleteTaskGGDipValues(Guid idTaskGGDipValues)
        {
            if (await this.UffWebProxy.CheckMinimumApiVersion(this.TaskMinimumApiVersion))
            {
                // Same path pattern as DeleteTaskGGDip, with the values id appended after the
                // endpoint name.
                await this.UffWebProxy.DeleteAsync($"DeleteTaskGGDipValues/{idTaskGGDipValues}", true);
            }
        }

        /// <summary>
        /// There is no version check here. Any exception is logged and turns into false, so a
        /// failed call reads the same as the setting being off.
        /// </summary>
        public async Task<bool> GetTaskStrEnabledSetting()
        {
            bool enabled = false;
            try
            {
                enabled = await this.UffWebProxy.GetAsync<bool>("GetTaskStrEnabledSetting");
            }
            catch (Exception ex)
            {
                Log.Error(ex, "Errore durante ottenimento configurazione relativa alla creazione di Rendicontazioni di Straordinario attraverso la Gestione Attività");
            }

            return enabled;
        }

        //Valorizzazioni delle variabili dinamiche di una singola attività di straordinario
        public async Task<IEnumerable<TaskValuesDto>> GetTaskValuesByTaskAsync(Guid idTask)
        {
            // Gated on TaskValuesMinimumApiVersion, so this read needs a newer server than the
            // other task calls, and it returns null otherwise.
            if (await this.UffWebProxy.CheckMinimumApiVersion(this.TaskValuesMinimumApiVersion))
            {
                Dictionary<String, Object> paramsj = new Dictionary<string, object>
                {
                    { "idTask", idTask }
                };

                return await this.UffWebProxy.GetAsync<IEnumerable<TaskValuesDto>>("GetTaskValuesByTask", paramsj);
            }
            else
                return null;
        }
    }
}
