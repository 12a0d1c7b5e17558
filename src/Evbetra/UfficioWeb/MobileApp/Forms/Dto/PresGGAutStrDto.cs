namespace Evbetra.UfficioWeb.MobileApp.Forms.Dto
{
    /// <summary>
    /// Overtime authorisation of a day; the app reads none of its fields.
    /// </summary>
    public class PresGGAutStrDto
    {
    }
}
