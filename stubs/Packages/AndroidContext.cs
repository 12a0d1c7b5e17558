// Stands in for the Android Context that Droid/Devices.cs reads: the phone stand-in sets the smallest screen width.
namespace Android.Content
{
    public class Context
    {
        public Res.Resources Resources { get; } = new Res.Resources();
    }
}

namespace Android.Content.Res
{
    public class Resources
    {
        public Configuration Configuration { get; } = new Configuration();
    }

    public class Configuration
    {
        public int SmallestScreenWidthDp { get; set; }
    }
}
