namespace Evbetra.UfficioWeb.MobileApp.Forms.MvvmFramework
{
    /// <summary>
    /// Marks the view models that App registers in the container by assembly scan.
    /// </summary>
    public interface IViewModel
    {
    }
}
