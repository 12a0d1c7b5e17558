/*
 * Reads employee documents from the server: the document categories of a company, the metadata of
 * documents published to an employee, and the content of a single document. Each method builds a
 * parameter dictionary and calls the proxy's typed GET; content is requested by document id
 * together with employee id.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using Evbetra.UfficioWeb.MobileApp.Forms.Dto;
using Evbetra.UfficioWeb.MobileApp.Forms.Dto.Documenti;
using UfficioWebMobileApp.Forms;

namespace Evbetra.UfficioWeb.MobileApp.Forms.Services
{
    public class DocumentiService : ServiceBase
    {
        public async Task<IEnumerable<CatDocumentiDto>> GetCatDocumentiByAzi(long idAziWeb)
        {
            Dictionary<string, object> parameters = new Dictionary<string, object>
            {
                { "idAziWeb", idAziWeb }
            };

            return await UffWebProxy.GetAsync<IEnumerable<CatDocumentiDto>>("GetCatDocumentiByAzi", parameters);
        }

        /// <summary>
        /// Ottiene tutti i documenti pubblicati associati al dipendente restituendo il messaggio minimo per la lista dei documenti del dipendente.
        /// </summary>
        public async Task<IEnumerable<DocumentiDto>> GetPublishedDocumentiByDipAsync(long idDipWeb)
        {
            Dictionary<string, object> parameters = new Dictionary<string, object>
            {
                { "idDipWeb", idDipWeb }
            };

            // The endpoint name differs from the method name: the server is asked only for
            // metadata here, not for file bodies.
            return await UffWebProxy.GetAsync<IEnumerable<DocumentiDto>>("GetPublishedDocumentiMetaDataByDip", parameters);
        }

        public async Task<FileContentDto> GetFileContentByDocumentIdAsync(long idDocumento, long idDipWeb)
        {
            // Both the document id and the employee id are sent. The endpoint is
            // GetDocumentoContentById, not the GetFileContentByDocumentId used by ActService.
            Dictionary<string, object> parameters = new Dictionary<string, object>
            {
                { "idDocumento", idDocumento },
                { "idDipWeb", idDipWeb }
            };

            return await UffWebProxy.GetAsync<FileContentDto>("GetDocumentoContentById", parameters);
        }

    }
}
