/*
 * Wraps the mobile app's calls to its web API. Each call builds and disposes its own HttpClient
 * from one of three factories, all rooted at the URL from SettingsService: the bare host, the
 * "/api/" token endpoints, or the "/api/mobileapp/" data endpoints with a bearer token. The login
 * methods post form-encoded grants and deserialize a LoginResponseDto, while SSO login goes
 * through the platform web authenticator instead. The data methods post JSON or send a GET, turn
 * failure statuses into TokenExpiredException or SyncException, and then either deserialize JSON
 * or decode a base64 body into bytes. The only state kept between calls is the settings service.
 */
using Evbetra.UfficioWeb.MobileApp.Forms;
using Evbetra.UfficioWeb.MobileApp.Forms.Helpers;
using Evbetra.UfficioWeb.MobileApp.Forms.Services;
using Newtonsoft.Json;
using Serilog;
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;
using UfficioWebMobileApp.ClientServerShared;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace UfficioWebMobileApp.Forms
{
    public class UfficioWebRestClient
    {
        /// <summary>
        /// Resolved once in the constructor, but the web API URL is read from it each time a client
        /// is created rather than cached here.
        /// </summary>
        SettingsService _settings;

        const string AcceptHeaderApplicationJson = "application/json";
        public UfficioWebRestClient()
        {
            _settings = Resolver.Resolve<SettingsService>();
        }

        /// <summary>
        /// Client with no default headers, rooted at the bare configured URL; GetSSOProviderState
        /// uses it with a path starting with "/", which resolves against the host root.
        /// </summary>
        HttpClient createRestClientSimple()
        {
            string url = _settings.GetWebApiUrl();
            return new HttpClient
            {
                BaseAddress = new Uri(url),
                Timeout = App.WebRequestTimeout
            };
        }


        /// <summary>
        /// The trailing "/api/" slash matters: relative paths such as "token" resolve to
        /// ".../api/token", whereas without the slash the last segment of the base would be
        /// replaced.
        /// </summary>
        HttpClient createRestClientForToken()
        {
            string url = _settings.GetWebApiUrl() + "/api/";

            return new HttpClient
            {
                BaseAddress = new Uri(url),
                Timeout = App.WebRequestTimeout,
                DefaultRequestHeaders = {
                    Accept = { MediaTypeWithQualityHeaderValue.Parse("application/x-www-form-urlencoded") }
                }
            };
        }

        /// <summary>
        /// Data endpoints resolve under ".../api/mobileapp/", so "GetDip" becomes
        /// ".../api/mobileapp/GetDip"; the bearer token is fixed per client, and because each call
        /// creates its own client, no token is shared between calls.
        /// </summary>
        HttpClient createRestClient(string authToken)
        {
            string url = _settings.GetWebApiUrl() + "/api/mobileapp/";

            return new HttpClient
            {
                BaseAddress = new Uri(url),
                Timeout = App.WebRequestTimeout,
                DefaultRequestHeaders = {
                    Accept = { MediaTypeWithQualityHeaderValue.Parse(AcceptHeaderApplicationJson) },
                    //bearer auth here
                    Authorization =new AuthenticationHeaderValue("Bearer",authToken)
                 }
            };
        }

        /// <summary>
        /// Serializes with Newtonsoft defaults into a UTF-8 body whose Content-Type is
        /// application/json.
        /// </summary>
        StringContent createStringContent(object postObject)
        {
            return new StringContent(
                JsonConvert.SerializeObject(postObject),
                Encoding.UTF8,
                AcceptHeaderApplicationJson);
        }

        /// <summary>
        /// Logs the failure at Verbose level and rethrows with "throw;" so the caller still
        /// receives the original HttpRequestException with its stack trace.
        /// </summary>
        void ensureSuccessStatusCodeWrapper(HttpResponseMessage response)
        {
            try
            {
                response.EnsureSuccessStatusCode();
            }
            catch (HttpRequestException ex)
            {
                Log.Verbose(ex, ex.Message);
                throw;
            }
        }

        /// <summary>
        /// Only 401 is mapped here; callers run this before their IsSuccessStatusCode check so an
        /// expired token surfaces as TokenExpiredException instead of the generic SyncException,
        /// while every other failure status passes through untouched.
        /// </summary>
        void ensureTokenExpiredThrowsException(HttpResponseMessage response)
        {
            if (response.StatusCode == HttpStatusCode.Unauthorized)
            {
                Log.Verbose("TokenExpiredException");
                throw new TokenExpiredException();
            }
        }

        /// <summary>
        /// Password grant against the token endpoint. A 403 is handled before the success check, so
        /// its body is returned as a LoginResponseDto instead of throwing; other failure statuses
        /// throw HttpRequestException.
        /// </summary>
        public virtual async Task<LoginResponseDto> LoginAsync(LoginRequestDto loginDTO)
        {
            Log.Verbose("Call LoginAsync");
            var values = new List<KeyValuePair<string, string>>();
            values.Add(new KeyValuePair<string, string>("grant_type", "password"));
            values.Add(new KeyValuePair<string, string>("username", loginDTO.Username));
            values.Add(new KeyValuePair<string, string>("password", loginDTO.Password));

            var req = new FormUrlEncodedContent(values);

            using (var httpClient = createRestClientForToken())
            {
                var response = await httpClient.PostAsync("token", req);
                if (response.StatusCode == HttpStatusCode.Forbidden)
                {
                    var resultContentForbidden = await response.Content.ReadAsStringAsync();
                    // A 403 with an empty body yields null, so callers cannot tell it apart from
                    // an empty successful response.
                    if (string.IsNullOrEmpty(resultContentForbidden))
                        return null;
                    else
                    {
                        return JsonConvert.DeserializeObject<LoginResponseDto>(resultContentForbidden);
                    }
                }

                ensureSuccessStatusCodeWrapper(response);
                string result = string.Empty;
                result = await response.Content.ReadAsStringAsync();
                if (string.IsNullOrEmpty(result))
                    return null;

                // Newtonsoft returns null for a literal "null" body, which falls through to the
                // final return null.
                var loginres = JsonConvert.DeserializeObject<LoginResponseDto>(result);
                if (loginres != null)
                    return loginres;
                return null;
            }

        }

        /// <summary>
        /// Second-factor grant "mfa_otp" sending the username, MfaToken and Code from the DTO;
        /// unlike the password overload, a 403 here is not special-cased and throws
        /// HttpRequestException.
        /// </summary>
        public virtual async Task<LoginResponseDto> LoginAsync(Login2FACodeRequestDto loginDTO)
        {
            Log.Verbose("Call LoginAsync");
            var values = new List<KeyValuePair<string, string>>();
            values.Add(new KeyValuePair<string, string>("grant_type", "mfa_otp"));
            values.Add(new KeyValuePair<string, string>("username", loginDTO.Username));
            values.Add(new KeyValuePair<string, string>("mfa_token", loginDTO.MfaToken));
            values.Add(new KeyValuePair<string, string>("mfa_code", loginDTO.Code));

            var req = new FormUrlEncodedContent(values);

            using (var httpClient = createRestClientForToken())
            {
                var response = await httpClient.PostAsync("token", req);
                ensureSuccessStatusCodeWrapper(response);
                string result = string.Empty;
                result = await response.Content.ReadAsStringAsync();
                if (string.IsNullOrEmpty(result)) return null;
                var loginres = JsonConvert.DeserializeObject<LoginResponseDto>(result);
                if (loginres != null) return loginres;
                return null;
            }
        }


        public virtual async Task<LoginSSOResponseDto> LoginSSOAsync(string provider)
        {
            Log.Verbose("Call LoginSSOAsync");

            try
            {
                var authResult = await WebAuthenticator.AuthenticateAsync(
                                    new Uri(_settings.GetWebApiUrl() + "/mobileauth/" + provider),
                                    new Uri("hxmobileauth://"));
                if (authResult == null)
                    return null;
                string token = authResult.AccessToken;

                if (string.IsNullOrWhiteSpace(token))
                    return null;

                // Username and ExpiresIn come from the callback's extra properties; "expires" must
                // be an integer string, e.g. "3600" gives ExpiresIn 3600, and a missing key or
                // non-numeric value throws into the catch below.
                return new LoginSSOResponseDto
                {
                    AccessToken = token,
                    RefreshToken = authResult.RefreshToken,
                    Username = authResult.Properties["username"],
                    ExpiresIn = int.Parse(authResult.Properties["expires"])
                };
            }
            catch (Exception)
            {
                // Every failure, including user cancellation, a missing property or a parse error,
                // collapses to null, the same result as a callback without a token.
                return null;
            }
        }

        /// <summary>
        /// Refresh goes to the "refresh" endpoint rather than "token" and sends both the current
        /// access token and the refresh token.
        /// </summary>
        public virtual async Task<LoginResponseDto> RefreshLoginAsync(string token, string refreshToken)
        {
            Log.Verbose("Call RefreshLoginAsync");
            string result = string.Empty;

            var values = new List<KeyValuePair<string, string>>();
            values.Add(new KeyValuePair<string, string>("grant_type", "refresh_token"));
            values.Add(new KeyValuePair<string, string>("token", token));
            values.Add(new KeyValuePair<string, string>("refresh_token", refreshToken));

            var req = new FormUrlEncodedContent(values);

            using (var httpClient = createRestClientForToken())
            {
                var response = await httpClient.PostAsync("refresh", req);
                ensureSuccessStatusCodeWrapper(response);
                // The body is read inside the using block because the response content belongs to
                // the client disposed at its end; parsing happens afterwards.
                result = await response.Content.ReadAsStringAsync();
            }

            if (string.IsNullOrEmpty(result))
                return null;

            var loginres = JsonConvert.DeserializeObject<LoginResponseDto>(result);
            if (loginres != null)
                return loginres;
            return null;
        }


        /// <summary>
        /// No 401 check here, so an expired token also ends up as SyncException "Non autorizzato",
        /// like any other failure status.
        /// </summary>
        public async Task<SimpleResponseDto<DipDto>> GetDipDto(RequestDto requestDTO)
        {
            string jsonResponse = string.Empty;


            var jsonRequest = createStringContent(requestDTO);

            using (var client = createRestClient(requestDTO.AccessToken))
            {
                // ConfigureAwait(false) lets the continuation run on a thread-pool thread, so
                // nothing after it may touch UI objects.
                var response = await client.PostAsync("GetDip", jsonRequest).ConfigureAwait(false);

                if (!response.IsSuccessStatusCode)
                {
                    var ex = new SyncException($"Non autorizzato");
                    Log.Verbose(ex, ex.Message);
                    throw ex;
                }

                jsonResponse = await response.Content.ReadAsStringAsync().ConfigureAwait(false);
            }

            if (string.IsNullOrEmpty(jsonResponse))
                return null;

            // Deserialization is moved onto the thread pool; an empty body returns null before
            // this step.
            return await Task.Factory
                  .StartNew(() => JsonConvert.DeserializeObject<SimpleResponseDto<DipDto>>(jsonResponse))
                  .ConfigureAwait(false);


        }

        /// <summary>
        /// Same flow as GetDipDto, except the PostAsync await keeps the captured context.
        /// </summary>
        public async Task<SimpleResponseDto<List<DipServiceDto>>> GetDipServices(RequestDto requestDto)
        {
            string jsonResponse = string.Empty;

            var jsonRequest = createStringContent(requestDto);

            using (var client = createRestClient(requestDto.AccessToken))
            {
                var response = await client.PostAsync("GetDipServices", jsonRequest);

                if (!response.IsSuccessStatusCode)
                {
                    var ex = new SyncException($"Non autorizzato");
                    Log.Verbose(ex, ex.Message);
                    throw ex;
                }

                jsonResponse = await response.Content.ReadAsStringAsync().ConfigureAwait(false);
            }

            if (string.IsNullOrEmpty(jsonResponse))
                return null;

            return await Task.Factory
                  .StartNew(() => JsonConvert.DeserializeObject<SimpleResponseDto<List<DipServiceDto>>>(jsonResponse))
                  .ConfigureAwait(false);


        }

        public async Task<SimpleResponseDto<List<CastRetDifDto>>> GetCastRetDif(RequestDto requestDTO)
        {
            string jsonResponse = string.Empty;


            var jsonRequest = createStringContent(requestDTO);

            using (var client = createRestClient(requestDTO.AccessToken))
            {
                var response = await client.PostAsync("GetCastRetDif", jsonRequest).ConfigureAwait(false);
                // Checked first so that a 401 becomes TokenExpiredException before the generic
                // failure branch.
                ensureTokenExpiredThrowsException(response);

                if (!response.IsSuccessStatusCode)
                {
                    var ex = new SyncException($"Non autorizzato");
                    Log.Verbose(ex, ex.Message);
                    throw ex;
                }

                jsonResponse = await response.Content.ReadAsStringAsync().ConfigureAwait(false);
            }

            if (string.IsNullOrEmpty(jsonResponse))
                return null;

            return await Task.Factory
                  .StartNew(() => JsonConvert.DeserializeObject<SimpleResponseDto<List<CastRetDifDto>>>(jsonResponse))
                  .ConfigureAwait(false);


        }


        /// <summary>
        /// Returns the "providers" member of the state JSON as a string; a non-200 status, an empty
        /// body or any exception, including a failed dynamic conversion, yields an empty string.
        /// </summary>
        public async Task<string> GetSSOProviderState()
        {
            try
            {
                using (var httpClient = createRestClientSimple())
                {
                    // The leading slash makes this resolve to "{host}/mobileauth/state", replacing
                    // any path in the base address.
                    var response = await httpClient.GetAsync("/mobileauth/state");
                    if (response.StatusCode == HttpStatusCode.OK)
                    {
                        var resultContent = await response.Content.ReadAsStringAsync();
                        if (string.IsNullOrEmpty(resultContent))
                            return string.Empty;
                        else
                        {
                            dynamic o = JsonConvert.DeserializeObject(resultContent);
                            return o.providers;
                        }
                    }
                    else
                        return string.Empty;

                }
            }
            catch (Exception)
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Get avvisi by userInfo
        /// </summary>
        /// <param name="userInfo"></param>
        /// <returns>List_response</returns>
        public async Task<List<AvvisoDto>> GetAvvisiList(UserInfo userInfo)
        {
            var result = new List<AvvisoDto>();

            string jsonResponse = string.Empty;

            // The constructor receives two empty strings and userInfo.IdDipWeb; the access token
            // travels only in the Authorization header.
            var requestDto = new RequestDto("", "", userInfo.IdDipWeb);
            var jsonRequest = createStringContent(requestDto);

            using (var client = createRestClient(userInfo.AccessToken))
            {
                var response = await client.PostAsync("GetActiveAvvisiByDip", jsonRequest).ConfigureAwait(false);
                ensureTokenExpiredThrowsException(response);

                if (!response.IsSuccessStatusCode)
                {
                    var ex = new SyncException($"Non posso collegarmi al server per la sincronizzione");
                    Log.Verbose(ex, ex.Message);
                    throw ex;
                }

                jsonResponse = await response.Content.ReadAsStringAsync().ConfigureAwait(false);
            }

            // An empty body returns null rather than an empty list, so callers must handle both.
            if (string.IsNullOrEmpty(jsonResponse))
                return null;

            var avvisiResponse = await Task.Factory.StartNew(() => JsonConvert.DeserializeObject<SimpleResponseDto<List<AvvisoDto>>>(jsonResponse))
                       .ConfigureAwait(false);
            // The server's SimpleResponseDto wrapper is unpacked and only its Data list is
            // returned.
            result.AddRange(avvisiResponse.Data);
            return result;
        }

        /// <summary>
        /// Get attachment byte array by idAvviso
        /// </summary>
        /// <param name="userInfo"></param>
        /// <param name="idAvviso">idAvviso</param>
        public async Task<byte[]> GeAllegatoByIdAvviso(UserInfo userInfo, long idAvviso)
        {
            byte[] result = null;
            // The notice id is sent as the payload of a SimpleRequestDto built from the user info.
            var requestDto = new SimpleRequestDto<long>(userInfo, idAvviso);
            var jsonRequest = createStringContent(requestDto);

            using (var client = createRestClient(userInfo.AccessToken))
            {
                var response = await client.PostAsync("GetAllegatoByAvviso", jsonRequest).ConfigureAwait(false);

                ensureTokenExpiredThrowsException(response);

                if (!response.IsSuccessStatusCode)
                {
                    var ex = new SyncException($"Non posso collegarmi al server per la sincronizzazione");
                    Log.Verbose(ex, ex.Message);
                    throw ex;
                }

                var content = await response.Content.ReadAsStringAsync().ConfigureAwait(false);
                // The body is a JSON string literal holding base64, so its quotes are stripped
                // before decoding, e.g. "\"AAEC\"" becomes "AAEC" and decodes to bytes {0, 1, 2};
                // an empty body decodes to an empty array.
                result = Convert.FromBase64String(content.Replace("\"", ""));

            }
            return result;
        }



        /// <summary>
        /// Uses GET with query parameters instead of a JSON body, and applies the same 401, failure
        /// and base64 handling as GeAllegatoByIdAvviso.
        /// </summary>
        public async Task<byte[]> GeAllegatoAvvisoByName(UserInfo userInfo, long idAvviso, string name)
        {
            byte[] result = null;

            using (var client = createRestClient(userInfo.AccessToken))
            {
                // A null name is sent as empty, and EscapeDataString keeps reserved characters
                // from breaking the query, e.g. "a b&c.pdf" becomes "a%20b%26c.pdf".
                var response = await client.GetAsync($"GetAllegatoAvvisoByName?idAvviso={idAvviso}&name={Uri.EscapeDataString(name ?? string.Empty)}").ConfigureAwait(false);

                ensureTokenExpiredThrowsException(response);

                if (!response.IsSuccessStatusCode)
                {
                    var ex = new SyncException($"Non posso collegarmi al server per la sincronizzazione");
                    Log.Verbose(ex, ex.Message);
                    throw ex;
                }

                var content = await response.Content.ReadAsStringAsync().ConfigureAwait(false);
                // Same quote stripping and base64 decoding as the attachment lookup by notice id.
                result = Convert.FromBase64String(content.Replace("\"", ""));

            }
            return result;
        }



        public async Task<List<PresCauDto>> GetTermPresCau(UserInfo userInfo)
        {
            var result = new List<PresCauDto>();

            string jsonResponse = string.Empty;

            // The payload is a fixed 0; only the user info in the request carries meaning here.
            var requestDto = new SimpleRequestDto<long>(userInfo, 0);
            var jsonRequest = createStringContent(requestDto);

            using (var client = createRestClient(userInfo.AccessToken))
            {
                var response = await client.PostAsync("GetTermPresCau", jsonRequest).ConfigureAwait(false);
                ensureTokenExpiredThrowsException(response);

                if (!response.IsSuccessStatusCode)
                {
                    var ex = new SyncException($"Non posso collegarmi al server per la sincronizzazione");
                    Log.Verbose(ex, ex.Message);
                    throw ex;
                }

                jsonResponse = await response.Content.ReadAsStringAsync().ConfigureAwait(false);
            }

            // As in GetAvvisiList, an empty body gives null rather than an empty list.
            if (string.IsNullOrEmpty(jsonResponse))
                return null;

            var termPresResponse = await Task.Factory.StartNew(() => JsonConvert.DeserializeObject<SimpleResponseDto<List<PresCauDto>>>(jsonResponse))
                       .ConfigureAwait(false);

            // Copies the unwrapped Data items into the list created at the start.
            result.AddRange(termPresResponse.Data);
            return result;
        }

        public async Task<byte[]> GetCedoData(UserInfo userInfo, long idDipWeb, int year, int month, short type, short progCed)
        {
            byte[] result = null;
            // idDipWeb is passed separately rather than taken from userInfo, so the caller chooses
            // the record; year, month, type and progCed go into the request unchanged.
            var cedoDto = new CedoDto { IDDipWeb = idDipWeb, Anno = year, Mese = month, Type = type, ProgCed = progCed };
            var requestDto = new SimpleRequestDto<CedoDto>(userInfo, cedoDto);
            var jsonRequest = createStringContent(requestDto);

            using (var client = createRestClient(userInfo.AccessToken))
            {
                var response = await client.PostAsync("GetCedoData", jsonRequest).ConfigureAwait(false);

                // A 401 becomes TokenExpiredException; any other failure status becomes
                // SyncException below.
                ensureTokenExpiredThrowsException(response);

                if (!response.IsSuccessStatusCode)
                {
                    var ex = new SyncException($"Non posso collegarmi al server per la sincronizzazione");
                    Log.Verbose(ex, ex.Message);
                    throw ex;
                }

                var content = await response.Content.ReadAsStringAsync().ConfigureAwait(false);
                // The document comes back as a quoted base64 string and is decoded the same way as
                // the notice attachments.
                result = Convert.FromBase64String(content.Replace("\"", ""));

            }
            return result;
        }

    }
}
