/*
 * Gives every service its proxy, user database and session, taken from Resolver when the object is
 * built, plus a cache-first read scheme on top of the user database. TryGetData returns stored
 * rows at once and refreshes them from the server in a background task, waiting on the server only
 * when the collection for that key is empty. InvalidateLocalData empties a key so the next read
 * waits for fresh data. Each cache key names one collection in the user database.
 */
using Evbetra.UfficioWeb.MobileApp.Forms.Helpers;
using System;
using System.Linq;
using System.Collections.Generic;
using System.Threading.Tasks;
using LiteDB;
using Evbetra.UfficioWeb.MobileApp.Forms.Model;
using UfficioWebMobileApp.Forms;

namespace Evbetra.UfficioWeb.MobileApp.Forms.Services
{
    public interface IService
    {
        SessionService SessionService { get; set; }
        UfficioWebProxy UffWebProxy { get; set; }
        IUserDb UserDb { get; set; }

        /// <summary>
        /// Two overloads: one caches a list of rows, the other a single value stored as one
        /// document.
        /// </summary>
        Task<IEnumerable<T>> TryGetData<T>(Func<Task<IEnumerable<T>>> remoteDataRetriveFunc, string key);
        Task<T> TryGetData<T>(Func<Task<T>> remoteDataRetriveFunc, string key);
        Task SaveData<T>(IEnumerable<T> data, string key);
        Task<IEnumerable<T>> GetSaveData<T>(string key);
        void InvalidateLocalData(string key);
    }

    public class ServiceBase : IService
    {
        public UfficioWebProxy UffWebProxy { get; set; }

        public IUserDb UserDb { get; set; }

        protected const string DateGetFormatString = "yyyy-MM-ddTHH:mm:ss";


        public ServiceBase()
        {
            UffWebProxy = Resolver.Resolve<UfficioWebProxy>();
            UserDb = Resolver.Resolve<IUserDb>();
            SessionService = Resolver.Resolve<SessionService>();

        }

        string _apiServerVersion = null;

        public async Task<string> ApiServerVersion()
        {
            if (_apiServerVersion != null)
                return _apiServerVersion;

            _apiServerVersion = await UffWebProxy.GetApiVersion();

            // An empty answer is stored as null, so the next call asks the server again instead of
            // caching an empty version.
            if (string.IsNullOrEmpty(_apiServerVersion))
                _apiServerVersion = null;

            return _apiServerVersion;
        }

        public SessionService SessionService
        {
            get;set;
        }


        public async Task<IEnumerable<T>> TryGetData<T>(Func<Task<IEnumerable<T>>> remoteDataRetriveFunc, string key)
        {
            var collection = UserDb.Db.GetCollection<T>(key);

            // An empty collection counts as no cache: the caller waits for the remote call, and
            // any exception from it propagates.
            if (collection.Count() == 0)
            {
                var result = await remoteDataRetriveFunc();
                //clear database
                UserDb.Db.DropCollection(key);
                collection.InsertBulk(result);

                return result;
            }
            var cached = collection.FindAll().ToList();
            //retrieve and clear/insert in database in the background
            Task.Run(async () => {
                try
                {
                    // The refresh is not awaited; failures in it are swallowed by the empty catch,
                    // so the caller still gets the older rows.
                    var result = await remoteDataRetriveFunc();
                    // The proxy answers null when the portal cannot be reached: the cache is kept.
                    if (result == null)
                        return;
                    UserDb.Db.DropCollection(key);
                    collection.InsertBulk(result);
                }
                catch
                {

                }
            });

            // Returns the rows that were there before the background refresh (read before it starts,
            // as it drops the collection), so fresh data appears only on the next call.
            return cached;
        }

        public async Task<T> TryGetData<T>(Func<Task<T>> remoteDataRetriveFunc, string key)
        {
            var collection = UserDb.Db.GetCollection<T>(key);

            if (collection.Count() == 0)
            {
                var result = await remoteDataRetriveFunc();

                UserDb.Db.DropCollection(key);
                collection.Insert(result);

                return result;
            }
            // The collection is known to be non-empty here, so First returns the value stored by
            // the earlier insert.
            var first = collection.FindAll().First();
            //retrieve and clear/insert in database in the background
            Task.Run(async () => {
                try
                {
                    var result = await remoteDataRetriveFunc();
                    // The proxy answers null when the portal cannot be reached: the cache is kept.
                    if (result == null)
                        return;
                    UserDb.Db.DropCollection(key);
                    collection.Insert(result);
                }
                catch
                {

                }
            });

            return first;
        }

        /// <summary>
        /// Replaces whatever was stored under key with data; the method has no await, so it
        /// completes synchronously.
        /// </summary>
        public async Task SaveData<T>(IEnumerable<T> data, string key)
        {
            var collection = UserDb.Db.GetCollection<T>(key);
            //clear database
            UserDb.Db.DropCollection(key);
            collection.InsertBulk(data);
        }

        public async Task<IEnumerable<T>> GetSaveData<T>(string key)
        {
            try
            {
                // Returns null rather than an empty sequence when the read throws, so callers must
                // handle both.
                return UserDb.Db.GetCollection<T>(key).FindAll();
            }
            catch(Exception exc)
            {
                return null;
            }

        }


        public void InvalidateLocalData(string key)
        {
            // After this, the next TryGetData for key finds zero rows and waits for the server
            // instead of returning cached data.
            UserDb.Db.DropCollection(key);
        }
    }
}
