/*
 * Defines two request types built on RequestDto. One carries a password; the other carries an MFA
 * token and a code for a second login step.
 */
namespace UfficioWebMobileApp.ClientServerShared
{

    public class LoginRequestDto : RequestDto
    {
        /// <summary>
        /// Passes an empty string, the username and zero to the RequestDto constructor.
        /// </summary>
        public LoginRequestDto(string username, string password) : base("", username, 0)
        {
            Password = password;
        }

        public string Password { get; set; }
    }

    public class Login2FACodeRequestDto : RequestDto
    {
        public string MfaToken { get; set; }
        public string Code { get; set; }
        public Login2FACodeRequestDto(string username, string mfaToken, string code) : base("", username, 0)
        {
            MfaToken = mfaToken;
            Code = code;
            
        }

        /// <summary>
        /// The constructor never sets this Password, so it stays null unless assigned afterward.
        /// </summary>
        public string Password { get; set; }
    }
}
