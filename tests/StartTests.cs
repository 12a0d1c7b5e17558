using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;
using Evbetra.UfficioWeb.MobileApp.Forms;
using Evbetra.UfficioWeb.MobileApp.Forms.Helpers;
using Evbetra.UfficioWeb.MobileApp.Forms.Model;
using Evbetra.UfficioWeb.MobileApp.Forms.Services;
using Matcha.BackgroundService;
using PortalStandIn;
using UfficioWebMobileApp.ClientServerShared;
using Xunit;

namespace Tests;

public class StartTests : AppTest
{
    string SetPortal(string address = null)
    {
        Type("Inserire l'indirizzo", address ?? Portal.Url);
        return Tap("button Salva");
    }

    /// <summary>
    /// Runs the function on the app's main thread and returns its result.
    /// </summary>
    T OnMain<T>(Func<T> f) => Phone.Main.Invoke(f);

    string StoredAddress => OnMain(() => Resolver.Resolve<SettingsService>().GetWebApiUrl());

    string SessionToken => OnMain(() => Resolver.Resolve<SessionService>().GetCurrentUserInfo()?.AccessToken);

    /// <summary>
    /// Binds an ephemeral loopback port, reads its number and releases it, giving a port nothing
    /// listens on right after.
    /// </summary>
    static int ClosedPort()
    {
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        var port = ((IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();
        return port;
    }

    // For what the app sets off the main thread (the single sign-on buttons).
    string Until(string text)
    {
        // Polls for at most 50 × 100 ms, and then returns the last render so the assertion can
        // fail.
        for (int i = 0; i < 50 && !Phone.Render().Contains(text); i++)
            Thread.Sleep(100);
        return Phone.Render();
    }

    /// <summary>
    /// Picks the menu entry and confirms the question it raises.
    /// </summary>
    string Logout()
    {
        Menu("Disconnetti");
        return Do("ok");
    }

    [Fact]
    public void FirstRunKeepsTheTypedPortalAddress()
    {
        Assert.Contains("Benvenuto", Screen);

        // An empty address and an address with nothing listening are both refused, and neither is
        // stored.
        Assert.Contains("E' necessario inserire un indirizzo valido", Tap("button Salva"));
        Do("ok");
        Assert.Contains("Indirizzo portale non valido", SetPortal("127.0.0.1:" + ClosedPort()));
        Do("ok");
        Assert.Null(StoredAddress);

        var login = SetPortal(Portal.Url.Replace("http://", ""));

        Assert.Contains("== Accesso ==", login);
        Assert.Equal(Portal.Url, StoredAddress);
    }

    [Fact]
    public void SignInWithPasswordOpensHome()
    {
        SetPortal();
        Type("(Nome utente)", "mario.rossi");
        Type("(Password)", "sbagliata");
        Assert.Contains("Username o password non validi", Tap("button Accedi"));
        // A failed password leaves no session token.
        Assert.Null(SessionToken);

        Type("(Password)", "Rossi2026!");
        var home = Tap("button Accedi");

        Assert.Contains("== Home ==", home);
        Assert.Contains("RSSMRA80A01F205X", home);
        // The token held by the app is one the portal issued for access.
        Assert.NotNull(Store.Check(SessionToken, "access"));
    }

    [Fact]
    public void TwoFactorSignInAsksTheCode()
    {
        SetPortal();
        Type("(Nome utente)", "giulia.verdi");
        Type("(Password)", "Verdi2026!");
        Assert.Contains("(Codice di verifica)", Tap("button Accedi"));

        Type("(Codice di verifica)", "111111");
        Assert.Contains("Codice non valido o scaduto", Tap("button Verifica"));
        Type("(Codice di verifica)", "482913");
        var home = Tap("button Verifica");

        Assert.Contains("== Home ==", home);
        Assert.Contains("Giulia", home);
    }

    // Also a second user after a logout: the long-lived home page must not call with the first one's token.
    [Fact]
    public void SingleSignOnThroughTheEnabledProviders()
    {
        // SSO through Google signs in as the second user, so the second test user is reached
        // without a password.
        Store.Settings["SsoUsers"] = new JsonObject { ["Google"] = "laura.bianchi" };
        SignIn("mario.rossi", "Rossi2026!");

        Logout();
        var login = Until("Accedi con Google");
        Assert.Contains("Accedi con Google", login);
        Assert.DoesNotContain("Accedi con Microsoft", login);
        var home = Tap("Accedi con Google");

        Assert.Contains("Bianchi", home);
        Assert.Contains("Codice Dipendente: 1002", home);
        Assert.DoesNotContain("CRASH", home);
    }

    [Fact]
    public void ExpiredTokenIsRefreshedAndTheCallGoesOn()
    {
        SignIn("mario.rossi", "Rossi2026!");
        var before = SessionToken;
        // Expires every issued token and drops a service. The next refresh has to renew the token
        // before its call succeeds, and the menu then shows the dropped service as gone.
        Store.ExpireTokens();
        Store.Remove("services", s => s.Is("IDDipWeb", 1) && s.Is("IDServices", "CEDO"));

        Tap("toolbar Aggiorna");

        Assert.NotEqual(before, SessionToken);
        Assert.NotNull(Store.Check(SessionToken, "access"));
        Assert.DoesNotContain("Cedolini", Do("menu"));
    }

    // First run in one process: the home page was built before the portal address and the sign-in.
    [Fact]
    public void HomeShowsProfileBalancesMenuAndWebLink()
    {
        var home = SignIn("mario.rossi", "Rossi2026!");
        Assert.Contains("Codice Dipendente: 1001", home);
        Assert.Contains("Ferie: goduto/residuo (giorni)", home);
        // The two balance figures of the seeded user, each rendered as a numbered element.
        Assert.Matches(@"\] 14\s+\[\d+\] 12\s", home);
        Assert.DoesNotContain("Approvazione", Do("menu"));
        Do("back");

        Store.Remove("services", s => s.Is("IDDipWeb", 1) && s.Is("IDServices", "CEDO"));
        Tap("toolbar Aggiorna");
        Assert.DoesNotContain("Cedolini", Do("menu"));
        Do("back");

        // Captures the address the web link opens and the token passed with it. The portal must
        // know that token as a web token.
        var opened = Regex.Match(Tap("Accedi alla versione web"), @"OPEN (\S+)/MobileWebViewAccess\?username=mario.rossi&token=(\w+)");
        Assert.Equal(Portal.Url, opened.Groups[1].Value);
        Assert.NotNull(Store.Check(opened.Groups[2].Value, "web"));
    }

    [Fact]
    public async Task HomeKeepsCachedBalancesWhenThePortalIsUnreachable()
    {
        SignIn("mario.rossi", "Rossi2026!");
        // With the portal stopped, refreshes must keep the balances loaded before.
        await Portal.App.StopAsync();

        Tap("toolbar Aggiorna");
        var home = Tap("toolbar Aggiorna");

        Assert.Contains("Ferie: goduto/residuo (giorni)", home);
    }

    [Fact]
    public void ExpiredPasswordOffersThePortalOrSignsOut()
    {
        // A password changed 200 days ago counts as expired.
        Store.Update("users", u => u.Is("Username", "mario.rossi"), u => u["PasswordChanged"] = J.Iso(DateTime.Today.AddDays(-200)));

        Assert.Contains("ALERT Password scaduta", SignIn("mario.rossi", "Rossi2026!"));
        // Cancel opens the portal's web page, and the alert returns on the next page.
        Assert.Contains("OPEN " + Portal.Url + "/MobileWebViewAccess?username=mario.rossi", Do("cancel"));

        Assert.Contains("ALERT Password scaduta", Menu("Home"));
        // OK signs out, clearing the session.
        Assert.Contains("== Accesso ==", Do("ok"));
        Assert.Null(SessionToken);
    }

    [Fact]
    public void MenuEntriesOpenTheirPagesAndLogoutAsks()
    {
        SignIn("mario.rossi", "Rossi2026!");
        // Each menu entry shows its page, except the canteen entry, which is checked by the
        // address it opens.
        foreach (var (entry, shown) in new[]
        {
            ("Avvisi", "== Avvisi =="), ("Documenti", "== Documenti =="), ("Agenda", "== Agenda =="),
            ("Richieste", "== Richieste di autorizzazione =="), ("Certificati di malattia", "== Certificati di malattia =="),
            ("Pratiche", "== Pratiche di congedo =="), ("Timbrature", "== Timbrature =="), ("Straordinari", "== Straordinari =="),
            ("Trasferte", "== Trasferte =="), ("Turni e servizi", "== Turni e servizi =="), ("Cedolini", "== Cedolini =="),
            ("Altre applicazioni", "== Altre applicazioni =="), ("Mensa", "rurl=Dipendente%2fLoginMensa"),
            ("Impostazioni", "Indirizzo Ufficio Web"), ("Home", "== Home ==")
        })
            Assert.Contains(shown, Menu(entry));

        Assert.Contains("Procedere con il logout", Menu("Disconnetti"));
        Do("cancel");
        Assert.NotNull(SessionToken);
        var login = Logout();

        // After logout the sign-in page keeps the last user name.
        Assert.Contains("entry \"mario.rossi\" (Nome utente)", login);
        Assert.Null(SessionToken);
    }

    [Fact]
    public void SettingsChangeThePortalAddressByTypingOrScanning()
    {
        SignIn("mario.rossi", "Rossi2026!");
        var port = new Uri(Portal.Url).Port;
        var settings = Menu("Impostazioni");
        Assert.Contains("entry \"" + Portal.Url + "\"", settings);
        Assert.Contains("Evbetra Mobile App - " + Phone.GetAppVersion(), settings);

        // A refused address keeps the previous one in the entry.
        Assert.Contains("Indirizzo portale non valido", SetPortal("127.0.0.1:" + ClosedPort()));
        Assert.Contains("entry \"" + Portal.Url + "\"", Do("ok"));
        // The scheme is added to the typed address before it is stored.
        Assert.Contains("TOAST Indirizzo portale valido", SetPortal("localhost:" + port));
        Assert.Equal("http://localhost:" + port, StoredAddress);

        Assert.Contains("CAMERA open", Tap("image File: qrcode.png"));
        Assert.Contains("entry \"127.0.0.1:" + port + "\"", Do("scan 127.0.0.1:" + port));
        Tap("button Salva");
        Assert.Equal(Portal.Url, StoredAddress);
    }

    string OpenLogView()
    {
        Menu("Impostazioni");
        // Six taps on the version label leave the settings page shown, and the seventh opens the
        // log view.
        for (int i = 1; i < 7; i++)
            Assert.Contains("Indirizzo Ufficio Web", Tap("Evbetra Mobile App"));
        return Tap("Evbetra Mobile App");
    }

    [Fact]
    public void LogViewSetsLevelAndTimeoutAndSendsLogs()
    {
        SignIn("mario.rossi", "Rossi2026!");
        Assert.Contains("livello di log", OpenLogView());

        // Entries are found by their current value: level "3" set to 0 gives the Verbose level.
        Type("\"3\"", "0");
        // A timeout of 200 leaves the request timeout at 20 seconds, while 45 is taken.
        Type("\"20\"", "200");
        Assert.Equal(TimeSpan.FromSeconds(20), App.WebRequestTimeout);
        Type("\"200\"", "45");
        Assert.Equal(Serilog.Events.LogEventLevel.Verbose, App.levelSwitch.MinimumLevel);
        Assert.Equal(TimeSpan.FromSeconds(45), App.WebRequestTimeout);

        Do("back");
        var name = Regex.Match(OpenLogView(), @"row (UwAppLog-\d+)\.log").Groups[1].Value;
        Assert.Contains("Log: " + name, Tap("row " + name));
        // Sends the opened log, which the portal stores with its name and the app version in the
        // content.
        Tap("button");
        var sent = Assert.Single(Store.Find("logs"));
        Assert.Equal(name, sent.Str("Name"));
        Assert.Contains("App Version: " + Phone.GetAppVersion(), sent.Str("Content"));

        Do("back");
        Tap("Invia tutti i log");
        // Sending all logs stores the same file a second time.
        Assert.Equal(2, Store.Find("logs", l => l.Is("Name", name)).Count);
    }

    [Fact]
    public void LostCredentialsAndRegistrationOpenTheirPortalPages()
    {
        SetPortal();

        // Both links open portal pages in mobile mode.
        Assert.Contains("web " + Portal.Url + "/Identity/Account/LostCredentials?MobileMode=true", Tap("Credenziali dimenticate?"));
        Assert.Contains("== Accesso ==", Tap("button Indietro"));
        Assert.Contains("web " + Portal.Url + "/Identity/Account/Register?MobileMode=true", Tap("Registrati"));
    }

    [Fact]
    public void BackgroundJobSendsBufferedClockInsOnlyWhileAwake()
    {
        SignIn("mario.rossi", "Rossi2026!");
        // The app's job runs every 60 s; the test shortens its interval to see it run.
        var jobs = (Dictionary<string, IPeriodicTask>)typeof(BackgroundAggregatorService).GetField("schedules", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
        // The app's scheduler keeps its tasks in a private static dictionary. Exactly one web-call
        // task must be there.
        var job = Assert.Single(jobs.Values.OfType<PeriodicWebCall>());
        var id = Guid.NewGuid();
        var now = DateTime.Now;
        bool Sent() => Store.Find("timbs", t => t.Is("LocalID", id)).Count == 1;
        try
        {
            // The interval is static state shared with other tests, so the finally block restores
            // 60 seconds.
            job.Interval = TimeSpan.FromMilliseconds(200);
            // While the app sleeps, a buffered clock-in stays unsent. It reaches the portal only
            // after resume, which is polled for up to five seconds.
            Do("sleep");
            OnMain(() => Resolver.Resolve<TimbService>().SaveTimbLocalBuffer(new TimbDto
            {
                LocalID = id, IDDipWeb = 1, Verso = "E", Anno = now.Year.ToString(), Mese = now.Month.ToString(),
                Giorno = now.Day.ToString(), Ore = now.Hour.ToString(), Minuti = now.Minute.ToString(), Secondi = now.Second.ToString()
            }));
            Do("wait 1");
            Assert.False(Sent());

            Do("resume");
            for (int i = 0; i < 50 && !Sent(); i++)
                Thread.Sleep(100);
            Assert.True(Sent());
        }
        finally
        {
            job.Interval = TimeSpan.FromSeconds(60);
        }
    }
}
