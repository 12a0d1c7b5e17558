/*
 * Drives login and authenticated calls on top of a new UfficioWebRestClient per call. Each login
 * path gets a token, then calls GetDipDto with that token and IDDipWeb 0. It builds a UserInfo
 * from both replies and stores it in the session service. The data methods read that stored user,
 * make the call, and on TokenExpiredException run retryLoginAfterTokenExpiredAsync. They then
 * re-read the user and repeat the call once. Refresh uses the refresh token when one exists and
 * saved credentials otherwise. When refresh fails, the session is cleared and the second call runs
 * with whatever the session then returns.
 */
using Newtonsoft.Json;
using Serilog;
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using Evbetra.UfficioWeb.MobileApp.Forms.Services;
using Evbetra.UfficioWeb.MobileApp.Forms.Helpers;
using UfficioWebMobileApp.ClientServerShared;

namespace UfficioWebMobileApp.Forms
{
    public class RestClientWrapper
    {
        /// <summary>
        /// The shared store between the login methods, which write the user, and the data methods,
        /// which read it. It is resolved once in the constructor.
        /// </summary>
        private SessionService _sessionService;

        public RestClientWrapper()
        {
            this._sessionService = Resolver.Resolve<SessionService>();
        }

        /// <summary>
        /// A fresh client on each public call. No client state is kept between calls.
        /// </summary>
        private UfficioWebRestClient createRestClient()
        {
            return new UfficioWebRestClient();
        }


        /// <summary>
        /// Any failure throws before the session is touched, so the stored user changes only after
        /// both the token call and GetDipDto succeed.
        /// </summary>
        public async Task<UserInfo> LoginAsync(LoginRequestDto loginRequestDTO)
        {
            var c = createRestClient();

            var loginResponse = await c.LoginAsync(loginRequestDTO);

            // Error being non-blank is the only failure test on the token reply. The lowercase
            // comparison means "MFA_REQUIRED" and "mfa_required" both raise MfaRequredException
            // with the reply's MfaToken. Every other error becomes a plain Exception that shows
            // ErrorDescription and the code in brackets.
            if (!String.IsNullOrWhiteSpace(loginResponse.Error))
            {
                if (loginResponse.Error.ToLower()=="mfa_required")
                {
                    throw new MfaRequredException(loginResponse.MfaToken);
                }
                else
                {
                    throw new Exception(loginResponse.ErrorDescription + " (" + loginResponse.Error + ")");
                }
            }

            // IDDipWeb is sent as 0 here. The real ID is only known from dip.IDDipWeb in the reply
            // below.
            var requestDto = new RequestDto(loginResponse.AccessToken,
                                                        loginRequestDTO.Username, 0);

            SimpleResponseDto<DipDto> dipResponse = await c.GetDipDto(requestDto);

            // The Error flag is the only check. When it is false, Data is used as is, and a null
            // Data would throw at the first dip access.
            if (dipResponse.Error)
            {
                throw new Exception(dipResponse.Message + " " + dipResponse.ErrorDescription);
            }

            // Convert ResponseDto to UserInfo type and save it for easy access
            var dip = dipResponse.Data;
            // Password is copied from the request so that RefreshLoginAsync can log in again with
            // credentials when no refresh token is stored.
            UserInfo user = new UserInfo
            {
                Username = loginRequestDTO.Username,
                AccessToken = loginResponse.AccessToken,
                Nome = dip.Nome,
                Cognome = dip.Cognome,
                Mansione = dip.Mansione,
                Sesso = dip.Sesso,
                CodiceFiscale = dip.CodFiscale,
                Foto = dip.Foto,
                IdDipWeb = dip.IDDipWeb,
                TokenType = loginResponse.TokenType,
                ExpiresIn = loginResponse.ExpiresIn,
                RefreshToken = loginResponse.RefreshToken,
                ListIDRespWeb= dip.ListIDRespWeb,
                Password = loginRequestDTO.Password
            };

            // UserInfo in memory
            _sessionService.StoreSessionUserInfo(user);


            // The caller gets the same instance the session now holds.
            return user;
        }



