/*
 * Shows toasts, snackbars and alerts by forwarding each call to Application.Current.MainPage, so a
 * main page must already be set when any method runs.
 */
using System;
using System.Threading.Tasks;
using UfficioWebMobileApp.Forms;
using Xamarin.CommunityToolkit.Extensions;
using Xamarin.Forms;

namespace Evbetra.UfficioWeb.MobileApp.Forms.Services
{
	public class DisplayNotifications : IDisplayNotifications
	{
		public async Task DisplayToastAsync(string message)
		{
			// The toast stays visible for 3000 milliseconds.
			await Application.Current.MainPage.DisplayToastAsync(message, 3000);
		}

		public async Task DisplaySnackBarAsync(string message, string actionButtonText, Func<Task> action)
		{
			await Application.Current.MainPage.DisplaySnackBarAsync(message, actionButtonText, action);
		}

		public async Task DisplayAlert(string title, string message, string cancel)
		{
			await Application.Current.MainPage.DisplayAlert(title, message, cancel);
		}

		public async Task DisplayAlert(string title, string message, string accept, string cancel)
		{
			// The user's accept or cancel choice is awaited but not passed back to the caller.
			await Application.Current.MainPage.DisplayAlert(title, message, accept, cancel);
		}
	}
}
