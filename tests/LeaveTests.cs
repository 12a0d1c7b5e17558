using System.Text.Json.Nodes;
using PortalStandIn;
using Xunit;

namespace Tests;

public class LeaveTests : AppTest
{
	/// <summary>
	/// ID of the seeded certificate that the detail and delete tests open.
	/// </summary>
	const string SeededCertificate = "ce000000-0000-4000-8000-000000000001";

	static string Day(int offset) => DateTime.Today.AddDays(offset).ToString("dd/MM/yyyy");

	/// <summary>A file on the phone's disk for the file picker.</summary>
	static string PhoneFile(string name, string content)
	{
		// The folder is per process so runs in other processes do not share files; WriteAllText
		// replaces an existing file.
		var path = Path.Combine(Path.GetTempPath(), "leave-tests-" + Environment.ProcessId, name);
		Directory.CreateDirectory(Path.GetDirectoryName(path));
		File.WriteAllText(path, content);
		return path;
	}

	void Attach(string path)
	{
		Tap("Aggiungi allegato");
		Do("file " + path);
	}

	/// <summary>
	/// A null approval gives a null ApprovalDate, as a pending case has; the tests pair State 1, 0
	/// and -1 with Approvata, In attesa and Respinta.
	/// </summary>
	JsonObject Leave(int begin, int end, int state, string stateDescription, int? approval) => new()
	{
		["Id"] = Guid.NewGuid().ToString(), ["IDDipWeb"] = 1, ["LeaveOfAbsenceTypeId"] = "1eae0000-0000-4000-8000-000000000003", ["LeaveOfAbsenceTypeDescription"] = "Congedo matrimoniale",
		["ValidityBegin"] = J.Iso(DateTime.Today.AddDays(begin)), ["ValidityEnd"] = J.Iso(DateTime.Today.AddDays(end)), ["State"] = state, ["StateDescription"] = stateDescription,
		["ApprovalDate"] = approval is int a ? J.Iso(DateTime.Today.AddDays(a)) : null
	};

	[Fact]
	public void CertificatesOfTheLastYearAreListed()
	{
		// A certificate from 400 to 398 days ago, older than the year the list covers, so its
		// protocol must not appear.
		Store.Add("certificates", new JsonObject { ["ID"] = Guid.NewGuid().ToString(), ["IDDipWeb"] = 1, ["StartDate"] = J.Iso(DateTime.Today.AddDays(-400)),
			["EndDate"] = J.Iso(DateTime.Today.AddDays(-398)), ["InsertDate"] = J.Iso(DateTime.Today.AddDays(-400)), ["ProtocolNo"] = 999001 });
		SignIn("mario.rossi", "Rossi2026!");

		Menu("Certificati di malattia");

		Assert.Contains($"row {Day(-60)}-{Day(-57)} / Protocollo: 123456", Screen);
		Assert.DoesNotContain("999001", Screen);
	}

	[Fact]
	public void NewCertificateIsStoredWithItsPeriodAndAttachment()
	{
		SignIn("mario.rossi", "Rossi2026!");
		Menu("Certificati di malattia");
		Tap("toolbar Nuovo");

		// N finds the first date, entry and editor on the page; the end date left alone shows as
		// today in the row.
		Do($"date {N("date")} {DateTime.Today.AddDays(-2):yyyy-MM-dd}");
		Do($"type {N("entry")} 777");
		Do($"type {N("editor")} Febbre");
		Attach(PhoneFile("certificato.pdf", "%PDF certificato"));
		Tap("button Salva");

		Assert.Contains("TOAST Operazione eseguita con successo", Screen);
		Assert.Contains("row " + Day(-2) + "-" + Day(0) + " / Protocollo: 777", Screen);
		var stored = Store.First("certificates", c => c.Is("ProtocolNo", 777));
		Assert.Equal(DateTime.Today.AddDays(-2), stored.Date("StartDate"));
		Assert.Equal("Febbre", stored.Str("Note"));
		Assert.Equal("certificato.pdf", stored.Str("NomeAllegato"));
		// The attachment is stored as the Base64 of the file's bytes.
		Assert.Equal(Convert.ToBase64String("%PDF certificato"u8.ToArray()), stored.Str("Allegato"));
	}

	[Fact]
	public void CertificateWithUnspecifiedPeriodIsStoredWithoutDates()
	{
		SignIn("mario.rossi", "Rossi2026!");
		Menu("Certificati di malattia");
		Tap("toolbar Nuovo");

		// The switch sets an unspecified period: both dates are stored null and the row shows only
		// the protocol.
		Do($"toggle {N("switch")}");
		Do($"type {N("entry")} 778");
		Tap("button Salva");

		var stored = Store.First("certificates", c => c.Is("ProtocolNo", 778));
		Assert.Null(stored["StartDate"]);
		Assert.Null(stored["EndDate"]);
		Assert.Contains("row Protocollo: 778", Screen);
	}

