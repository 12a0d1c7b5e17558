/*
 * Lists the two device form factors, phone and tablet.
 */
namespace Evbetra.UfficioWeb.MobileApp.Forms.Droid.Enums
{
    public enum DeviceFormType
    {
        Phone,
        Tablet
    }
}
