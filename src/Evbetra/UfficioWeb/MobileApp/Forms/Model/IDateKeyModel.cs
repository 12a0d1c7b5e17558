using System;

namespace Evbetra.UfficioWeb.MobileApp.Forms.Model
{
    /// <summary>
    /// An item that WeekGrid places on the day of its DateKey.
    /// </summary>
    public interface IDateKeyModel
    {
        DateTime DateKey { get; }
    }
}
