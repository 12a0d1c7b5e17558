/*
 * Asks the remote Web API whether a user's password has expired, passing the username as a single
 * named parameter.
 */
using LiteDB;
using Microsoft.Extensions.Logging;
using UfficioWebMobileApp.ClientServerShared;

namespace Evbetra.UfficioWeb.MobileApp.Forms.Services
{
    public class UserService : ServiceBase
    {
        /// <summary>
        /// Controlla se la password dell'utente è scaduta
        /// </summary>
        /// <param name="username">Login accessi</param>
        /// <returns></returns>
        public async Task<bool> HasPasswordExpired(String username)
        {
            try
            {
                Dictionary<String, Object> paramsj = new Dictionary<string, object>
                    {
                        { "username", username }
                    };

                return await this.UffWebProxy.GetAsync<bool>("HasPasswordExpired", paramsj);
            }
            catch (Exception)
            {
                // Any exception from building or sending the request is reported as not expired,
                // so a failed check lets the caller continue as if the password were valid.
                return false;
            }
        }
    }
}
