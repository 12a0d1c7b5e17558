/*
 * Declares WeekDayModel, an empty class with no members.
 */
namespace Evbetra.UfficioWeb.MobileApp.Forms.Model
{
    public class WeekDayModel
    {
    }
}
