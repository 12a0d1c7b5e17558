/*
 * Extends RequestDto with a typed payload. The new() constraint lets the token-only constructor
 * start with an empty T.
 */
using System;
using UfficioWebMobileApp.Forms;

namespace UfficioWebMobileApp.ClientServerShared
{
    public class SimpleRequestDto<T> : RequestDto where T : new()
    {
        public T Data { get; private set; }


        /// <summary>
        /// Used during deserialization of incoming object
        /// </summary>
        public SimpleRequestDto(String accessToken, String username, long idDipWeb): base(accessToken, username, idDipWeb)
        {

            this.Data = new T();
        }

        /// <summary>
        /// Takes the credentials from userInfo and stores data as given, so a null data stays null.
        /// </summary>
        public SimpleRequestDto(UserInfo userInfo, T data) : base(userInfo.AccessToken, userInfo.Username, userInfo.IdDipWeb)
        {
            {
                this.Data = data;
            }
        }

        /// <summary>
        /// When Data is null, the null-conditional call yields null and the string ends after
        /// "Data: ".
        /// </summary>
        public override string ToString()
        {
            return "AuthToken: " + AccessToken + " Data: " + Data?.ToString();
        }

    }
}
