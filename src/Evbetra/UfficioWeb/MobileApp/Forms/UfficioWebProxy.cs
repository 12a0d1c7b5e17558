/*
 * Wraps the server's mobile-app web API for the app by sending JSON over HTTP and turning the
 * replies into DTOs with Newtonsoft.Json. Each authenticated call builds its own HttpClient
 * through CreateRestClient, which reads the API address from settings and the bearer token from
 * the session, and then runs the request through a Polly policy. On a 401 reply, that policy
 * refreshes the login once and sends the request again. Most feature methods first ask the server
 * for its API version and skip the call or return a fallback when the server is older than the
 * version they need. A separate GetAsync overload caches unauthenticated replies in the
 * MonkeyCache barrel.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;
using MonkeyCache.FileStore;
using Newtonsoft.Json;
using Polly;
using Polly.Retry;
using Serilog;
using UfficioWebMobileApp.ClientServerShared;
using UfficioWebMobileApp.Forms;
using Evbetra.UfficioWeb.MobileApp.Forms.Dto;
using Evbetra.UfficioWeb.MobileApp.Forms.Helpers;
using Evbetra.UfficioWeb.MobileApp.Forms.Resources;
using static Evbetra.UfficioWeb.MobileApp.Forms.Helpers.UrlHelpers;

namespace Evbetra.UfficioWeb.MobileApp.Forms
{
    /// <summary>
    /// Its own state is only the token copy and the retry policy, because the address and the user
    /// are looked up through the resolver each time they are read.
    /// </summary>
    public class UfficioWebProxy
    {
        /// <summary>
        /// Used both as the Accept header value and as the media type of every JSON request body.
        /// </summary>
        private const string AcceptHeaderApplicationJson = "application/json";
        /// <summary>
        /// Set in the constructor, replaced by HandleAction after a refresh, and set again from the
        /// session each time CreateRestClient runs.
        /// </summary>
        private string _accessToken;
        // Read at each call: a proxy held by a long-lived page outlives the first-run setup, address changes and sign-ins.
        private string _apiUrl
        {
            get
            {
                var settingsService = Helpers.Resolver.Resolve<Evbetra.UfficioWeb.MobileApp.Forms.Services.SettingsService>();
                var urlPortal = settingsService.GetWebApiUrl();
                // A null or empty setting yields "", and new Uri("") then throws
                // UriFormatException in whichever method builds a client from it.
                if (urlPortal?.Length > 0)
                {
                    return urlPortal + "/api/mobileapp/";
                }
                else
                    return "";
            }
        }
        /// <summary>
        /// Null until someone signs in, which is why the constructor and CreateRestClient use ?.
        /// here, while GetTimbList dereferences it directly and throws NullReferenceException when
        /// no user is set.
        /// </summary>
        private UserInfo _userInfo
        {
            get
            {
                var sessionService = Helpers.Resolver.Resolve<Evbetra.UfficioWeb.MobileApp.Forms.Services.SessionService>();
                return sessionService.GetCurrentUserInfo();
            }
        }
        /// <summary>
        /// Shared by every authenticated call on this instance, and only ever assigned in the
        /// constructor.
        /// </summary>
        private readonly AsyncRetryPolicy<HttpResponseMessage> _policy;

        #region min api version warnings
        /// <summary>
        /// Minimum server versions compared by CheckMinimumApiVersion through Version.Parse, so
        /// each must stay a dotted number such as "1.108.0".
        /// GetMobileWebViewAccessPageRelativeUrlAsync uses its own literal instead.
        /// </summary>
        string LeaveOfAbsenceMinimumApiVersion = "1.108.0";
        string PresTermMinimumApiVersion = "1.110.0";
        string TimbLuoghiLavConfigMinimumApiVersion = "1.112.0";
        string CurrentTimeMinimumApiVersion = "1.113.0";
        string TimbLuoghiLavManualInsertEnabledSettingMinimumApiVersion = "1.124.0";
        #endregion min api version warnings

        public UfficioWebProxy()
        {
            _accessToken = _userInfo?.AccessToken;

            // Only 401 results trigger the retry, and RetryAsync(1) allows at most two attempts.
            // Exceptions such as timeouts are not handled: ExecuteAndCaptureAsync stores them in
            // the result, and ExecuteAsync in DeleteAsync throws them.
            _policy = Policy.HandleResult<HttpResponseMessage>(r => r.StatusCode == System.Net.HttpStatusCode.Unauthorized)
                            .RetryAsync(1, onRetryAsync: HandleAction);
        }

        /// <summary>
        /// Polly runs this before the second attempt. A failed refresh is logged at Information
        /// level and swallowed, so the retry still goes out with whatever token CreateRestClient
        /// then reads.
        /// </summary>
        private async Task HandleAction(DelegateResult<HttpResponseMessage> outcome, int retryCount)
        {
            try
            {
                RestClientWrapper restClient = new RestClientWrapper();
                var userInfo = await restClient.RefreshLoginAsync();
                _accessToken = userInfo.AccessToken;
            }
            catch (Exception ex)
            {
                Log.Information(ex, "Error during refresh token");
            }
        }

        /// <summary>
        /// Each call returns a new client that the caller must dispose. It carries the current base
        /// address, App.WebRequestTimeout, an Accept of application/json and a Bearer header, which
        /// has no token value when nobody is signed in.
        /// </summary>
        private HttpClient CreateRestClient()
        {
            // The signed-in user's current token: a proxy held by a long-lived page outlives sign-ins.
            _accessToken = _userInfo?.AccessToken;
            return new HttpClient
            {
                BaseAddress = new Uri(_apiUrl),
                Timeout = App.WebRequestTimeout,
                DefaultRequestHeaders =
                {
                    Accept = {MediaTypeWithQualityHeaderValue.Parse(AcceptHeaderApplicationJson)},
                    Authorization = new AuthenticationHeaderValue("Bearer", _accessToken)                    
                }
            };
        }

        private StringContent CreateStringContent(object postObject)
        {
            // Serializes with Newtonsoft's default settings into a UTF-8 body typed
            // application/json.
            return new StringContent(JsonConvert.SerializeObject(postObject), Encoding.UTF8, AcceptHeaderApplicationJson);
        }

        /// <summary>
        /// Cached, unauthenticated GET keyed by the relative url. A successful fetch is stored for
        /// `days` days (7 by default), and any failure, including a network or JSON error, returns
        /// default(T) instead of throwing.
        /// </summary>
        public async Task<T> GetAsync<T>(string url, int days = 7, bool forceRefresh = false)
        {
            string json = string.Empty;

            // Offline, this takes the cached text even if it has expired.
            if (global::Xamarin.Essentials.Connectivity.NetworkAccess != global::Xamarin.Essentials.NetworkAccess.Internet)
                json = Barrel.Current.Get<string>(url);

            // While the entry is still fresh and no refresh is forced, the cached text is used and
            // the network is skipped.
            if (!forceRefresh && Barrel.Current.IsExpired(url) == false)
                json = Barrel.Current.Get<string>(url);

            try
            {
                // Reached when the cache gave no text, including while offline, in which case the
                // request fails and the catch returns default.
                if (string.IsNullOrWhiteSpace(json))
                {
                    // Plain client with no Authorization header and no retry policy, so a 401 here
                    // simply ends in the catch.
                    using (var client = new HttpClient { BaseAddress = new Uri(_apiUrl), Timeout = App.WebRequestTimeout })
                        json = await client.GetStringAsync(url);

                    // Overwrites any older entry for the same url and restarts its expiry.
                    Barrel.Current.Add(key: url, data: json, expireIn: TimeSpan.FromDays(days));
                }

                return JsonConvert.DeserializeObject<T>(json);
            }
            catch (Exception ex) 
            { 
                Console.WriteLine($"Unable to get information from server {ex}");
            }
            return default;
        }

        /// <summary>
        /// Returns the raw response body, with no parsing or trimming, and "" on a non-success
        /// status or any exception, including an unusable base address. The call carries no token
        /// and does not go through the retry policy.
        /// </summary>
        public async Task<string> GetApiVersion()
        {
            try
            {
                using (var client = new HttpClient { BaseAddress = new Uri(_apiUrl), Timeout = App.WebRequestTimeout })
                {
                    var response = await client.GetAsync("GetApiVersion");
                    if (response.IsSuccessStatusCode)
                    {
                        return await response.Content.ReadAsStringAsync();
                    }
                }
            }
            catch (Exception)
            {
                return "";
            }

            return "";
        }

        /// <summary>
        /// Authenticated GET shared in shape by the overloads below. When the request threw, or was
        /// still 401 after the one retry, Polly's captured Result is null, so nothing is thrown and
        /// the method returns default(TResult).
        /// </summary>
        public async Task<TResult> GetAsync<TResult>(string apiname)
        {
            string jsonResponse = string.Empty;
            var result = await _policy.ExecuteAndCaptureAsync(async () =>
             {
                 using (var client = CreateRestClient())
                 {
                    // Disposing the client once the response returns is fine, because GetAsync has
                    // already buffered the body that is read further down.
                    return await client.GetAsync(apiname);                    
                 }
             });

            if (result.Result != null)
            {
                var response = result.Result;
                if (!response.IsSuccessStatusCode)
                {
                    // Any non-success status other than the final 401, such as 404 or 500,
                    // surfaces as SyncException.
                    throw new SyncException("Non posso collegarmi al server per la sincronizzione");
                }

                jsonResponse = await response.Content.ReadAsStringAsync();
            }

            // An empty body gives default(TResult), which is 0 for int, false for bool and null
            // for reference types, so callers of the value-typed endpoints cannot tell it apart
            // from a real zero or false.
            if (string.IsNullOrEmpty(jsonResponse)) return default;

            // Parsing runs on a thread-pool task so a large reply is not deserialized on the
            // caller's context.
            return await Task.Factory.StartNew(() =>
            {
                return JsonConvert.DeserializeObject<TResult>(jsonResponse);
            });
        }

        public async Task<TResult> GetAsync<TResult>(string apiname, Dictionary<string, object> args)
        {
            string jsonResponse = string.Empty;
            // The query text comes from UrlHelpers.ToQueryString, and the "?" is added even when
            // the dictionary is empty.
            var url = apiname + "?" + UrlHelpers.ToQueryString(args);

            var result = await _policy.ExecuteAndCaptureAsync(async () =>
            {
                using (var client = CreateRestClient())
                {
                    return await client.GetAsync(url);
                }
            });

            if (result.Result != null)
            {
                var response = result.Result;
                if (!response.IsSuccessStatusCode)
                {
                    throw new SyncException("Non posso collegarmi al server per la sincronizzione");
                }

                jsonResponse = await response.Content.ReadAsStringAsync();
            }

            if (string.IsNullOrEmpty(jsonResponse)) return default;

            return await Task.Factory.StartNew(() =>
            {
                return JsonConvert.DeserializeObject<TResult>(jsonResponse);
            });
        }

        /// <summary>
        /// Same as the dictionary overload of GetAsync, except that a non-success status returns
        /// default instead of throwing SyncException.
        /// </summary>
        public async Task<TResult> GetOrDefaultAsync<TResult>(string apiname, Dictionary<string, object> args)
        {
            string jsonResponse = string.Empty;
            var url = apiname + "?" + UrlHelpers.ToQueryString(args);

            var result = await _policy.ExecuteAndCaptureAsync(async () =>
            {
                using (var client = CreateRestClient())
                {
                    return await client.GetAsync(url);
                }
            });

            if (result.Result != null)
            {
                var response = result.Result;
                if (!response.IsSuccessStatusCode)
                {
                    return default;
                }

                jsonResponse = await response.Content.ReadAsStringAsync();
            }

            if (string.IsNullOrEmpty(jsonResponse)) return default;

            return await Task.Factory.StartNew(() =>
            {
                return JsonConvert.DeserializeObject<TResult>(jsonResponse);
            });
        }
               
        public async Task<TResult> GetAsync<TRequest, TResult>(string apiname, TRequest request)
        {
            string jsonResponse = string.Empty;
            // Builds the query from the request object's members, passing "," as the second
            // argument to ToQueryString.
            var url = apiname + "?" + UrlHelpers.ToQueryString(request, ",");

            var result = await _policy.ExecuteAndCaptureAsync(async () =>
            {
                using (var client = CreateRestClient())
                {
                    return await client.GetAsync(url);
                }
            });

            if (result.Result != null)
            {
                var response = result.Result;
                if (!response.IsSuccessStatusCode)
                {
                    throw new SyncException("Non posso collegarmi al server per la sincronizzione");
                }

                jsonResponse = await response.Content.ReadAsStringAsync();
            }

            if (string.IsNullOrEmpty(jsonResponse)) return default;

            return await Task.Factory.StartNew(() =>
            {
                return JsonConvert.DeserializeObject<TResult>(jsonResponse);
            });
        }

        /// <summary>
        /// Returns true only for a success status. With throwExceptions set, each failure throws a
        /// plain Exception instead of returning false, carrying the server's error text when the
        /// reply has a body.
        /// </summary>
        public async Task<bool> PostAsync<TBody>(string apiname, TBody content, bool throwExceptions = false)
        {
            var contentstring = CreateStringContent(content);
            var result = await _policy.ExecuteAndCaptureAsync(async () =>
            {
                using (var client = CreateRestClient())
                {
                    return await client.PostAsync(apiname, contentstring);
                }
            });

            // A null Result means the post threw, for example on a timeout, or was still 401 after
            // the retry.
            if (result.Result == null)
            {
                if (throwExceptions)
                    throw new Exception();
                else
                    return false;
            }

            var response = result.Result;
            if (response == null)
            {
                Log.Error(result.FinalException?.Message);
                if(throwExceptions)
                    throw new Exception();
                else
                    return false;
            }

            if (!response.IsSuccessStatusCode)
            {
                // The server's error body is logged with the endpoint name and becomes the
                // exception message when throwing.
                var error = await response.Content.ReadAsStringAsync();
                if (string.IsNullOrEmpty(error))
                    Log.Error("Generic Post Error (" + apiname + ")");
                else
                    Log.Error("Post Error (" + apiname + "): " + error);
                if(throwExceptions)
                    throw new Exception(error);
                else
                    return false;
            }

            return true;
        }

        /// <summary>
        /// Authenticated POST that parses the reply. Failure handling matches the GET overloads:
        /// non-success throws SyncException, while an exception, a final 401 or an empty body gives
        /// default(TResult).
        /// </summary>
        public async Task<TResult> PostAsync<TBody, TResult>(string apiname, TBody content)
        {
            string jsonResponse = string.Empty;
            var contentstring = CreateStringContent(content);
            var result = await _policy.ExecuteAndCaptureAsync(async () =>
            {
                using (var client = CreateRestClient())
                {
                    return await client.PostAsync(apiname, contentstring);
                }
            });

            if (result.Result != null)
            {
                var response = result.Result;
                if (!response.IsSuccessStatusCode)
                {
                    throw new SyncException("Non posso collegarmi al server per la sincronizzione");
                }

                jsonResponse = await response.Content.ReadAsStringAsync();
            }

            if (string.IsNullOrEmpty(jsonResponse)) return default;

            return JsonConvert.DeserializeObject<TResult>(jsonResponse);
        }

        /// <summary>
        /// Unlike the other calls, ExecuteAsync rethrows exceptions instead of capturing them. A
        /// final 401 comes back as a normal response and fails the IsSuccessStatusCode check.
        /// </summary>
        public async Task<bool> DeleteAsync(string apiname, bool throwExceptions = false)
        {
            try
            {
                // Through the retry policy, as every other call: an expired token is refreshed once.
                var result = await _policy.ExecuteAsync(() => CreateRestClient().DeleteAsync(apiname));
                if (result.IsSuccessStatusCode)
                    return true;
                else
                    if (throwExceptions)
                    throw new Exception(LangRes.AnErrorHasBeenOccurred);
                else
                    return false;
            }
            catch (Exception ex)
            {
                // All failures end here. With the flag set they are rethrown, including the
                // LangRes message thrown just above; otherwise the method returns false.
                if (throwExceptions)
                    throw ex;
            }
            return false;
        }
                
        /// <summary>
        /// Wraps the punch DTO with the current user info and posts it to "AddTimb". Returns null
        /// when the body is empty or the call threw or stayed 401, and throws
        /// CouldNotConnectException on any other non-success status.
        /// </summary>
        public async Task<SimpleResponseDto<TimbDto>> SendTimb(TimbDto timbDto)
        {
            string jsonResponse = string.Empty;
            var request = new SimpleRequestDto<TimbDto>(_userInfo, timbDto);
            var stringContent = CreateStringContent(request);
            var result = await _policy.ExecuteAndCaptureAsync(async () =>
            {
                using (var client = CreateRestClient())
                {
                    return await client.PostAsync("AddTimb", stringContent);
                }
            });

            if (result.Result != null)
            {
                var response = result.Result;
                if (!response.IsSuccessStatusCode)
                {
                    // Non posso collegarmi al server per la sincronizzazione
                    throw new CouldNotConnectException();
                }

                // ConfigureAwait(false) means the rest of this method, and the parsing below, may
                // continue off the caller's synchronization context.
                jsonResponse = await response.Content.ReadAsStringAsync().ConfigureAwait(false);
            }

            if (string.IsNullOrEmpty(jsonResponse))
                return null;

            return await Task.Factory.StartNew(() =>
              {
                  return JsonConvert.DeserializeObject<SimpleResponseDto<TimbDto>>(jsonResponse);
              }).ConfigureAwait(false);
        }

        /// <summary>
        /// Posts the signed-in user's token, username and IdDipWeb to "GetDipTimb". Returns null
        /// for an empty body, and otherwise a new list holding the reply's Data items.
        /// </summary>
        public async Task<List<TimbDto>> GetTimbList()
        {
            var result = new List<TimbDto>();

            string jsonResponse = string.Empty;
            var request = new RequestDto(_userInfo.AccessToken, _userInfo.Username, _userInfo.IdDipWeb);
            var stringContent = CreateStringContent(request);
            var resultReq = await _policy.ExecuteAndCaptureAsync(async () =>
            {
                using (var client = CreateRestClient())
                {
                    return await client.PostAsync("GetDipTimb", stringContent);
                }
            });

            if (resultReq.Result != null)
            {
                var response = resultReq.Result;
                if (!response.IsSuccessStatusCode)
                {
                    // A plain Exception here, not SyncException, so handlers that catch only
                    // SyncException will not catch it.
                    throw new Exception("Non posso collegarmi al server per recuperare le timbrature");
                }

                jsonResponse = await response.Content.ReadAsStringAsync().ConfigureAwait(false);
            }

            if (string.IsNullOrEmpty(jsonResponse))
                return null;

            var t = await Task.Factory.StartNew(() =>
            {
                return JsonConvert.DeserializeObject<SimpleResponseDto<List<TimbDto>>>(jsonResponse);
            }).ConfigureAwait(false);

            // Copies the items into the list created above, so the caller gets a list separate
            // from the deserialized DTO.
            result.AddRange(t.Data);

            return result;
        }

        /// <summary>
        /// Same request-and-reply shape as GetCUList, posting the user's RequestDto to
        /// "GetCedoByDip". It returns null for an empty body and throws SyncException on a
        /// non-success status.
        /// </summary>
        public async Task<List<CedoDto>> GetCedoList()
        {
            var result = new List<CedoDto>();

            string jsonResponse = string.Empty;
            var request = new RequestDto(_userInfo);
            var stringContent = CreateStringContent(request);
            var resultReq = await _policy.ExecuteAndCaptureAsync(async () =>
            {
                using (var client = CreateRestClient())
                {
                    return await client.PostAsync("GetCedoByDip", stringContent);
                }
            });

            if (resultReq.Result != null)
            {
                var response = resultReq.Result;
                if (!response.IsSuccessStatusCode)
                {
                    throw new SyncException("Non posso collegarmi al server per la sincronizzione");
                }

                jsonResponse = await response.Content.ReadAsStringAsync().ConfigureAwait(false);
            }

            if (string.IsNullOrEmpty(jsonResponse))
                return null;

            var t = await Task.Factory.StartNew(() =>
            {
                return JsonConvert.DeserializeObject<SimpleResponseDto<List<CedoDto>>>(jsonResponse);
            }).ConfigureAwait(false);

            result.AddRange(t.Data);

            return result;
        }

        /// <summary>
        /// Identical to GetCedoList apart from the "GetCUByDip" endpoint, and it also parses
        /// CedoDto items.
        /// </summary>
        public async Task<List<CedoDto>> GetCUList()
        {
            var result = new List<CedoDto>();

            string jsonResponse = string.Empty;
            var request = new RequestDto(_userInfo);
            var stringContent = CreateStringContent(request);
            var resultReq = await _policy.ExecuteAndCaptureAsync(async () =>
            {
                using (var client = CreateRestClient())
                {
                    return await client.PostAsync("GetCUByDip", stringContent);
                }
            });

            if (resultReq.Result != null)
            {
                var response = resultReq.Result;
                if (!response.IsSuccessStatusCode)
                {
                    throw new SyncException("Non posso collegarmi al server per la sincronizzione");
                }

                jsonResponse = await response.Content.ReadAsStringAsync().ConfigureAwait(false);
            }

            if (string.IsNullOrEmpty(jsonResponse))
                return null;

            var t = await Task.Factory.StartNew(() =>
            {
                return JsonConvert.DeserializeObject<SimpleResponseDto<List<CedoDto>>>(jsonResponse);
            }).ConfigureAwait(false);

            result.AddRange(t.Data);

            return result;
        }

        public async Task<string> GetValidPortalUrl(string url)
        {
            var separators = "/".ToCharArray();
            url = url.ToLower().Replace("https://", "").Replace("http://", "").TrimStart(separators).TrimEnd(separators);
                   
            // Try Https first
            var urlToTest = "https://" + url;
            if(await IsUrlValid(urlToTest))
                return urlToTest;

            // Then, if Https failed, Http
            urlToTest = "http://" + url;
            if (await IsUrlValid(urlToTest))
                return urlToTest;

            return string.Empty;
        }

        /// <summary>
        /// Counts as valid only when GetApiVersion answers with success and a body that
        /// Version.TryParse accepts, such as "1.140.0". An empty body, an HTML page, a timeout or a
        /// malformed address returns false, and exceptions are logged.
        /// </summary>
        private async Task<bool> IsUrlValid(string url)
        {
            using (var client = new HttpClient { BaseAddress = new Uri(url + "/api/mobileapp/"), Timeout = App.WebRequestTimeout })
            {
                try
                {
                    var response = await client.GetAsync("GetApiVersion");
                    if (response.IsSuccessStatusCode)
                    {
                        var result = await response.Content.ReadAsStringAsync();
                        if (string.IsNullOrEmpty(result))
                            return false;
                        else
                        {
                            Version version;
                            if (Version.TryParse(result, out version))
                            {
                                return true;
                            }
                            else
                                return false;
                        }
                    }
                }
                catch (Exception ex)
                {
                    Log.Error(ex.Message);
                    return false;
                }
            }
            return false;
        }

        /// <summary>
        /// True when the server version is at least apiVersion. For example, a server version of
        /// "1.112.3" against "1.110.0" compares at ≥ 0 and returns true. Without currentApiVersion,
        /// this makes its own GetApiVersion request, and an unreachable server or an unparsable
        /// reply gives false. A malformed apiVersion makes Version.Parse throw.
        /// </summary>
        public async Task<bool> CheckMinimumApiVersion(string apiVersion, string currentApiVersion = "")
        {
            if (string.IsNullOrWhiteSpace(currentApiVersion))
            {
                currentApiVersion = await GetApiVersion();
            }
            if (!string.IsNullOrEmpty(currentApiVersion))
            {
                if (Version.TryParse(currentApiVersion, out var version))
                {
                    return version.CompareTo(Version.Parse(apiVersion)) >= 0;
                }
            }
            return false;
        }

        public async Task<IEnumerable<LeaveOfAbsenceTypeDto>> GetActiveLeaveOfAbsenceTypesByAziAsync(long idAziWeb)
        {
            // No version is passed in, so each feature call below costs an extra GetApiVersion
            // round trip before the real request.
            if (await CheckMinimumApiVersion(LeaveOfAbsenceMinimumApiVersion))
            {
                var parameters = new Dictionary<string, object>
                {
                    { nameof(idAziWeb), idAziWeb }
                };
                // The query key is the parameter name "idAziWeb", taken through nameof, so
                // renaming the parameter changes what the server receives.
                return await GetAsync<IEnumerable<LeaveOfAbsenceTypeDto>>("GetActiveLeaveOfAbsenceTypesByAzi", parameters);
            }
            return null;
        }

        /// <summary>
        /// Does nothing at all when the server is too old. Otherwise it posts with throwExceptions
        /// set, so any failure reaches the caller as an Exception.
        /// </summary>
        public async Task AddLeaveOfAbsenceByDipAsync(Guid id, long idDipWeb, Guid leaveOfAbsenceTypeId, DateTime validityBegin, DateTime validityEnd, string assistedFiscalCode, decimal? partnerUsedDays, DateTime? eventDate, DateTime? actualRequestDate, string notes)
        {
            if (await CheckMinimumApiVersion(LeaveOfAbsenceMinimumApiVersion))
            {
                var parameter = new AddLeaveOfAbsenceByDip(id, idDipWeb, leaveOfAbsenceTypeId, validityBegin,
                    validityEnd, assistedFiscalCode, partnerUsedDays, eventDate, actualRequestDate, notes);
                await PostAsync("AddLeaveOfAbsenceByDip", parameter, true);
            }
        }

        /// <summary>
        /// Same version gate and throwing post as AddLeaveOfAbsenceByDipAsync. The byte array goes
        /// into the JSON body, where Newtonsoft writes it as base64.
        /// </summary>
        public async Task AddLeaveOfAbsenceAttachmentAsync(Guid id, Guid leaveOfAbsenceId, string fileName, byte[] fileContent)
        {
            if (await CheckMinimumApiVersion(LeaveOfAbsenceMinimumApiVersion))
            {
                var content = new AddLeaveOfAbsenceAttachment(id, leaveOfAbsenceId, fileName, fileContent);
                await PostAsync("AddLeaveOfAbsenceAttachment", content, true);
            }
        }

        /// <summary>
        /// Returns null when the server is too old. The DateTime values go into the query through
        /// ToQueryString, so their text format is set there.
        /// </summary>
        public async Task<IEnumerable<LeaveOfAbsenceDto>> GetLeaveOfAbsenceByDipAsync(long idDipWeb, DateTime dateFrom, DateTime dateTo)
        {
            if (await CheckMinimumApiVersion(LeaveOfAbsenceMinimumApiVersion))
            {
                var parameters = new Dictionary<string, object>
                {
                    { nameof(idDipWeb), idDipWeb },
                    { nameof(dateFrom), dateFrom },
                    { nameof(dateTo), dateTo }
                };
                return await GetAsync<IEnumerable<LeaveOfAbsenceDto>>("GetAllLeaveOfAbsenceByDip", parameters);
            }
            return null;
        }

        /// <summary>
        /// Returns null both when the server is too old and when the reply body is empty.
        /// </summary>
        public async Task<LeaveOfAbsenceDto> GetLeaveOfAbsenceByIdAsync(Guid leaveOfAbsenceId)
        {
            if (await CheckMinimumApiVersion(LeaveOfAbsenceMinimumApiVersion))
            {
                var parameters = new Dictionary<string, object>
                {
                    { nameof(leaveOfAbsenceId), leaveOfAbsenceId }
                };
                return await GetAsync<LeaveOfAbsenceDto>("GetLeaveOfAbsenceById", parameters);
            }
            return null;
        }

        public async Task<IEnumerable<LeaveOfAbsenceAttachmentDto>> GetLeaveOfAbsenceAttachmentsAsync(Guid leaveOfAbsenceId)
        {
            if (await CheckMinimumApiVersion(LeaveOfAbsenceMinimumApiVersion))
            {
                var parameters = new Dictionary<string, object>
                {
                    { nameof(leaveOfAbsenceId), leaveOfAbsenceId }
                };
                return await GetAsync<IEnumerable<LeaveOfAbsenceAttachmentDto>>("GetLeaveOfAbsenceAttachments", parameters);
            }
            return null;
        }

        /// <summary>
        /// Fetches a single attachment including its file content, while
        /// GetLeaveOfAbsenceAttachmentsAsync returns the list for one leave.
        /// </summary>
        public async Task<LeaveOfAbsenceAttachmentDto> GetLeaveOfAbsenceAttachmentContentByIdAsync(Guid leaveOfAbsenceAttachmentId)
        {
            if (await CheckMinimumApiVersion(LeaveOfAbsenceMinimumApiVersion))
            {
                var parameters = new Dictionary<string, object>
                {
                    { nameof(leaveOfAbsenceAttachmentId), leaveOfAbsenceAttachmentId }
                };
                return await GetAsync<LeaveOfAbsenceAttachmentDto>("GetLeaveOfAbsenceAttachmentWithContentById", parameters);
            }
            return null;
        }

        public async Task<DipDto> GetDipInfo(long idDipWeb)
        {
            // Gated on the leave-of-absence version rather than a separate minimum for employee
            // info.
            if (await CheckMinimumApiVersion(LeaveOfAbsenceMinimumApiVersion))
            {
                var parameters = new Dictionary<string, object>
                {
                    { nameof(idDipWeb), idDipWeb }
                };
                return await GetAsync<DipDto>("GetDipInfo", parameters);
            }
            return null;
        }

        public async Task<IEnumerable<PresTermDto>> GetPresTermByAzi(long idAziWeb)
        {
            if (await CheckMinimumApiVersion(PresTermMinimumApiVersion))
            {
                var parameters = new Dictionary<string, object>
                {
                    { nameof(idAziWeb), idAziWeb }
                };
                return await GetAsync<IEnumerable<PresTermDto>>("GetPresTermByAzi", parameters);
            }
            return null;
        }

        /// <summary>
        /// The 1000 fallback applies only to an older server. A newer server that returns an empty
        /// body yields 0, and a 401 after the retry also yields 0.
        /// </summary>
        public async Task<int> GetPresTermLuoghiLavMaxDistance()
        {
            if (await CheckMinimumApiVersion(PresTermMinimumApiVersion))
            {
                return await GetAsync<int>("GetPresTermLuoghiLavMaxDistance");
            }
            return 1000;
        }

        public async Task<bool> GetTimbLuogoLavRequired()
        {
            // When the server predates this setting, a location is treated as required.
            if (!await CheckMinimumApiVersion(TimbLuoghiLavConfigMinimumApiVersion))
                return true;
            return await GetAsync<bool>("GetTimbLuogoLavRequired");
        }

        public async Task<bool> GetTimbLuoghiLavCauAndAnnotationsDisabled()
        {
            // When the server predates this setting, causes and annotations are treated as
            // disabled.
            if (!await CheckMinimumApiVersion(TimbLuoghiLavConfigMinimumApiVersion))
                return true;
            return await GetAsync<bool>("GetTimbLuoghiLavCauAndAnnotationsDisabled");
        }

        public async Task<DateTime> GetCurrentTime()
        {
            if (await CheckMinimumApiVersion(CurrentTimeMinimumApiVersion))
            {
                // The server's UTC value goes through ToUniversalTime and then ToLocalTime, so
                // callers receive device-local time.
                return (await GetAsync<DateTime>("GetCurrentUniversalTime")).ToUniversalTime().ToLocalTime();
            }
            // DateTime.MinValue is the marker for a server too old to report its clock.
            return DateTime.MinValue;
        }

        public async Task<bool> GetTimbLuoghiLavManualInsertEnabledSetting()
        {
            // Unlike the two location settings above, an older server means manual insert is
            // treated as off.
            if (!await CheckMinimumApiVersion(TimbLuoghiLavManualInsertEnabledSettingMinimumApiVersion))
                return false;
            return await GetAsync<bool>("GetTimbLuoghiLavManualInsertEnabledSetting");
        }

        /// <summary>
        /// Newer servers expose the web-view access page as a route, and older servers, or ones
        /// whose version cannot be read, get the .aspx page path.
        /// </summary>
        public async Task<string> GetMobileWebViewAccessPageRelativeUrlAsync()
        {
            if (await CheckMinimumApiVersion("1.140.0"))
            {
                return "MobileWebViewAccess";
            }
            return "public/MobileWebViewAccess.aspx";
        }
    }
}
