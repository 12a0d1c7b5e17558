// Stands in for the MonkeyCache.FileStore package: Barrel keeps keyed strings with an expiry, one file per
// key, in a folder of the app's data folder.
using System.Security.Cryptography;
using System.Text;

namespace MonkeyCache.FileStore
{
    public class Barrel
    {
        readonly object gate = new object();

        public static Barrel Current { get; } = new Barrel();

        static string Folder => Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create), "MonkeyCacheFS");

        static string PathOf(string key) => Path.Combine(Folder, Convert.ToHexString(SHA256.HashData(Encoding.UTF8.GetBytes(key))));

        public void Add(string key, string data, TimeSpan expireIn)
        {
            lock (gate)
            {
                Directory.CreateDirectory(Folder);
                File.WriteAllText(PathOf(key), DateTime.UtcNow.Add(expireIn).Ticks + "\n" + data);
            }
        }

        // Returns the data even when expired (so it serves offline); default when there is none.
        public T Get<T>(string key) => Read(key) is { } entry ? (T)(object)entry.Data : default;

        public bool IsExpired(string key) => !(Read(key) is { } entry) || entry.Expiry < DateTime.UtcNow;

        (DateTime Expiry, string Data)? Read(string key)
        {
            lock (gate)
            {
                var path = PathOf(key);
                if (!File.Exists(path))
                    return null;
                var text = File.ReadAllText(path);
                var cut = text.IndexOf('\n');
                return (new DateTime(long.Parse(text.Substring(0, cut)), DateTimeKind.Utc), text.Substring(cut + 1));
            }
        }
    }
}