        /// <summary>
        /// Does the same as the credential login, but any non-blank Error, including
        /// "mfa_required", becomes a plain Exception and never MfaRequredException.
        /// </summary>
        public async Task<UserInfo> LoginAsync(Login2FACodeRequestDto loginRequestDTO)
        {
            var c = createRestClient();

            var loginResponse = await c.LoginAsync(loginRequestDTO);
            if (!String.IsNullOrWhiteSpace(loginResponse.Error))
            {
                throw new Exception(loginResponse.ErrorDescription + " (" + loginResponse.Error + ")");
            }

            var requestDto = new RequestDto(loginResponse.AccessToken,
                                                        loginRequestDTO.Username, 0);

            SimpleResponseDto<DipDto> dipResponse = await c.GetDipDto(requestDto);

            if (dipResponse.Error)
            {
                throw new Exception(dipResponse.Message + " " + dipResponse.ErrorDescription);
            }

            // Convert ResponseDto to UserInfo type and save it for easy access
            var dip = dipResponse.Data;
            UserInfo user = new UserInfo
            {
                Username = loginRequestDTO.Username,
                AccessToken = loginResponse.AccessToken,
                Nome = dip.Nome,
                Cognome = dip.Cognome,
                Mansione = dip.Mansione,
                Sesso = dip.Sesso,
                CodiceFiscale = dip.CodFiscale,
                Foto = dip.Foto,
                IdDipWeb = dip.IDDipWeb,
                TokenType = loginResponse.TokenType,
                ExpiresIn = loginResponse.ExpiresIn,
                RefreshToken = loginResponse.RefreshToken,
                ListIDRespWeb = dip.ListIDRespWeb,
                Password = loginRequestDTO.Password
            };

            // UserInfo in memory
            _sessionService.StoreSessionUserInfo(user);


            return user;
        }





        /// <summary>
        /// Username comes from the SSO reply rather than from the caller. The user built below
        /// stores no Password.
        /// </summary>
        public async Task<UserInfo> LoginSSOAsync(String provider)
        {
            UfficioWebRestClient c = createRestClient();

            LoginSSOResponseDto loginResponse = await c.LoginSSOAsync(provider);

            // http request OK, now check if authentication is also OK
            RequestDto requestDto = new RequestDto(loginResponse.AccessToken,
                                                        loginResponse.Username, 0);

            // Success of the SSO call is judged only through this employee lookup made with its
            // token.
            SimpleResponseDto<DipDto> dipResponse = await c.GetDipDto(requestDto);

            if (dipResponse.Error)
            {
                throw new Exception(dipResponse.Message + " " + dipResponse.ErrorDescription);
            }
            // Convert ResponseDto to UserInfo type and save it for easy access
            DipDto dip = dipResponse.Data;
            // TokenType is fixed to "bearer" instead of being read from the reply.
            UserInfo user = new UserInfo
            {
                Username = loginResponse.Username,
                AccessToken = loginResponse.AccessToken,
                Nome = dip.Nome,
                Cognome = dip.Cognome,
                Mansione = dip.Mansione,
                Sesso = dip.Sesso,
                CodiceFiscale = dip.CodFiscale,
                Foto = dip.Foto,
                IdDipWeb = dip.IDDipWeb,
                TokenType = "bearer",
                ExpiresIn = loginResponse.ExpiresIn,
                RefreshToken = loginResponse.RefreshToken,
                ListIDRespWeb = dip.ListIDRespWeb
            };

            _sessionService.StoreSessionUserInfo(user);


            return user;
        }

