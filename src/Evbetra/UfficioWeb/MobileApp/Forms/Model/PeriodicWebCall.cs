using System;
using System.Threading.Tasks;

using Evbetra.UfficioWeb.MobileApp.Forms.Helpers;
using Evbetra.UfficioWeb.MobileApp.Forms.Services;

using Matcha.BackgroundService;

using Serilog;

using Xamarin.Essentials;
using Xamarin.Forms;

namespace Evbetra.UfficioWeb.MobileApp.Forms.Model
{
    /// <summary>
    /// Background job: sends the clock-ins buffered while offline and, when some went through,
    /// sends "OfflineTimbSent" so that TimbPage reloads its list.
    /// </summary>
    public class PeriodicWebCall : IPeriodicTask
    {
        public PeriodicWebCall(int seconds)
        {
            Interval = TimeSpan.FromSeconds(seconds);
        }

        public TimeSpan Interval { get; set; }

        public async Task<bool> StartJob()
        {
            try
            {
                if (Resolver.Resolve<SessionService>().GetCurrentUserInfo() != null
                    && Connectivity.NetworkAccess == NetworkAccess.Internet
                    && await Resolver.Resolve<TimbService>().PushLocalTimb() > 0)
                {
                    Device.BeginInvokeOnMainThread(() => MessagingCenter.Send(this, "OfflineTimbSent"));
                }
            }
            catch (Exception ex)
            {
                Log.Warning(ex, "Invio delle timbrature offline non riuscito");
            }
            // True keeps the job scheduled for the next run.
            return true;
        }
    }
}
