using System.Threading.Tasks;
using Xamarin.Forms;

namespace Evbetra.UfficioWeb.MobileApp.Forms.MvvmFramework
{
    public interface INavigationService
    {
        Task PushModalAsync(Page page);
        Task PopModalAsync();
    }

    /// <summary>
    /// Modal navigation on the application's main page. The modal stack is shared by the whole
    /// app, so view models can push and pop without knowing their page.
    /// </summary>
    public class NavigationService : INavigationService
    {
        public Task PushModalAsync(Page page)
        {
            return Application.Current.MainPage.Navigation.PushModalAsync(page);
        }

        public Task PopModalAsync()
        {
            return Application.Current.MainPage.Navigation.PopModalAsync();
        }
    }
}