        /// <summary>
        /// Refresh login any time the accesstoken is expired,
        /// by refresh token if available, otherwise with username and password
        /// </summary>
        /// <returns></returns>
        public async Task<UserInfo> RefreshLoginAsync()
        {
            // GetCurrentUserInfo must return a user here, or the RefreshToken read below throws
            // NullReferenceException.
            var c = createRestClient();

            UserInfo user = _sessionService.GetCurrentUserInfo();
            LoginRequestDto credentialsLoginRequestDTO = null;
            // A blank refresh token falls back to a full credential login. That path stores its
            // own new UserInfo and can throw MfaRequredException like any first login.
            if (String.IsNullOrWhiteSpace(user.RefreshToken))
            {
                Log.Verbose("Refresh by using saved credentials");
                // Just in case refresh token method not exists or not available
                // Perform old login method
                credentialsLoginRequestDTO
                    = new LoginRequestDto(user.Username, user.Password);

                return await this.LoginAsync(credentialsLoginRequestDTO);
            } else
            {
                Log.Verbose("Refresh by using refresh token");
                // Use Refresh Token if available as retrieved by last normal login
                LoginResponseDto loginResponse = await c.RefreshLoginAsync(user.AccessToken, user.RefreshToken);

                if(!String.IsNullOrWhiteSpace(loginResponse.Error)) {
                    throw new Exception(loginResponse.ErrorDescription + " (" + loginResponse.Error + ")");
                }

                var requestDto = new RequestDto(loginResponse.AccessToken,
                                                        user.Username, 0);


                SimpleResponseDto<DipDto> dipResponse = await c.GetDipDto(requestDto);

                if (dipResponse.Error)
                {
                    throw new Exception(dipResponse.Message + " " + dipResponse.ErrorDescription);
                }
                // Convert ResponseDto to UserInfo type and save it for easy access
                DipDto dip = dipResponse.Data;
                // Username is kept from the stored user, while tokens and employee data come from
                // the new replies. Password is not carried into u, so the stored user has none
                // after this refresh.
                UserInfo u = new UserInfo()
                {
                    Username = user.Username,
                    AccessToken = loginResponse.AccessToken,
                    Nome = dip.Nome,
                    Cognome = dip.Cognome,
                    Mansione = dip.Mansione,
                    Sesso = dip.Sesso,
                    CodiceFiscale = dip.CodFiscale,
                    Foto = dip.Foto,
                    IdDipWeb = dip.IDDipWeb,
                    TokenType = loginResponse.TokenType,
                    ExpiresIn = loginResponse.ExpiresIn,
                    RefreshToken = loginResponse.RefreshToken,
                    ListIDRespWeb = dip.ListIDRespWeb
                };

                _sessionService.StoreSessionUserInfo(u);


                return u;
            }
            
        }


        /// <summary>
        /// Exceptions from RefreshLoginAsync never leave this method. On failure the session
        /// service is asked to clear the user and related data and to notify, and the method still
        /// returns normally, so callers go on to their retry call.
        /// </summary>
        public async Task retryLoginAfterTokenExpiredAsync()
        {
            bool needToShowLoginBecauseOfFailedRetry = false;

            try
            {
                Log.Verbose("Try refresh user autentication");
                await this.RefreshLoginAsync();
            }
            catch (Exception)
            {
                needToShowLoginBecauseOfFailedRetry = true;
                Log.Verbose("Unable to refresh user autentication");
            }


            if (needToShowLoginBecauseOfFailedRetry)
            {
                // This fixed message is handed to the session service together with the clearing
                // request.
                var errorMessage = "Il server ha risposto con un problema di autenticazione utente.";

                _sessionService.ClearUserInfoAndCastRetDifAndNotifyUserInfoDeleted(errorMessage);
            }

        }

        /// <summary>
        /// Single-retry pattern shared by the data methods below. Only TokenExpiredException leads
        /// to a retry, and any other exception goes straight to the caller.
        /// </summary>
        public async Task<List<AvvisoDto>> GetAvvisiListWithRetry()
        {
            bool needToRetry = false;
            var c = createRestClient();

            var user = _sessionService.GetCurrentUserInfo();
            try
            {
                return await c.GetAvvisiList(user);
            }
            catch (TokenExpiredException)
            {
                needToRetry = true;
            }

            // This is reached only after a TokenExpiredException. The retried call is not guarded,
            // so a second expiry or any failure there propagates.
            if (needToRetry)
            {
                await retryLoginAfterTokenExpiredAsync();
                // The user is re-read because a refresh stores a new UserInfo with a new
                // AccessToken, while the earlier object still holds the expired one.
                user = _sessionService.GetCurrentUserInfo();

                return await c.GetAvvisiList(user);
            }
            return null;
        }

