/*
 * Keeps the current user's info in memory, backed by the first UserInfoDto stored in the user
 * database. Storing upserts by Username and replaces the in-memory copy. Clearing purges the whole
 * user database and then raises UserInfoDeletedEvent with the info that was current.
 */
using Evbetra.UfficioWeb.MobileApp.Forms.Helpers;
using LiteDB;
using System;
using System.Linq;
using UfficioWebMobileApp.Forms;
using DtoUserInfo= Evbetra.UfficioWeb.MobileApp.Forms.Dto.UserInfoDto;

namespace Evbetra.UfficioWeb.MobileApp.Forms.Services
{
    public class SessionService
    {
        IUserDb db;

        public event Action<string, UserInfo> UserInfoDeletedEvent;

        private void notifyUserInfoDeleted(string messageToUser, UserInfo deletedUserInfo)
        {
            UserInfoDeletedEvent?.Invoke(messageToUser, deletedUserInfo);
        }

        public SessionService()
        {
            db = Resolver.Resolve<IUserDb>();
        }

        private UserInfo _userInfoCache;

        public UserInfo GetCurrentUserInfo()
        {
            if (_userInfoCache == null)
            {
                // Only the first stored record is used; when there is none, the cache stays null
                // and every later call queries the database again.
                var userInfDto = db.Db.GetCollection<DtoUserInfo>().FindAll().FirstOrDefault();
                if (userInfDto != null)
                {
#pragma warning disable CS0618 // Il tipo o il membro è obsoleto
                    _userInfoCache = UserInfo.FormUserInfoDto(userInfDto);
#pragma warning restore CS0618 // Il tipo o il membro è obsoleto
                }
                else
                {
                    _userInfoCache = null;
                }
            }

            return _userInfoCache;
        }


        public void StoreSessionUserInfo(UserInfo userInfo)
        {
            _userInfoCache = null;
            if (db.Db.GetCollection<DtoUserInfo>().Exists(r => r.Username == userInfo.Username))
            {
#pragma warning disable CS0618 // Il tipo o il membro è obsoleto
                db.Db.GetCollection<DtoUserInfo>().Update(UserInfo.ToUserInfoDto(userInfo));
#pragma warning restore CS0618 // Il tipo o il membro è obsoleto
            }
            else
            {
#pragma warning disable CS0618 // Il tipo o il membro è obsoleto
                db.Db.GetCollection<DtoUserInfo>().Insert(UserInfo.ToUserInfoDto(userInfo));
#pragma warning restore CS0618 // Il tipo o il membro è obsoleto
            }
            // The cache holds the caller's object itself, not a value read back from the database.
            _userInfoCache = userInfo;
        }

        public void ClearUserInfoAndCastRetDifAndNotifyUserInfoDeleted(string messaggioPerUtenteOpzionale)
        {
            // Read before purging so handlers still receive the old info, which is null when
            // nothing was stored.
            var userInfo = GetCurrentUserInfo();
            _userInfoCache = null;
            db.PurgeAllDatabase();
            // Raised after the purge, so handlers already see the database cleared.
            notifyUserInfoDeleted(messaggioPerUtenteOpzionale, userInfo);
        }
    }
}
