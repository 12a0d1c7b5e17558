/*
 * Maps a login reply from JSON through Newtonsoft attributes, so snake_case keys such as
 * access_token fill the PascalCase properties. The first six names follow the OAuth 2.0 token
 * response fields, and mfa_token adds one more.
 */
using Newtonsoft.Json;

namespace UfficioWebMobileApp.ClientServerShared
{
    public class LoginResponseDto 
    {
        [JsonProperty(PropertyName = "access_token")]
        public string AccessToken { get; set; }
        [JsonProperty(PropertyName = "token_type")]
        public string TokenType { get; set; }
        /// <summary>
        /// A missing expires_in leaves this at 0, because the int is not nullable.
        /// </summary>
        [JsonProperty(PropertyName = "expires_in")]
        public int ExpiresIn { get; set; }
        [JsonProperty(PropertyName = "refresh_token")]
        public string RefreshToken { get; set; }
        [JsonProperty(PropertyName = "error")]
        public string Error { get; set; }
        [JsonProperty(PropertyName = "error_description")]
        public string ErrorDescription { get; set; }
        [JsonProperty(PropertyName = "mfa_token")]
        public string MfaToken { get; set; }
    }
}
