/*
 * Shows messages to the user as a toast or a one-button alert.
 */
using System.Threading.Tasks;

namespace Evbetra.UfficioWeb.MobileApp.Forms.Services
{
	public interface IDisplayNotifications
	{
		Task DisplayToastAsync(string message);

		Task DisplayAlert(string title, string message, string cancel);
	}
}
