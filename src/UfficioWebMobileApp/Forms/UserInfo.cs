/*
 * Holds the logged-in user's identity, tokens and employee data in the session. It derives the
 * flags IsResp, IsMale and IsFemale on each read, and two static methods convert the user to and
 * from the persisted DTO field by field.
 */
using Evbetra.UfficioWeb.MobileApp.Forms.MvvmFramework;
using System;
using System.Linq;

namespace UfficioWebMobileApp.Forms
{
    public class UserInfo : ViewModelBase
    {
        public String Username { get; set; }

        /// <summary>
        /// Stored only in case of login with user and pass
        /// </summary>
        public String Password { get; set; }
        public String Nome { get; set; }
        public String Cognome { get; set; }
        public String Mansione { get; set; }
        public String Sesso { get; set; }
        public String CodiceFiscale { get; set; }
        public String Foto { get; set; }
        public Int64 IdDipWeb { get; set; }

        /// <summary>
        /// A null list makes the lifted comparison false, and an empty list also gives false.
        /// Count() walks the whole sequence on every read.
        /// </summary>
        public bool IsResp
        {
            get
            {
                return ListIDRespWeb?.Count() > 0;
            }
        }
        /// <summary>
        /// The test is case-insensitive and treats null as empty, for example "M" or "m" give true.
        /// A value that contains both letters makes both IsMale and IsFemale true.
        /// </summary>
        public bool IsMale
        {
            get
            {
                return (Sesso??"").ToLower().Contains("m");
            }
        }
        public bool IsFemale
        {
            get
            {
                return (Sesso ?? "").ToLower().Contains("f");
            }
        }



        public string AccessToken { get; set; }
        public String TokenType { get; set; }
        public int ExpiresIn { get; set; }
        public String RefreshToken { get; set; }

        public System.Collections.Generic.IEnumerable<long> ListIDRespWeb {get; set; }

        /// <summary>
        /// Copies every stored field, tokens and Password included. The flags are not stored and
        /// are recomputed after conversion back. A null u throws NullReferenceException.
        /// </summary>
        public static Evbetra.UfficioWeb.MobileApp.Forms.Dto.UserInfoDto ToUserInfoDto(UserInfo u)
        {
            return new Evbetra.UfficioWeb.MobileApp.Forms.Dto.UserInfoDto()
            {
                Username = u.Username,
                Nome = u.Nome,
                Cognome = u.Cognome,
                Sesso = u.Sesso,
                CodiceFiscale = u.CodiceFiscale,
                IdDipWeb = u.IdDipWeb,
                Foto = u.Foto,
                Mansione = u.Mansione,
                ListIDRespWeb = u.ListIDRespWeb,
                AccessToken = u.AccessToken,
                TokenType = u.TokenType,
                ExpiresIn = u.ExpiresIn,
                RefreshToken = u.RefreshToken,
                Password = u.Password
            };
        }

        /// <summary>
        /// The inverse of ToUserInfoDto over the same fields, so a field added to one method must
        /// be added to the other for a round trip to keep it.
        /// </summary>
        public static UserInfo FormUserInfoDto(Evbetra.UfficioWeb.MobileApp.Forms.Dto.UserInfoDto u)
        {
            return new UserInfo()
            {
                Username = u.Username,
                Nome = u.Nome,
                Cognome = u.Cognome,
                Sesso = u.Sesso,
                CodiceFiscale = u.CodiceFiscale,
                IdDipWeb = u.IdDipWeb,
                Foto = u.Foto,
                Mansione = u.Mansione,
                ListIDRespWeb = u.ListIDRespWeb,
                AccessToken = u.AccessToken,
                TokenType = u.TokenType,
                ExpiresIn = u.ExpiresIn,
                RefreshToken = u.RefreshToken,
                Password = u.Password
            };
        }
    }

  
}
