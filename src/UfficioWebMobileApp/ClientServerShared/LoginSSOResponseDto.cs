/*
 * Holds an SSO login reply. Unlike LoginResponseDto it has no JsonProperty attributes and no token
 * type or MFA token, and it adds Username.
 */
namespace UfficioWebMobileApp.ClientServerShared
{
    public class LoginSSOResponseDto
    {
        public string AccessToken { get; set; }
        public int ExpiresIn { get; set; }
        public string RefreshToken { get; set; }
        public string Error { get; set; }
        public string ErrorDescription { get; set; }
        public string Username { get; set; }
    }
}
