using Microsoft.Extensions.DependencyInjection;

namespace Evbetra.UfficioWeb.MobileApp.Forms.Helpers
{
    /// <summary>
    /// Service locator over App.ServiceProvider. A concrete type that is not registered is built
    /// with its constructor dependencies taken from the container.
    /// </summary>
    public static class Resolver
    {
        public static T Resolve<T>()
        {
            return App.ServiceProvider.GetService<T>() ?? ActivatorUtilities.CreateInstance<T>(App.ServiceProvider);
        }
    }
}
