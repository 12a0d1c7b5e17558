/*
 * Wraps a LiteDatabase supplied by the caller and exposes it through Db. The static
 * ConfigureMapping registers entity types on LiteDB's global BsonMapper, naming for most of them
 * the member used as document id; it is not called by this class. PurgeAllDatabase empties the
 * store by dropping every collection.
 */
using LiteDB;
using System.Linq;
using UfficioWebMobile.Shared;
using UfficioWebMobileApp.ClientServerShared;

namespace Evbetra.UfficioWeb.MobileApp.Forms
{
    /// <summary>
    /// Database for storing the user information.
    /// </summary>
    public class UserDb : Evbetra.UfficioWeb.MobileApp.Forms.IUserDb
    {
        private LiteDatabase db;

        public static void ConfigureMapping()
        {
            var mapper = BsonMapper.Global;

            // No Id is named here, so LiteDB's default id convention applies to this type.
            mapper.Entity<Evbetra.UfficioWeb.MobileApp.Forms.Dto.PresCartWebGGDto>();
            mapper.Entity<PresRicAuthDto>()
                .Id(x => x.IDAuth);

            mapper.Entity<PresCauDto>()
                .Id(x => x.IDPresCau);

            mapper.Entity<DipServiceDto>()
            .Id(x => x.IDServices);

            // Keyed by description text, so two entries with the same Descriz share one document
            // key.
            mapper.Entity<CastRetDifDto>()
                .Id(x => x.Descriz);

            mapper.Entity<AccumuliGridsDto>()
                .Id(x => x.IDAccumuloGridWeb);

            mapper.Entity<Evbetra.UfficioWeb.MobileApp.Forms.Dto.UserInfoDto>()
                .Id(x => x.Username);

            mapper.Entity<TimbDto>()
                .Id(x => x.LocalID);
        }

        public LiteDatabase Db => db;

        public UserDb(LiteDatabase db)
        {
            this.db = db;
        }

        public void PurgeAllDatabase()
        {
            // ToList copies the names first, so dropping collections does not change the sequence
            // being looped over.
            var list = this.db.GetCollectionNames().ToList();
            foreach (var c in list)
            {
                this.db.DropCollection(c);
            }
        }
    }
}
