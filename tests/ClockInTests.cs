using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text.Json.Nodes;
using Evbetra.UfficioWeb.MobileApp.Forms.Helpers;
using Evbetra.UfficioWeb.MobileApp.Forms.Model;
using Evbetra.UfficioWeb.MobileApp.Forms.Pages;
using Evbetra.UfficioWeb.MobileApp.Forms.Services;
using Evbetra.Xamarin.Nfc;
using PortalStandIn;
using UfficioWebMobileApp.ClientServerShared;
using Xamarin.Essentials;
using Xunit;

namespace Tests;

/// <summary>
/// Clock-ins: TimbPage (laura.bianchi: ITIMBAPP, ITIMBNFC, ITIMBOFF) and TimbLuoghiLavPage (mario.rossi: ITIMBLUOG,
/// GEOLOCAL). A clock-in on TimbPage keeps its button off for the app's 10 s, which the phone waits out.
/// </summary>
public class ClockInTests : AppTest, IDisposable
{
	/// <summary>
	/// A fix a few metres from the seeded Milan terminal; the work-place list shows that terminal
	/// at 13 m from here.
	/// </summary>
	const string NearMilano = "gps 45.4643 9.1901";

	// The phone's GPS is one for the process.
	public void Dispose() => Geolocation.Position = null;

	/// <summary>
	/// The store's "timbs" records whose IDDipWeb equals dip, read after each action to see what
	/// the server received.
	/// </summary>
	List<JsonObject> Timbs(long dip) => Store.Find("timbs", t => t.Is("IDDipWeb", dip));

	/// <summary>
	/// Seeds one "services" record for IDDipWeb 2 per extra code before signing in and opening the
	/// page; with no arguments only the seeded services apply.
	/// </summary>
	void Laura(params string[] extraServices)
	{
		foreach (var service in extraServices)
			Store.Add("services", new JsonObject { ["IDDipWeb"] = 2, ["IDServices"] = service });
		SignIn("laura.bianchi", "Bianchi2026!");
		Menu("Timbrature");
	}

	/// <summary>
	/// The position is set before the clock-ins page opens, so the page has a fix from its first
	/// load.
	/// </summary>
	void Mario()
	{
		SignIn("mario.rossi", "Rossi2026!");
		Do(NearMilano);
		Menu("Timbrature");
	}

	/// <summary>
	/// Port 0 lets the OS pick a free loopback port; once the listener stops nothing accepts on it,
	/// so web calls to the returned address fail.
	/// </summary>
	static string DeadAddress()
	{
		var listener = new TcpListener(IPAddress.Loopback, 0);
		listener.Start();
		var port = ((IPEndPoint)listener.LocalEndpoint).Port;
		listener.Stop();
		return "http://127.0.0.1:" + port;
	}

	[Fact]
	public void TodaysListHoldsServerAndBufferedClockIns()
	{
		// Date parts are sent as strings without padding, as the app's TimbDto holds them.
		var today = DateTime.Today;
		Store.Add("timbs", new JsonObject { ["IDDipWeb"] = 2, ["Verso"] = "E", ["Anno"] = $"{today.Year}", ["Mese"] = $"{today.Month}", ["Giorno"] = $"{today.Day}", ["Ore"] = "8", ["Minuti"] = "05", ["Secondi"] = "00" });
		SignIn("laura.bianchi", "Bianchi2026!");
		// Saved straight into the phone's local buffer after sign-in, so this exit exists only on
		// the phone; its Secondi "0" shows unpadded as 9:10:0.
		Resolver.Resolve<TimbService>().SaveTimbLocalBuffer(new TimbDto { LocalID = Guid.NewGuid(), IDDipWeb = 2, Verso = "U", Anno = $"{today.Year}", Mese = $"{today.Month}", Giorno = $"{today.Day}", Ore = "9", Minuti = "10", Secondi = "0" });

		Menu("Timbrature");

		// Stripping carriage returns lets the match end at the line break, so it proves no
		// "(Offline)" mark follows the server record.
		Assert.Contains("row 8:05:00 / Entrata\n", Screen.Replace("\r", ""));
		Assert.Contains("row 9:10:0 / Uscita (Offline)", Screen);
	}

	[Fact]
	public void ButtonClockInSendsCauseAndNote()
	{
		Laura();
		// pick chooses SERV in the picker found by its "(Causale)" placeholder; the exit then
		// carries both cause and note.
		Do($"pick {N("(Causale)")} SERV");
		Type("(Note)", "rientro dal cliente");

		Tap("button USCITA");

		var timb = Assert.Single(Timbs(2));
		Assert.Equal(("U", "SERV", "rientro dal cliente"), (timb.Str("Verso"), timb.Str("Causale"), timb.Str("Annotazioni")));
		// The expected row is built from the stored hour, minute and second, so the check holds
		// whatever second the tap happened.
		Assert.Contains($"row {timb.Str("Ore")}:{timb.Str("Minuti")}:{timb.Str("Secondi")} / Uscita", Screen);
		Assert.Contains("Timbratura di uscita inserita correttamente", Screen);
	}

