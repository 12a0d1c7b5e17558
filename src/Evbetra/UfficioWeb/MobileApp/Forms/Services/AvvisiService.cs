/*
 * Sends the user's interactions with a notice to the server: one call records that the notice was
 * read, the other confirms acknowledgement, and each posts a small object built from the notice id
 * and username.
 */
using UfficioWebMobileApp.Forms;
namespace Evbetra.UfficioWeb.MobileApp.Forms.Services
{
	public class AvvisiService : ServiceBase
	{
		public async Task LetturaAvviso(long idAvviso, string username)
		{
			await UffWebProxy.PostAsync<LetturaAvviso>("LetturaAvviso", new LetturaAvviso(idAvviso, username), true);
		}

		public async Task ConfermaAvvisoPresaVisione(long idAvviso, string username)
		{
			await UffWebProxy.PostAsync<ConfermaAvvisoPresaVisione>("ConfermaAvvisoPresaVisione", new ConfermaAvvisoPresaVisione(idAvviso, username), true);
		}

	}
}