	[Fact]
	public void CertificateWithoutProtocolOrRequiredAttachmentIsRefused()
	{
		Store.Settings["IllnessCertificateAttachmentRequired"] = true;
		SignIn("mario.rossi", "Rossi2026!");
		Menu("Certificati di malattia");
		Tap("toolbar Nuovo");

		// The protocol is checked first, then the attachment the setting makes required; only the
		// seeded certificate stays in the store.
		Assert.Contains("TOAST Il campo Protocollo è obbligatorio", Tap("button Salva"));
		Do($"type {N("entry")} 779");
		Assert.Contains("TOAST Il campo Allegato è obbligatorio", Tap("button Salva"));
		Assert.Contains("== Nuovo Certificato ==", Screen);
		Assert.Single(Store.Find("certificates"));
	}

	[Fact]
	public void CertificateAttachmentIsShownAndDeleteAsksConfirmation()
	{
		SignIn("mario.rossi", "Rossi2026!");
		Menu("Certificati di malattia");
		Tap("Protocollo: 123456");

		Tap("button Certificato_medico.pdf");
		Assert.Matches(@"FILE .*Certificato_medico\.pdf \(593 bytes\)", Do("ok"));

		Assert.Contains("ALERT Attenzione: Confermi l'eliminazione", Tap("button Elimina"));
		// cancel keeps the certificate; ok deletes it and returns to the list.
		Do("cancel");
		Assert.NotNull(Store.First("certificates", c => c.Is("ID", SeededCertificate)));
		Tap("button Elimina");
		Do("ok");
		Assert.Null(Store.First("certificates", c => c.Is("ID", SeededCertificate)));
		Assert.Contains("== Certificati di malattia ==", Screen);
		Assert.DoesNotContain("123456", Screen);
	}

	[Fact]
	public void CertificateDeleteIsNotOfferedByOlderPortals()
	{
		SignIn("mario.rossi", "Rossi2026!");
		// Set after sign-in and before the page opens; the detail then shows the attachment but no
		// Elimina.
		Store.Settings["ApiVersion"] = "1.141.0";
		Menu("Certificati di malattia");

		Tap("Protocollo: 123456");

		Assert.Contains("button Certificato_medico.pdf", Screen);
		Assert.DoesNotContain("Elimina", Screen);
	}

	[Fact]
	public void LeaveCasesAreListedLatestFirst()
	{
		// A case from 200 days ago is listed after the seeded one; one starting 500 days ago is
		// not listed at all.
		Store.Add("leaves", Leave(-200, -190, 1, "Approvata", -195));
		Store.Add("leaves", Leave(-500, -400, 1, "Approvata", -450));
		SignIn("mario.rossi", "Rossi2026!");

		Menu("Pratiche");

		var seeded = Screen.IndexOf($"row {Day(-30)} - {Day(150)} / Congedo parentale / Approvata / 1");
		Assert.InRange(seeded, 0, Screen.IndexOf($"row {Day(-200)} - {Day(-190)} / Congedo matrimoniale"));
		Assert.DoesNotContain(Day(-500), Screen);
	}

	[Fact]
	public void NewLeaveCaseNeedsTheLeaveManagementService()
	{
		SignIn("laura.bianchi", "Bianchi2026!");
		Menu("Pratiche");

		// IDDipWeb 2 lacks the service, so NUOVA only shows a toast and no new page opens.
		Tap("toolbar NUOVA");

		Assert.Contains("TOAST L'inserimento di una Pratica può avvenire soltanto contestualmente ad una Richiesta di autorizzazione", Screen);
		Assert.DoesNotContain("== Nuova Pratica ==", Screen);
	}

