using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Evbetra.UfficioWeb.MobileApp.Forms.Dto;
using Evbetra.UfficioWeb.MobileApp.Forms.Dto.CertificatiMalattia;

namespace Evbetra.UfficioWeb.MobileApp.Forms.Services
{
	public class CertificatiMalattiaService : ServiceBase
	{
		/// <summary>
		/// Listing and adding need API 1.128.0, while deleting needs 1.142.0. Both checks return
		/// false when the server is older or the check throws.
		/// </summary>
		public async Task<bool> CheckCertificatiMalattiaMinimumVersionAsync(string currentApiVersion = "")
		{
			try
			{
				// verifica se la versione di API è la minima richiesta per il servizio
				return await UffWebProxy.CheckMinimumApiVersion("1.128.0", currentApiVersion);
			}
			catch (Exception ex)
			{
				return false;
			}
		}
		public async Task<bool> CheckCertificatiMalattiaDeleteMinimumVersionAsync(string currentApiVersion = "")
		{
			try
			{
				// verifica se la versione di API è la minima richiesta per il servizio
				return await UffWebProxy.CheckMinimumApiVersion("1.142.0", currentApiVersion);
			}
			catch (Exception ex)
			{
				return false;
			}
		}
		/// <summary>
		/// Ottiene i certificati di malattia di un dipendente filtrando per periodo di validità.
		/// </summary>
		/// <param name="idDipWeb">Id del dipendente.</param>
		/// <param name="dateFrom">Data inizio ricerca.</param>
		/// <param name="dateTo">Data fine ricerca</param>
		public async Task<IEnumerable<CertificatoMalattiaDto>> GetCertificatiMalattiaMetaDataByDip(long idDipWeb, DateTime dateFrom, DateTime dateTo)
		{
			// Dates are sent as DateGetFormatString strings, as in ActService, whereas GTRService
			// passes raw DateTime values.
			Dictionary<string, object> parameters = new Dictionary<string, object>
			{
				{ "idDipWeb", idDipWeb },
				{ "dateFrom", dateFrom.ToString(DateGetFormatString) },
				{ "dateTo", dateTo.ToString(DateGetFormatString) }
			};

			return await UffWebProxy.GetAsync<IEnumerable<CertificatoMalattiaDto>>("GetCertificatiMalattiaMetaDataByDip", parameters);
		}

		/// <summary>
		/// Ottiene l'allegato di un certificato di malattia come array di byte.
		/// </summary>
		/// <param name="id">ID Certificato di malattia da ricercare.</param>
		public async Task<FileContentDto> GetCertificatoMalattiaAllegatoById(Guid id)
		{
			Dictionary<string, object> parameters = new Dictionary<string, object>
			{
				{ "id", id }
			};

			return await UffWebProxy.GetAsync<FileContentDto>("GetCertificatoMalattiaAllegatoById", parameters);
		}

		/// <summary>
		/// Aggiunge un certificato di malattia completo di allegato.
		/// </summary>
		public async Task AddCertificatoMalattia(
			Guid id,
			long idDipWeb,
			DateTime? startDate,
			DateTime? endDate,
			int? protocolNo,
			string note,
			string nomeAllegato,
			byte[] allegato)
		{
			// The nullable dates and protocol number pass through unchanged, and the attachment
			// bytes travel in the same request as the metadata.
			var dto = new AddCertificatoMalattiaDto()
			{
				ID = id,
				IDDipWeb = idDipWeb,
				StartDate = startDate,
				EndDate = endDate,
				ProtocolNo = protocolNo,
				Note = note,
				NomeAllegato = nomeAllegato,
				Allegato = allegato
			};

			await UffWebProxy.PostAsync<AddCertificatoMalattiaDto>("AddCertificatoMalattia", dto, true);
		}

		/// <summary>
		/// Cancella un certificato di malattia completo di allegato.
		/// </summary>
		public async Task DeleteCertificatoMalattia(Guid id)
		{
			_ = await UffWebProxy.DeleteAsync($"DeleteCertificatoMalattia/{id}", true);
		}

        /// <summary>
        /// Defaults to false when the server is older than 1.133.0 or any exception occurs. Only
        /// the exception case is logged, so an older server silently means the attachment is not
        /// required.
        /// </summary>
        public async Task<bool> GetIllnessCertificateAttachmentRequiredSetting()
        {
            try
            {
				if (await UffWebProxy.CheckMinimumApiVersion("1.133.0"))
				{
					return await UffWebProxy.GetAsync<bool>("GetIllnessCertificateAttachmentRequiredSetting");
				}
            }
            catch (Exception e)
            {
                Serilog.Log.Error(e, "Errore durante ottenimento configurazione obbligatorietà allegato Certificato di malattia");
            }

            return false;
        }

    }
}