        /// <summary>
        /// Same retry pattern, fetching attachment bytes by notice ID.
        /// </summary>
        public async Task<byte[]> GetAllegatoByIdAvvisoWithRetry(long idAvviso)
        {
            bool needToRetry = false;
            var c = createRestClient();

            var user = _sessionService.GetCurrentUserInfo();
            try
            {
                return await c.GeAllegatoByIdAvviso(user, idAvviso);
            }
            catch (TokenExpiredException)
            {
                needToRetry = true;
            }

            if (needToRetry)
            {
                await retryLoginAfterTokenExpiredAsync();
                user = _sessionService.GetCurrentUserInfo();

                return await c.GeAllegatoByIdAvviso(user, idAvviso);
            }
            return null;
        }

        /// <summary>
        /// Same retry pattern, fetching one attachment by notice ID and name.
        /// </summary>
        public async Task<byte[]> GetAllegatoAvvisoByNameWithRetry(long idAvviso, string name)
        {
            bool needToRetry = false;
            var c = createRestClient();

            var user = _sessionService.GetCurrentUserInfo();
            try
            {
                return await c.GeAllegatoAvvisoByName(user, idAvviso, name);
            }
            catch (TokenExpiredException)
            {
                needToRetry = true;
            }

            if (needToRetry)
            {
                await retryLoginAfterTokenExpiredAsync();
                user = _sessionService.GetCurrentUserInfo();

                return await c.GeAllegatoAvvisoByName(user, idAvviso, name);
            }
            return null;
        }

        /// <summary>
        /// Same retry pattern as the WithRetry methods despite its name.
        /// </summary>
        public async Task<List<PresCauDto>> GetTermPresCau()
        {
            bool needToRetry = false;
            var c = createRestClient();

            var user = _sessionService.GetCurrentUserInfo();
            try
            {
                return await c.GetTermPresCau(user);
            }
            catch (TokenExpiredException)
            {
                needToRetry = true;
            }

            if (needToRetry)
            {
                await retryLoginAfterTokenExpiredAsync();
                user = _sessionService.GetCurrentUserInfo();

                return await c.GetTermPresCau(user);
            }
            return null;
        }

        /// <summary>
        /// idDipWeb is passed explicitly rather than taken from the stored user, so the caller
        /// chooses whose document is asked for. The retry sends the same five values.
        /// </summary>
        public async Task<byte[]> GetCedoDataWithRetry(long idDipWeb, int year, int month, short type, short progCed)
        {
            bool needToRetry = false;
            var c = createRestClient();

            var user = _sessionService.GetCurrentUserInfo();
            try
            {
                return await c.GetCedoData(user, idDipWeb, year, month, type, progCed);
            }
            catch (TokenExpiredException)
            {
                needToRetry = true;
                
            }

            if (needToRetry)
            {
                await retryLoginAfterTokenExpiredAsync();
                user = _sessionService.GetCurrentUserInfo();

                return await c.GetCedoData(user, idDipWeb, year, month, type, progCed);
            }
            return null;
        }


        /// <summary>
        /// Reuses GetCedoData with fixed month, type and sequence values. Both the first call and
        /// the retry must keep the same constants.
        /// </summary>
        public async Task<byte[]> GetCUDataWithRetry(long idDipWeb, int year)
        {
            bool needToRetry = false;
            var c = createRestClient();

            var user = _sessionService.GetCurrentUserInfo();
            try
            {   //Mese= 0 and Tipo=3 and ProgCed = 1  -> read Cu Info
                return await c.GetCedoData(user, idDipWeb, year, 0, 3, 1);
            }
            catch (TokenExpiredException)
            {
                needToRetry = true;
            }

            if (needToRetry)
            {
                await retryLoginAfterTokenExpiredAsync();
                user = _sessionService.GetCurrentUserInfo();

                return await c.GetCedoData(user, idDipWeb, year, 0, 3, 1);
            }
            return null;
        }
    }
}
