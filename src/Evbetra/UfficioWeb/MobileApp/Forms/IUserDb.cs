/*
 * Exposes one LiteDatabase together with a PurgeAllDatabase call on it.
 */
using LiteDB;

namespace Evbetra.UfficioWeb.MobileApp.Forms
{
    public interface IUserDb
    {
        LiteDatabase Db { get; }

        void PurgeAllDatabase();
    }
}
