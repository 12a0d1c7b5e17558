using UfficioWebMobileApp.Forms;
namespace Evbetra.UfficioWeb.MobileApp.Forms.Services
{
	public class AvvisiService : ServiceBase
	{
		public async void LetturaAvviso(long idAvviso, string username)
		{
			await UffWebProxy.PostAsync<LetturaAvviso>("LetturaAvviso", new LetturaAvviso(idAvviso, username), false);
		}

		public async void ConfermaAvvisoPresaVisione(long idAvviso, string username)
		{
			await UffWebProxy.PostAsync<ConfermaAvvisoPresaVisione>("ConfermaAvvisoPresaVisione", new ConfermaAvvisoPresaVisione(idAvviso, username), false);
		}

	}
}
