namespace Evbetra.UfficioWeb.MobileApp.Forms
{
    /// <summary>
    /// Command for confirm reading notice for current user.
    /// </summary>
    public class LetturaAvviso
    {
        /// <summary>
        /// Ctor.
        /// </summary>
        public LetturaAvviso()
        {

        }
        /// <summary>
        /// Ctor.
        /// </summary>
        /// <param name="iDAvviso"><see cref="IDAvviso"/></param>
        /// <param name="username"><see cref="Username"/></param>
        public LetturaAvviso(long iDAvviso, string username)
        {
            // The username is sent explicitly rather than taken from the session, so it must be
            // that of the user who read the notice.
            IDAvviso = iDAvviso;
            Username = username;
        }

        /// <summary>
        /// Avviso Id.
        /// </summary>
        public long IDAvviso { get; set; }
        /// <summary>
        /// Username.
        /// </summary>
        public string Username { get; set; }
    }

    /// <summary>
    /// Command for confirm acceptance notice for current usere.
    /// </summary>
    public class ConfermaAvvisoPresaVisione
    {
        /// <summary>
        /// Ctor.
        /// </summary>
        public ConfermaAvvisoPresaVisione()
        {

        }
        /// <summary>
        /// Ctor.
        /// </summary>
        /// <param name="iDAvviso"><see cref="IDAvviso"/></param>
        /// <param name="username"><see cref="Username"/></param>
        public ConfermaAvvisoPresaVisione(long iDAvviso, string username)
        {
            // Same members as LetturaAvviso; the two differ only in type, which tells read apart
            // from acknowledged.
            IDAvviso = iDAvviso;
            Username = username;
        }

        /// <summary>
        /// Avviso Id.
        /// </summary>
        public long IDAvviso { get; set; }
        /// <summary>
        /// Username.
        /// </summary>
        public string Username { get; set; }
    }
}