	[Fact]
	public void NewLeaveCaseIsStoredWithItsAttachments()
	{
		SignIn("mario.rossi", "Rossi2026!");
		Menu("Pratiche");
		Tap("toolbar NUOVA");

		// Picking Congedo parentale drops Congedo per lutto from the screen and shows that type's
		// hint.
		Assert.DoesNotContain("Congedo per lutto", Do($"pick {N("picker")} Congedo parentale"));
		Assert.Contains("Allegare il certificato di nascita del figlio.", Screen);
		Type("Codice fiscale persona assistita", "rsslcu22a01f205b");
		// Typing 5 shows 0,05; typing 0,053 is then stored as 0.53.
		Assert.Contains("entry \"0,05\" (Nessun valore)", Type("Nessun valore", "5"));
		Type("Nessun valore", "0,053");
		// The second and fourth elements after the first date field are the two further date
		// fields set here.
		Do($"date {N("date") + 2} {DateTime.Today.AddDays(60):yyyy-MM-dd}");
		Do($"date {N("date") + 4} {DateTime.Today.AddDays(-3):yyyy-MM-dd}");
		Type("Inserire eventuali note", "Terzo figlio");
		Attach(PhoneFile("nascita.pdf", "nascita"));
		Attach(PhoneFile("vuoto.pdf", ""));
		// The empty file makes Salva alert and store nothing.
		Assert.Contains("ALERT Attenzione: Allegato vuoto", Tap("button Salva"));
		Do("ok");
		// Rimuovi buttons keep the spacing of their file rows: with Rimuovi [20], nascita.pdf [19]
		// and vuoto.pdf [22], 20+22-19 taps [23], vuoto.pdf's button.
		Do($"tap {N("button Rimuovi") + N("vuoto.pdf") - N("nascita.pdf")}");
		Attach(PhoneFile("stato_famiglia.pdf", "famiglia"));
		Tap("button Salva");

		Assert.Contains("TOAST Pratica inserita correttamente.", Screen);
		Assert.Contains($"row {Day(0)} - {Day(60)} / Congedo parentale / In attesa / 2", Screen);
		var stored = Store.First("leaves", l => l.Is("Notes", "Terzo figlio"));
		// The fiscal code typed in lower case is stored upper-cased.
		Assert.Equal("RSSLCU22A01F205B", stored.Str("AssistedFiscalCode"));
		Assert.Equal(0.53m, stored.Dec("PartnerUsedDays"));
		Assert.Equal(DateTime.Today.AddDays(-3), stored.Date("ActualRequestDate"));
		var files = Store.Find("leaveAttachments", a => a.Is("LeaveOfAbsenceId", stored.Str("Id"))).Select(a => a.Str("FileName")).Order();
		Assert.Equal(new[] { "nascita.pdf", "stato_famiglia.pdf" }, files);
	}

	[Fact]
	public async Task LeavePagesReportAPortalThatIsDown()
	{
		SignIn("mario.rossi", "Rossi2026!");
		Menu("Pratiche");
		// With the portal app stopped, both the detail and the new case page report an error by
		// toast.
		await Portal.App.StopAsync();

		Assert.Contains("TOAST Si è verificato un errore", Tap($"row {Day(-30)} - {Day(150)}"));
		Do("back");
		Assert.Contains("TOAST Si è verificato un errore", Tap("toolbar NUOVA"));
	}

	[Fact]
	public void LeaveCaseWithWrongFiscalCodeIsRefused()
	{
		SignIn("mario.rossi", "Rossi2026!");
		Menu("Pratiche");
		Tap("toolbar NUOVA");
		var before = Store.Find("leaves").Count;

		Do($"pick {N("picker")} Assistenza familiare (legge 104)");
		Type("Codice fiscale persona assistita", "RSSLCU22A01F205K");

		// This fiscal code is refused on Salva; after ok the form stays open and no leave is
		// stored.
		Assert.Contains("ALERT Attenzione: Formato codice fiscale non valido.", Tap("button Salva"));
		Do("ok");
		Assert.Contains("== Nuova Pratica ==", Screen);
		Assert.Equal(before, Store.Find("leaves").Count);
	}

	[Fact]
	public void LeaveCaseDetailShowsStateApprovalDateAndAttachment()
	{
		SignIn("mario.rossi", "Rossi2026!");
		Menu("Pratiche");

		Tap($"row {Day(-30)} - {Day(150)}");

		Assert.Contains("Approvata", Screen);
		// The approval date must stand on the line after its label, behind an element number.
		Assert.Matches($@"Data approvazione:\n\[\d+\] {Day(-25)}\n", Screen);
		Assert.Contains("RSSLCU22A01F205B", Screen);
		Tap("row Certificato_nascita.pdf");
		Assert.Matches(@"FILE .*Certificato_nascita\.pdf \(597 bytes\)", Do("ok"));
	}

	[Fact]
	public void LeaveCaseDetailShowsRejectionDateAndNoneWhilePending()
	{
		// A rejected case with its date and a pending one without any, to check both labels in the
		// detail.
		Store.Add("leaves", Leave(-20, -18, -1, "Respinta", -19));
		Store.Add("leaves", Leave(-10, -8, 0, "In attesa", null));
		SignIn("mario.rossi", "Rossi2026!");
		Menu("Pratiche");

		Tap($"row {Day(-20)} - {Day(-18)}");
		Assert.Matches($@"Data respingimento:\n\[\d+\] {Day(-19)}\n", Screen);
		Do("back");
		Tap($"row {Day(-10)} - {Day(-8)}");
		Assert.Contains("In attesa", Screen);
		Assert.DoesNotContain("Data approvazione", Screen);
	}
}
