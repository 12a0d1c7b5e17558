/*
 * Gathers the string names of web API actions, the string identifiers of services, and two integer
 * codes under the TIPO_RET_DIF header. All of them are const fields that other code refers to by
 * name. The class holds no state and no logic: every member is a compile-time constant, implicitly
 * static, so it is read through the type rather than an instance. C# copies const values into each
 * assembly that uses them at compile time, so a changed value reaches only assemblies rebuilt
 * afterward.
 */
namespace UfficioWebMobileApp.ClientServerShared
{   
    public class ClientServerSharedConstants
    {
        //API Action
        public const string WEBAPI_ACTION_GetDipRicAuth = "GetDipRicAuth";
        /// <summary>
        /// Each action value is the identifier's own suffix after WEBAPI_ACTION_; for example,
        /// WEBAPI_ACTION_GetDip holds "GetDip". The identifier can be renamed freely, but changing
        /// the string changes the value every user of the constant receives.
        /// </summary>
        public const string WEBAPI_ACTION_GetDip = "GetDip";
        public const string WEBAPI_ACTION_GetActiveTasksByDip = "GetActiveTasksByDip";
        public const string WEBAPI_ACTION_UpdateTasks = "UpdateTasks";
        public const string WEBAPI_ACTION_GetCastRetDif = "GetCastRetDif";
        public const string WEBAPI_ACTION_IsServiceActiveForDip = "IsServiceActiveForDip";
        public const string WEBAPI_ACTION_GetLogo = "GetLogo";
        public const string WEBAPI_ACTION_AddTimb = "AddTimb";
        public const string WEBAPI_ACTION_GetDipServices = "GetDipServices";
        public const string WEBAPI_ACTION_GetDipTimb = "GetDipTimb";
        public const string WEBAPI_ACTION_GetActiveAvvisiByDip = "GetActiveAvvisiByDip";
        public const string WEBAPI_ACTION_GetAllegatoByAvviso = "GetAllegatoByAvviso";
        public const string WEBAPI_ACTION_GetAllegatoAvvisoByName = "GetAllegatoAvvisoByName";
        public const string WEBAPI_ACTION_GetTermPresCau = "GetTermPresCau";
        public const string WEBAPI_ACTION_GetCedoByDip = "GetCedoByDip";
        public const string WEBAPI_ACTION_GetCUByDip = "GetCUByDip";
        public const string WEBAPI_ACTION_GetCedoData = "GetCedoData";
        public const string WEBAPI_ACTION_GetApiVersion = "GetApiVersion";
        public const string WEBAPI_ACTION_GetActiveLeaveOfAbsenceTypesByAzi = "GetActiveLeaveOfAbsenceTypesByAzi";
        public const string WEBAPI_ACTION_AddLeaveOfAbsenceByDip = "AddLeaveOfAbsenceByDip";
        public const string WEBAPI_ACTION_AddLeaveOfAbsenceAttachment = "AddLeaveOfAbsenceAttachment";
        public const string WEBAPI_ACTION_GetAllLeaveOfAbsenceByDip = "GetAllLeaveOfAbsenceByDip";
        public const string WEBAPI_ACTION_GetLeaveOfAbsenceById = "GetLeaveOfAbsenceById";
        public const string WEBAPI_ACTION_GetLeaveOfAbsenceAttachments = "GetLeaveOfAbsenceAttachments";
        public const string WEBAPI_ACTION_GetLeaveOfAbsenceAttachmentWithContentById = "GetLeaveOfAbsenceAttachmentWithContentById";
        public const string WEBAPI_ACTION_GetWebViewToken = "GetWebViewToken";
        public const string WEBAPI_ACTION_GetDipInfo = "GetDipInfo";
        public const string WEBAPI_ACTION_GetPresTermByAzi = "GetPresTermByAzi";
        public const string WEBAPI_ACTION_GetPresTermLuoghiLavMaxDistance = "GetPresTermLuoghiLavMaxDistance";
        public const string WEBAPI_ACTION_GetTimbLuogoLavRequired = "GetTimbLuogoLavRequired";
        public const string WEBAPI_ACTION_GetTimbLuoghiLavCauAndAnnotationsDisabled = "GetTimbLuoghiLavCauAndAnnotationsDisabled";
        public const string WEBAPI_ACTION_GetCurrentUniversalTime = "GetCurrentUniversalTime";
        public const string WEBAPI_ACTION_GetTaskDipByDip = "GetTaskDipByDip";
        public const string WEBAPI_ACTION_GetTaskGGDipByDip = "GetTaskGGDipByDip";
        public const string WEBAPI_ACTION_GetTaskGGDipValuesByTaskGGDipDip = "GetTaskGGDipValuesByTaskGGDipDip";
        public const string WEBAPI_ACTION_GetActiveTipoAttivitaByDip = "GetActiveTipoAttivitaByDip";
        public const string WEBAPI_ACTION_GetTipoAttivitaTemplateByTipoAtt = "GetTipoAttivitaTemplateByTipoAtt";
        public const string WEBAPI_ACTION_GetTipoAttivitaInfoSourceByTipoAttInfo = "GetTipoAttivitaInfoSourceByTipoAttInfo";
        public const string WEBAPI_ACTION_AddTaskGGDip = "AddTaskGGDip";
        public const string WEBAPI_ACTION_UpdateTaskGGDip = "UpdateTaskGGDip";
        public const string WEBAPI_ACTION_DeleteTaskGGDip = "DeleteTaskGGDip";
        public const string WEBAPI_ACTION_AddTaskGGDipValues = "AddTaskGGDipValues";
        public const string WEBAPI_ACTION_UpdateTaskGGDipValues = "UpdateTaskGGDipValues";
        public const string WEBAPI_ACTION_DeleteTaskGGDipValues = "DeleteTaskGGDipValues";
        public const string WEBAPI_ACTION_GetPresCartWebGGByDip = "GetPresCartWebGGByDip";
        public const string WEBAPI_ACTION_GetTipoDestStrSetting = "GetTipoDestStrSetting";
        public const string WEBAPI_ACTION_GetTaskStrEnabledSetting = "GetTaskStrEnabledSetting";
        public const string WEBAPI_ACTION_GetTaskValuesByTask = "GetTaskValuesByTask";
        public const string WEBAPI_ACTION_GetRendContIndEnabledSetting = "GetRendContIndEnabledSetting";
        public const string WEBAPI_ACTION_GetTimbLuoghiLavManualInsertEnabledSetting = "GetTimbLuoghiLavManualInsertEnabledSetting";
        public const string WEBAPI_ACTION_GetActById = "GetActById";
        public const string WEBAPI_ACTION_GetActByDip = "GetActByDip";
        public const string WEBAPI_ACTION_GetActSpeseByAct = "GetActSpeseByAct";
        public const string WEBAPI_ACTION_DeleteAct = "DeleteAct";
        public const string WEBAPI_ACTION_GetFileContentByDocumentId = "GetFileContentByDocumentId";
        public const string WEBAPI_ACTION_GetCertificatiMalattiaMetaDataByDip = "GetCertificatiMalattiaMetaDataByDip";
        public const string WEBAPI_ACTION_GetCertificatoMalattiaAllegatoById = "GetCertificatoMalattiaAllegatoById";
        public const string WEBAPI_ACTION_AddCertificatoMalattia = "AddCertificatoMalattia";
        public const string WEBAPI_ACTION_DeleteCertificatoMalattia = "DeleteCertificatoMalattia";
        public const string WEBAPI_ACTION_GetActiveExternalLinksByDip = "GetActiveExternalLinksByDip";
        public const string WEBAPI_ACTION_GetIllnessCertificateAttachmentRequiredSetting = "GetIllnessCertificateAttachmentRequiredSetting";
        public const string WEBAPI_ACTION_RequestRicAuthRevocation = "RequestRicAuthRevocation";
        public const string WEBAPI_ACTION_GetCatDocumentiByAzi = "GetCatDocumentiByAzi";
        public const string WEBAPI_ACTION_GetPublishedDocumentiMetaDataByDip = "GetPublishedDocumentiMetaDataByDip";
        public const string WEBAPI_ACTION_GetDocumentoContentById = "GetDocumentoContentById";
        /// <summary>
        /// Nothing in this class enumerates these constants, so adding an action name here needs no
        /// other change to the class.
        /// </summary>
        public const string WEBAPI_ACTION_GetGTRPianoServizioGGByDip = "GetGTRPianoServizioGGByDip";

