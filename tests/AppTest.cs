using System.Text.RegularExpressions;
using PortalStandIn;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests;

/// <summary>
/// Base of the job tests: each test gets its own portal stand-in on a free loopback port and a phone
/// stand-in on a wiped data folder (the app keeps one data folder per process), and drives the App
/// with the phone's commands, as a user types them.
/// </summary>
public abstract class AppTest : IAsyncLifetime
{
    static readonly string DataFolder = Path.Combine(Path.GetTempPath(), "mobileapp-tests-" + Environment.ProcessId);

    protected PortalHost Portal { get; private set; }
    protected Stubs.Phone.Phone Phone { get; private set; }
    protected Store Store => Portal.Store;

    /// <summary>The text printed by the last command: messages, then the page drawn.</summary>
    protected string Screen { get; private set; }

    public async Task InitializeAsync()
    {
        Portal = await PortalHost.StartAsync();
        if (Directory.Exists(DataFolder))
            Directory.Delete(DataFolder, true);
        // The phone uploads its logs to this portal.
        Environment.SetEnvironmentVariable("PHONE_LOG_UPLOAD_URL", Portal.Url);
        Phone = new Stubs.Phone.Phone(DataFolder);
        Screen = Phone.Start();
    }

    public async Task DisposeAsync()
    {
        Phone.Dispose();
        await Portal.StopAsync();
    }

    protected string Do(string command) => Screen = Phone.Execute(command);

    /// <summary>The number the phone gives the first element whose line holds text.</summary>
    protected int N(string text)
    {
        var line = Phone.Render().Split('\n').FirstOrDefault(l => l.TrimStart().StartsWith("[") && l.Contains(text))
            ?? throw new Xunit.Sdk.XunitException("no element \"" + text + "\" on\n" + Phone.Render());
        return int.Parse(Regex.Match(line, @"^\s*\[(\d+)\]").Groups[1].Value);
    }

    protected string Tap(string text) => Do("tap " + N(text));

    protected string Type(string placeholder, string value) => Do("type " + N(placeholder) + " " + value);

    /// <summary>First run: the portal address is set on the setup page, then the user signs in.</summary>
    protected string SignIn(string username, string password)
    {
        Type("Inserire l'indirizzo", Portal.Url);
        Tap("button Salva");
        Type("(Nome utente)", username);
        Type("(Password)", password);
        return Tap("button Accedi");
    }

    /// <summary>Opens an entry of the side menu.</summary>
    protected string Menu(string entry)
    {
        Do("menu");
        return Tap(entry);
    }
}