	[Fact]
	public void WithoutGpsPositionAGeolocatedEmployeeIsWarnedAndMayNotClockIn()
	{
		// A position from a mock provider is no valid position, and is read at once.
		Geolocation.Position = new Location(45.4643, 9.1901) { IsFromMockProvider = true };
		Laura("GEOLOCAL");

		// The mock-provider position counts as none, so the warning shows; cancel closes it and no
		// record is stored.
		Tap("button ENTRATA");
		Assert.Contains("La posizione GPS non è al momento disponibile", Screen);
		Do("cancel");

		Assert.Empty(Timbs(2));
	}

	[Fact]
	public void QrCodeClockInSendsTheScannedCode()
	{
		Laura();

		// The QR icon opens the scanner; the scanned text is shown first and sent as Tag only when
		// Esci is tapped.
		Tap("(icon GIqrcode)");
		Do("scan TERM-QR-7");
		Assert.Contains("TERM-QR-7", Screen);
		Tap("button Esci");

		var timb = Assert.Single(Timbs(2));
		Assert.Equal(("U", "TERM-QR-7"), (timb.Str("Verso"), timb.Str("Tag")));
	}

	[Fact]
	public void NfcTagClockInSendsItsCodeAndNotes()
	{
		Laura();
		Tap("button ENTRATA");
		Tap("(icon MIglass)");

		// The tag text has TC and TD fields split by "|": the page reports the TD value
		// upper-cased and sends T001 as Tag.
		Do("nfc TC;T001|TD;Ingresso principale");
		Assert.Contains("Tag INGRESSO PRINCIPALE rilevato correttamente", Screen);
		Type("(Annotazioni)", "badge");
		// Seen within the app's 10 s: the entry, after one by button, locks the entry button too.
		Phone.WaitLimit = TimeSpan.FromSeconds(3);
		Assert.Contains("button ENTRATA (disabled)", Tap("button Entra"));
		Phone.WaitLimit = TimeSpan.FromSeconds(40);
		Do("show");

		// Last rather than Single, since the ENTRATA tap above already stored an entry by button.
		var timb = Timbs(2).Last();
		Assert.Equal(("E", "T001", "badge"), (timb.Str("Verso"), timb.Str("Tag"), timb.Str("Annotazioni")));
		Assert.Contains("== Timbrature ==", Screen);

		// A double tap on Esci sends one exit, and the closed page no longer hears the reader.
		Tap("(icon MIglass)");
		Do("nfc TC;T001");
		// On the phone's main thread: finds the shown NfcTimb, fires its Esci button twice back to
		// back, and returns the page for the listener check below.
		var page = Phone.Main.Invoke(() =>
		{
			var nfc = Stubs.Phone.Display.Shown(Phone.App.MainPage).OfType<NfcTimb>().Single();
			var esci = (Xamarin.Forms.Button)nfc.FindByName("ButtonEsci");
			esci.SendClicked();
			esci.SendClicked();
			return nfc;
		});
		Do("show");
		Assert.Single(Timbs(2), t => t.Is("Verso", "U"));
		// Reads NfcReader.Current's private TagDetected event field by reflection; a null delegate
		// counts as no listeners, and the closed page must not be a target of any.
		var listeners = (Delegate)typeof(NfcReader).GetField("TagDetected", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(NfcReader.Current);
		Assert.DoesNotContain(listeners?.GetInvocationList() ?? [], d => d.Target == page);
	}

	[Fact]
	public void NfcTagInAnotherFormatOrConfirmedTooLateSendsNothing()
	{
		Laura();
		Tap("(icon MIglass)");

		// A tag whose first field is XX instead of TC is refused and Entra stays disabled.
		Do("nfc XX;T001");
		Assert.Contains("Tag NFC non valido", Screen);
		Assert.Contains("button Entra (disabled)", Screen);

		Do("nfc TC;T001");
		// The tag was read longer ago than the page allows.
		Phone.Main.Invoke(() =>
		{
			var page = Stubs.Phone.Display.Shown(Phone.App.MainPage).OfType<NfcTimb>().Single();
			// Moves the page's private timeout 91 s into the past, so the later confirmation finds
			// the read expired; both buttons end disabled and nothing is stored.
			typeof(NfcTimb).GetField("timeout", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(page, DateTime.Now.AddSeconds(-91));
			return 0;
		});
		Tap("button Entra");

		Assert.Contains("La lettura della tag NFC non è andata a buon fine.", Screen);
		Assert.Contains("button Esci (disabled)", Screen);
		Assert.Empty(Timbs(2));
	}

	[Fact]
	public void BeaconClockInSendsTheBeaconInRange()
	{
		Laura();
		Tap("(icon GIlight_beacon)");

		// The first field of the beacon command is what the exit sends as Tag.
		Do("beacon b9407f30-f5f8 1 7 0.5 Ingresso");
		Tap("button Esci");

		var timb = Assert.Single(Timbs(2));
		Assert.Equal(("U", "b9407f30-f5f8"), (timb.Str("Verso"), timb.Str("Tag")));
	}

	[Fact]
	public async Task OfflineClockInIsBufferedThenPushedOnce()
	{
		Laura();
		var settings = Resolver.Resolve<SettingsService>();
		var portal = settings.GetWebApiUrl();
		// The real address is kept to restore later; until then both taps fall back to the phone's
		// buffer, shown as "(Offline)".
		settings.SetWebApiUrl(DeadAddress());

		Tap("button ENTRATA");
		Assert.Contains("salvata sul telefono", Screen);
		Assert.Contains("/ Entrata (Offline)", Screen);
		Tap("button USCITA");
		Assert.Contains("/ Uscita (Offline)", Screen);
		Assert.Empty(Timbs(2));

		settings.SetWebApiUrl(portal);
		// Two awaited runs of the periodic job; the store ending with exactly E then U shows the
		// buffer was sent in order and not again by the second run.
		await new PeriodicWebCall(60).StartJob();
		await new PeriodicWebCall(60).StartJob();
		Do("show");

		Assert.Equal(new[] { "E", "U" }, Timbs(2).Select(t => t.Str("Verso")));
		Assert.Contains("/ Entrata", Screen);
		Assert.DoesNotContain("(Offline)", Screen);
	}

	[Fact]
	public void OfflineClockInIsRefusedWithoutTheOfflineService()
	{
		// Without the ITIMBOFF service an unreachable server gives an error, and the local buffer
		// stays empty.
		Store.Remove("services", s => s.Is("IDDipWeb", 2) && s.Is("IDServices", "ITIMBOFF"));
		Laura();
		Resolver.Resolve<SettingsService>().SetWebApiUrl(DeadAddress());

		Tap("button ENTRATA");

		Assert.Contains("Impossibile contattare il server: timbratura non inserita", Screen);
		Assert.Empty(Resolver.Resolve<TimbService>().GetTimbsToPush());
	}

	[Fact]
	public void WorkPlaceClockInAtANearbyTerminal()
	{
		// A terminal with a latitude only has no position, and is left out without an error.
		Store.Add("terminals", new JsonObject { ["IDTerm"] = 4, ["IDAziWeb"] = 1, ["Descriz"] = "Cantiere", ["Latitude"] = 45.4643 });
		Mario();
		Do($"pick {N("Seleziona una Causale")} Servizio esterno");
		Type("Inserisci eventuali annotazioni", "in sede");

		// No toast: the latitude-only terminal is skipped, the nearby one is listed with its
		// distance and the far one is left out.
		Assert.DoesNotContain("TOAST", Tap("button ENTRATA"));
		Assert.Contains("row Sede Milano - Ingresso / 13 m", Screen);
		Assert.DoesNotContain("Filiale Roma", Screen);
		Tap("row Sede Milano - Ingresso");

		Assert.Contains("inserita correttamente con orario", Screen);
		Assert.Contains("presso Sede Milano - Ingresso", Screen);
		var timb = Assert.Single(Timbs(1));
		// The record carries the tapped terminal, its work place, the chosen cause and note, and
		// the latitude of the GPS fix.
		Assert.Equal(("E", "1", "10", "SERV", "in sede", 45.4643m), (timb.Str("Verso"), timb.Str("Terminale"), timb.Str("IDLuogoLav"), timb.Str("Causale"), timb.Str("Annotazioni"), timb.Dec("Latitude")));
		Assert.Contains("/ Entrata / Sede di Milano", Screen);
	}

	[Fact]
	public void WorkPlaceClockInFarFromEveryTerminal()
	{
		Mario();
		Do("gps 40.0 15.0");

		Tap("button USCITA");
		Assert.Contains("Non sono stati rilevati Terminali nelle vicinanze [ok=TIMBRA COMUNQUE]", Screen);
		// The first ok picks TIMBRA COMUNQUE and the second dismisses what follows; the exit is
		// stored with an empty Terminale.
		Do("ok");
		Do("ok");
		Assert.Equal(("U", ""), (Assert.Single(Timbs(1)).Str("Verso"), Assert.Single(Timbs(1)).Str("Terminale")));

		// With TimbLuogoLavRequired set, the reopened page only alerts; after ok there is still
		// one record and the USCITA button remains.
		Store.Settings["TimbLuogoLavRequired"] = true;
		Menu("Timbrature");
		Tap("button USCITA");

		Assert.Contains("ALERT Attenzione: Non sono stati rilevati Terminali nelle vicinanze [cancel=OK]", Screen);
		Do("ok");
		Assert.Single(Timbs(1));
		Assert.Contains("button USCITA", Screen);
	}

	[Fact]
	public void WorkPlaceClockInWithoutTerminalWhenOneIsNear()
	{
		Mario();

		Tap("button ENTRATA");
		// Even with a terminal in range, this button stores the entry with an empty Terminale.
		Tap("button TIMBRA SENZA TERMINALE");

		Assert.Contains("Timbratura di entrata  inserita correttamente", Screen);
		Assert.Equal("", Assert.Single(Timbs(1)).Str("Terminale"));
	}

	[Fact]
	public void ServerClockReplacesCausesAndNotesWhenTheSettingDisablesThem()
	{
		Store.Settings["TimbLuoghiLavCauAndAnnotationsDisabled"] = true;
		Mario();
		Do("wait 3");

		Assert.Contains("Ora attuale:", Screen);
		// The regex wants a H:MM:SS clock right after an element number and before the line end.
		Assert.Matches(@"\] \d{1,2}:\d{2}:\d{2}\r?\n", Screen);
		Assert.DoesNotContain("Causale:", Screen);
		Assert.DoesNotContain("Annotazioni:", Screen);
	}

	[Fact]
	public void ManualClockInTakesDirectionDateTimeAndTerminal()
	{
		var yesterday = DateTime.Today.AddDays(-1);
		Mario();
		Tap("button Timbratura manuale");

		Tap("radio ( ) Uscita");
		Do($"date {N("date")} {yesterday:yyyy-MM-dd}");
		Do($"pick {N("Seleziona le ore")} 07");
		Do($"pick {N("Seleziona i minuti")} 45");
		// Tapping the terminal row submits; the message shows the picked hour 07 unpadded as 7,
		// and the record has IsManual "true".
		Tap("row Magazzino Pero");

		Assert.Contains($"Timbratura di uscita  relativa al {yesterday:dd/MM/yyyy} inserita correttamente con orario 7:45 presso Magazzino Pero", Screen);
		var timb = Assert.Single(Timbs(1));
		Assert.Equal(($"{yesterday.Day}", "7", "45", "2", "true"), (timb.Str("Giorno"), timb.Str("Ore"), timb.Str("Minuti"), timb.Str("Terminale"), timb.Str("IsManual")));
	}

	[Fact]
	public void ManualClockInInTheFutureIsRefusedAndThePageStaysUsable()
	{
		Mario();
		Tap("button Timbratura manuale");
		Do($"date {N("date")} {DateTime.Today.AddDays(1):yyyy-MM-dd}");
		// A date of tomorrow is refused with an alert; after ok the page still works and nothing
		// is stored.
		Tap("button TIMBRA SENZA TERMINALE");

		Assert.Contains("ALERT Attenzione: Non è possibile timbrare nel futuro", Screen);
		Do("ok");
		Assert.DoesNotContain("CRASH", Screen);
		Assert.Contains("button ENTRATA", Screen);
		Assert.Empty(Timbs(1));

		// With TimbLuoghiLavManualInsertEnabled false, the reopened page no longer offers the
		// manual button.
		Store.Settings["TimbLuoghiLavManualInsertEnabled"] = false;
		Menu("Timbrature");
		Assert.DoesNotContain("Timbratura manuale", Screen);
	}

	[Fact]
	public void ShowAllOpensThePortalClockInPage()
	{
		Mario();

		Tap("button Visualizza tutte");

		// The web view URL carries username, token and the return path, whose slash is encoded as
		// %2f.
		Assert.Matches(@"web http://127\.0\.0\.1:\d+/MobileWebViewAccess\?username=mario\.rossi&token=\w+&rurl=Transaz%2fDipTransazMonthMobile", Screen);
	}

	[Fact]
	public void MapLinkOpensThePosition()
	{
		// GPS is set before sign-in here, since the page is opened by the helper on the next line.
		Do(NearMilano);
		Laura("GEOLOCAL");

		// The link shows the position with five decimals; the opened map URL holds the coordinates
		// as set.
		Tap("link 45.46430, 9.19010");

		Assert.Contains("OPEN https://www.openstreetmap.org/?mlat=45.4643&mlon=9.1901#map=18/45.4643/9.1901", Screen);
	}
}