        //SERVICES
        public const string SERVICES_ID_TASK = "TASK";
        /// <summary>
        /// Unlike most service IDs, this value does not equal the identifier's suffix:
        /// SERVICES_ID_TIMBAPP holds "ITIMBAPP". Searches for the stored text must use the value,
        /// not the name.
        /// </summary>
        public const string SERVICES_ID_TIMBAPP = "ITIMBAPP";
        public const string SERVICES_ID_GEOLOCAL = "GEOLOCAL";
        public const string SERVICES_ID_CEDO = "CEDO";
        /// <summary>
        /// This value also differs from its suffix: SERVICES_ID_AUTH holds "RAUTH".
        /// </summary>
        public const string SERVICES_ID_AUTH = "RAUTH";
        /// <summary>
        /// SERVICES_ID_STR holds "AUTSTL", which does not match the identifier's suffix.
        /// </summary>
        public const string SERVICES_ID_STR = "AUTSTL";
        public const string SERVICES_ID_ACT = "ACT";
        public const string SERVICES_ID_VTIMB = "VTIMB";
        public const string SERVICES_ID_ITIMBNFC = "ITIMBNFC";
        public const string SERVICES_ID_ITIMBOFF = "ITIMBOFF";
        public const string SERVICES_ID_PRENMENSA = "PRENMENSA";
        /// <summary>
        /// This sits among the service IDs but has no SERVICES_ prefix, so a search for
        /// SERVICES_ID_ will not find it.
        /// </summary>
        public const string ID_RESPAPPR = "RESPAPPR";
        /// <summary>
        /// This value is a prefix of SERVICES_ID_LEAVEABSVW's value. A prefix or substring match on
        /// "LEAVEABS" therefore also matches "LEAVEABSVW"; only an exact comparison tells the two
        /// apart.
        /// </summary>
        public const string SERVICES_ID_LEAVEABS = "LEAVEABS";
        public const string SERVICES_ID_LEAVEABSVW = "LEAVEABSVW";
        public const string SERVICES_ID_ITIMBLUOG = "ITIMBLUOG";
        public const string SERVICES_ID_CRTWEB = "CRTWEB";
        public const string SERVICES_ID_RENDCONTIND = "RENDCONTIND";
        /// <summary>
        /// SERVICES_ID_CALENDAR holds "MOBILECAL", not "CALENDAR".
        /// </summary>
        public const string SERVICES_ID_CALENDAR = "MOBILECAL";
        public const string SERVICES_ID_CERTMAL = "CERTMAL";
        public const string SERVICES_ID_DOC = "DOC";
        public const string SERVICES_ID_VTR = "VTR";
        /// <summary>
        /// All 22 service ID values in this block are distinct, so an exact comparison picks out
        /// exactly one of them.
        /// </summary>
        public const string SERVICES_ID_ACCUMUL = "ACCUMUL";

        //ASS_PRES_CAU TIPO_RET_DIF
        public const int TIPO_RET_DIF_FER = 1;
        /// <summary>
        /// The two codes are 1 and 2. When a byte? field such as PresCauDto.TipoRetDif is compared
        /// with them, it is widened to int, and a null value equals neither code.
        /// </summary>
        public const int TIPO_RET_DIF_PER = 2;        

        /// <summary>
        /// This is an empty public constructor. An instance carries no data, because every member
        /// is a const reached through the class name.
        /// </summary>
        public ClientServerSharedConstants()
        {
        }

    }

}
