/*
 * Carries the access token, the username and the employee ID that an outgoing call needs. The
 * private setters fix all three at construction.
 */
using System;
using UfficioWebMobileApp.Forms;

namespace UfficioWebMobileApp.ClientServerShared
{
    public class RequestDto
    {

        public RequestDto(string accessToken, String username, long idDipWeb)
        {
            this.AccessToken = accessToken;
            this.Username = username;
            this.IDDipWeb = idDipWeb;
        }


        /// <summary>
        /// Copies the three values from userInfo at the moment of the call, so later changes to
        /// userInfo do not reach this request. A null userInfo throws NullReferenceException.
        /// </summary>
        public RequestDto(UserInfo userInfo)
        {
            this.AccessToken = userInfo.AccessToken;
            this.Username = userInfo.Username;
            this.IDDipWeb = userInfo.IdDipWeb;
        }

        public string AccessToken { get; private set; }
        public String Username { get; private set; }
        public long IDDipWeb { get; private set; }



    }
}
