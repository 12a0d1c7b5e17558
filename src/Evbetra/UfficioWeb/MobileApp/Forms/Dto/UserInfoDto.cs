/*
 * Keeps the signed-in user's profile, credentials and tokens together in one record, so storing or
 * deleting it handles all of them at once.
 */
using System.Collections.Generic;

namespace Evbetra.UfficioWeb.MobileApp.Forms.Dto
{
    /// <summary>
    /// Signed-in user as kept in the local database, keyed by Username.
    /// </summary>
    public class UserInfoDto
    {
        public string Username { get; set; }
        public string Password { get; set; }
        public string Nome { get; set; }
        public string Cognome { get; set; }
        public string Mansione { get; set; }
        public string Sesso { get; set; }
        public string CodiceFiscale { get; set; }
        public string Foto { get; set; }
        public long IdDipWeb { get; set; }
        /// <summary>
        /// Several ids can be held here; the enumerable itself may also be null.
        /// </summary>
        public IEnumerable<long> ListIDRespWeb { get; set; }
        /// <summary>
        /// AccessToken, TokenType, ExpiresIn and RefreshToken sit in the same record as Password.
        /// </summary>
        public string AccessToken { get; set; }
        public string TokenType { get; set; }
        public int ExpiresIn { get; set; }
        public string RefreshToken { get; set; }
    }
}
