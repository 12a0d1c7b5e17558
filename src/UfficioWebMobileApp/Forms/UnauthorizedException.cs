/*
 * Plain class with only an empty constructor that does not derive from Exception.
 */
namespace UfficioWebMobileApp.Forms
{
    public class UnauthorizedException
    {
        public UnauthorizedException()
        {
        }
    }
}
