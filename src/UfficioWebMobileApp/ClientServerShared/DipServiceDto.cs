/*
 * Pairs a long IDDipWeb with a single IDServices string; nothing here parses it.
 */
namespace UfficioWebMobileApp.ClientServerShared
{
    public class DipServiceDto
    {
        public long IDDipWeb { get; set; }
        public string IDServices { get; set; }
    }
}
