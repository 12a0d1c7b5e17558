using System.Text.Json.Nodes;
using Evbetra.UfficioWeb.MobileApp.Forms.Pages.Calendar;
using PortalStandIn;
using Xunit;

namespace Tests;

public class RequestsTests : AppTest
{
	/// <summary>
	/// Offset from today in the dd/MM/yyyy form the rows display.
	/// </summary>
	static string Day(int days) => DateTime.Today.AddDays(days).ToString("dd/MM/yyyy");

	/// <summary>
	/// Offset from today in the yyyy-MM-dd form the date control accepts.
	/// </summary>
	static string Iso(int days) => DateTime.Today.AddDays(days).ToString("yyyy-MM-dd");

	/// <summary>
	/// Builds a one-day, whole-day request (period type 3) for employee 1, requested on the given
	/// offset. State 0 leaves it pending with no approval level or date. Any other state sets level
	/// 5 and today's approval date.
	/// </summary>
	static JsonObject Request(string cause, int day, int requested, int state = 0) => new()
	{
		["IDAuth"] = Guid.NewGuid().ToString(), ["IDDipWeb"] = 1, ["DataInizio"] = J.Iso(DateTime.Today.AddDays(day)), ["DataFine"] = J.Iso(DateTime.Today.AddDays(day)),
		["TipoPeriodo"] = 3, ["IDPresCau"] = cause, ["DataRichiesta"] = J.Iso(DateTime.Today.AddDays(requested)), ["FlagApprovata"] = state, ["LivelloApprovazione"] = state == 0 ? 0 : 5,
		["DataApprovazione"] = state == 0 ? null : J.Iso(DateTime.Today), ["FlagImportata"] = 0, ["FlagRevocata"] = 0
	};

	// The list reloads from the portal in the background, so a change shows after a pull or two.
	string PullUntil(string text)
	{
		// Gives up after 20 pulls and returns the screen anyway, so the caller's assertion reports
		// the failure.
		for (var i = 0; i < 20 && !Screen.Contains(text); i++)
			Do("pull");
		return Screen;
	}

	/// <summary>Opens the new-request form and fills cause, period type and start day.</summary>
	void Fill(string cause, string period, int day)
	{
		// The cause is picked first, because the period types offered depend on it.
		Do($"pick {N("Seleziona la Causale")} {cause}");
		Do($"pick {N("Seleziona il periodo")} {period}");
		// The label "date " with its trailing space selects the date control.
		Do($"date {N("date ")} {Iso(day)}");
	}

	[Fact]
	public void RequestsAreListedNewestFirstWithStateAndLeaveNotice()
	{
		// A request seeded for day 5 and requested today, next to the stored fixtures.
		Store.Add("requests", Request("L104", 5, 0));
		SignIn("mario.rossi", "Rossi2026!");

		var list = Menu("Richieste");

		// The trailing newline checks that the pending 09:00-11:00 request has no colour mark.
		var order = new[] { $"row Permesso legge 104 / {Day(5)} / Pratica di congedo necessaria: Assistenza familiare (legge 104)", $"row Permesso retribuito / {Day(3)} 09:00-11:00\n",
			$"row Ferie / {Day(20)} - {Day(24)} (colour Green)", $"row Ferie / {Day(-40)} - {Day(-38)} (colour Red)" }.Select(s => list.IndexOf(s)).ToList();
		// Every expected row must be present. The indices must then be ascending, so the rows
		// appear in the listed order.
		Assert.DoesNotContain(-1, order);
		Assert.Equal(order.OrderBy(i => i), order);
		// Approving the pending request in the store turns its row green after the list reloads.
		Store.Update("requests", r => r.Is("IDAuth", "a0000000-0000-4000-8000-000000000002"), r => { r["FlagApprovata"] = 1; r["DataApprovazione"] = J.Iso(DateTime.Today); });
		Assert.Contains($"{Day(3)} 09:00-11:00 (colour Green)", PullUntil("09:00-11:00 (colour Green)"));
	}

	[Fact]
	public void NewRequestReachesThePortalAndTheList()
	{
		SignIn("mario.rossi", "Rossi2026!");
		Menu("Richieste");
		Tap("toolbar Nuova");

		Fill("PER", "Alcune Ore", 2);
		Do($"time {N("Dalle") + 1} 14:00");
		Do($"time {N("Alle") + 1} 16:30");
		Type("Scrivi eventuali note", "Dentista");
		Tap("button Inoltra");

		Assert.Contains($"row Permesso retribuito / {Day(2)} 14:00-16:30", Screen);
		var stored = Store.First("requests", r => r.Is("Note", "Dentista"));
		// "Alcune Ore" is period type 0, and the times are minutes from midnight: 14:00 is 840 and
		// 16:30 is 990.
		Assert.Equal((0L, 840L, 990L), (stored.Long("TipoPeriodo").Value, stored.Long("OraInizio").Value, stored.Long("OraFine").Value));
	}

	[Fact]
	public void NewRequestNeedsCauseAndPeriodAndAFreePeriod()
	{
		SignIn("mario.rossi", "Rossi2026!");
		Menu("Richieste");
		Tap("toolbar Nuova");

		// Saving is refused while cause or period is missing, and again when the period overlaps
		// an existing request.
		Assert.Contains("ALERT Info: Completare tutti i dati", Tap("button Inoltra"));
		Do("ok");
		Do($"pick {N("Seleziona la Causale")} FER");
		Assert.Contains("ALERT Info: Completare tutti i dati", Tap("button Inoltra"));
		Do("ok");
		Fill("FER", "Intera Giornata", 22);
		Assert.Contains("ALERT Info: Esiste già una richiesta per il periodo indicato", Tap("button Inoltra"));
		// The count shows that none of the refused attempts wrote a request.
		Assert.Equal(4, Store.Find("requests").Count);
	}

	[Fact]
	public void PeriodTypesFollowTheCauseAndTheServer()
	{
		SignIn("mario.rossi", "Rossi2026!");
		Menu("Richieste");
		Tap("toolbar Nuova");

		// FER offers four period types and SMART offers only the whole day.
		Assert.Contains("1=Mattino | 2=Pomeriggio | 3=Intera Giornata | 4=Più giornate", Do($"pick {N("Seleziona la Causale")} FER"));
		Assert.Contains("1=Intera Giornata\n", Do($"pick {N("Seleziona la Causale")} SMART"));
		Tap("toolbar Annulla");
		// On an older portal version, FER offers only the whole day or several days.
		Store.Settings["ApiVersion"] = "1.138.0";
		Tap("toolbar Nuova");
		Assert.Contains("1=Intera Giornata | 2=Più giornate", Do($"pick {N("Seleziona la Causale")} FER"));
	}

	[Fact]
	public void LeaveCaseIsLinkedWhenOnlyOneMatchesElsePicked()
	{
		SignIn("mario.rossi", "Rossi2026!");
		Menu("Richieste");

		Tap("toolbar Nuova");
		// Day 10 matches a single leave case, so it is linked without asking. Day 70 needs a
		// choice from the list shown.
		Fill("CPAR", "Intera Giornata", 10);
		Tap("button Inoltra");
		Tap("toolbar Nuova");
		Fill("CPAR", "Intera Giornata", 70);
		Tap("button Inoltra");
		Assert.Contains("Seleziona una Pratica di congedo", Screen);
		Tap($"row {Day(60)} - {Day(120)} / Congedo parentale");

		Assert.Contains($"row Congedo parentale / {Day(70)}", Screen);
		// Ordering by start day pairs the first request with the first case and the second request
		// with the picked one.
		var linked = Store.Find("requests", r => r.Is("IDPresCau", "CPAR")).OrderBy(r => r.Date("DataInizio")).Select(r => r.Str("LeaveOfAbsenceId"));
		Assert.Equal(new[] { "1ea00000-0000-4000-8000-000000000001", "1ea00000-0000-4000-8000-000000000002" }, linked);
	}

	[Fact]
	public void LeaveCaseIsCreatedWhenNoneMatches()
	{
		// A minimal file to attach as the leave case's document.
		var file = Path.Combine(Path.GetTempPath(), "requests-test-certificate.pdf");
		File.WriteAllText(file, "%PDF-1.4");
		SignIn("mario.rossi", "Rossi2026!");
		Menu("Richieste");
		Tap("toolbar Nuova");
		Fill("CPAR", "Intera Giornata", 200);

		// No leave case matches day 200, so the app offers to create one before sending the
		// request.
		Assert.Contains("ALERT Attenzione: Questa Richiesta prevede una Pratica di congedo di tipo Congedo parentale", Tap("button Inoltra"));
		Do("ok");
		Type("Codice fiscale persona assistita", "RSSLCU22A01F205B");
		Type("Nessun valore", "0");
		Tap("button Aggiungi allegato");
		Do("file " + file);
		Tap("button Salva");

		Assert.Contains($"row Congedo parentale / {Day(200)}", Screen);
		var leave = Store.First("leaves", l => l.Is("ValidityBegin", J.Iso(DateTime.Today.AddDays(200))));
		// The request is linked to the leave case created for its start day.
		Assert.Equal(leave.Str("Id"), Store.First("requests", r => r.Is("IDPresCau", "CPAR")).Str("LeaveOfAbsenceId"));
	}

	[Fact]
	public void LeaveCaseManagedByTheCompanyOnlyWarns()
	{
		// A cause whose leave type needs prior handling by the company, so the app only warns and
		// stays on the form.
		Store.Add("causes", new JsonObject { ["Kind"] = "request", ["IDPresCau"] = "LUTTO", ["Descriz"] = "Lutto", ["DescrizBreve"] = "LUTTO", ["TipoCau"] = "ASS", ["TipoTrasf"] = 0,
			["TipiPeriodo"] = new JsonArray(3), ["LeaveOfAbsenceTypeId"] = "1eae0000-0000-4000-8000-000000000004", ["LeaveOfAbsenceTypePriorRequest"] = true });
		SignIn("mario.rossi", "Rossi2026!");
		Menu("Richieste");
		Tap("toolbar Nuova");
		Fill("LUTTO", "Intera Giornata", 4);

		Assert.Contains("dev'essere inserito dall'ufficio del personale", Tap("button Inoltra"));
		Assert.Contains("== Nuova richiesta ==", Do("ok"));
		Assert.Null(Store.First("requests", r => r.Is("IDPresCau", "LUTTO")));
	}

	[Fact]
	public void RequestIsWithdrawnOrItsRevocationAsked()
	{
		SignIn("mario.rossi", "Rossi2026!");
		Menu("Richieste");

		// A pending request can be deleted, which removes its record.
		Tap($"row Permesso retribuito / {Day(3)}");
		Tap("button Elimina");
		Assert.Contains("TOAST Operazione eseguita con successo", Do("ok"));
		Assert.DoesNotContain($"Permesso retribuito / {Day(3)}", Screen);
		Assert.Null(Store.First("requests", r => r.Is("IDAuth", "a0000000-0000-4000-8000-000000000002")));

		// An approved request offers no delete, only a revocation request. Asking for revocation
		// stamps the record with a date and hides the button.
		Tap($"row Ferie / {Day(20)}");
		Assert.DoesNotContain("Elimina", Screen);
		Tap("button Richiesta di Revoca");
		Do("ok");
		Assert.Contains("Revoca richiesta il " + Day(0), Screen);
		Assert.DoesNotContain("button Richiesta di Revoca", Screen);
		Assert.NotNull(Store.First("requests", r => r.Is("IDAuth", "a0000000-0000-4000-8000-000000000001"))["DataRichiestaRevoca"]);
	}

	[Fact]
	public void ListActionWithdrawsOnlyWhatIsStillPending()
	{
		SignIn("mario.rossi", "Rossi2026!");
		Menu("Richieste");

		// The control after a row withdraws the request when it is still pending. For the approved
		// Ferie request it raises an alert and keeps the record.
		Do($"tap {N($"row Permesso retribuito / {Day(3)}") + 1}");
		Assert.DoesNotContain($"Permesso retribuito / {Day(3)}", Screen);
		Do($"tap {N($"row Ferie / {Day(20)}") + 1}");
		Assert.Contains("ALERT Info: La richiesta non può più essere annullata", Screen);
		// Three requests remain: only the pending one was removed.
		Assert.Equal(3, Store.Find("requests").Count);
	}

	[Fact]
	public void ManagerSeesThePortalApprovalPageAndReloadsIt()
	{
		// A manager account, whose menu has the approval page.
		SignIn("laura.bianchi", "Bianchi2026!");

		Menu("Approvazione");

		Assert.Contains("Utente: laura.bianchi", Screen);
		Assert.Contains($"Rossi Mario - Permesso retribuito - {Day(3)} 09:00-11:00 [Approva] [Rifiuta]", Screen);
		Assert.DoesNotContain("(loading)", Screen);
		Store.Add("requests", Request("FER", 30, 0));
		// A newly seeded request appears once the page is reloaded from the toolbar.
		Assert.Contains($"Rossi Mario - Ferie - {Day(30)} [Approva]", Tap("toolbar Aggiorna"));
	}

	[Fact]
	public void AgendaShowsTheDaysOfTheWeek()
	{
		// 492 planned minutes a day, shown as 8:12 (8 × 60 + 12).
		Store.Update("employees", e => e.Is("IDDipWeb", 1), e => e["WeekMinutes"] = new JsonArray(492, 492, 492, 492, 492, 492, 492));
		// Approved smart working for today, requested yesterday.
		Store.Add("requests", Request("SMART", 0, -1, 1));
		Store.Add("trips", new JsonObject { ["IDAct"] = Guid.NewGuid().ToString(), ["IDDipWeb"] = 1, ["LivelloApprovazione"] = 5, ["LuogoTrasferta"] = "Genova", ["DataInizio"] = J.Iso(DateTime.Today), ["DataFine"] = J.Iso(DateTime.Today) });
		Store.Add("reports", new JsonObject { ["IDRend"] = Guid.NewGuid().ToString(), ["IDDipWeb"] = 1, ["PresGGData"] = J.Iso(DateTime.Today), ["IDPresCau"] = "STRF", ["PresCauDescriz"] = "Straordinario festivo", ["Minuti"] = 90, ["LivelloApprovazione"] = 0 });
		Store.Add("reports", new JsonObject { ["IDRend"] = Guid.NewGuid().ToString(), ["IDDipWeb"] = 1, ["PresGGData"] = J.Iso(DateTime.Today), ["IDPresCau"] = "INDM", ["PresCauDescriz"] = "Indennità mensa", ["Minuti"] = 60, ["LivelloApprovazione"] = 0 });
		SignIn("mario.rossi", "Rossi2026!");

		var agenda = Menu("Agenda");

		// Every item of today must appear on the single row carrying today's date.
		var today = agenda.Split('\n').Single(l => l.Contains(Day(0)));
		foreach (var part in new[] { "Lavoro agile", "Genova", "Straordinario festivo - 1:30 h", "Indennità mensa (INDM)", "Sviluppo software > Programmazione - 4:00 h" })
			Assert.Contains(part, today);
		Assert.Contains("ore previste 8:12", agenda);
		// One row per weekday, each with its planned hours.
		Assert.Equal(7, agenda.Split('\n').Count(l => l.Contains("row ") && l.Contains("ore previste")));
	}

	[Fact]
	public void AgendaWeeksStayWithinLastAndNextMonth()
	{
		SignIn("mario.rossi", "Rossi2026!");
		Menu("Agenda");
		// Weeks must stop at the first day of last month and the last day of next month. For
		// example, on 15 May the limits are 1 April and 30 June.
		var first = new DateTime(DateTime.Today.Year, DateTime.Today.Month, 1);

		// Taps until the arrow is gone, with a cap so the test cannot loop forever.
		for (var i = 0; i < 10 && Screen.Contains("GIarrow_left"); i++)
			Tap("GIarrow_left");
		Assert.Contains(first.AddMonths(-1).ToString("dd/MM/yyyy"), Screen);
		for (var i = 0; i < 20 && Screen.Contains("GIarrow_right"); i++)
			Tap("GIarrow_right");
		Assert.Contains(first.AddMonths(2).AddDays(-1).ToString("dd/MM/yyyy"), Screen);
		Assert.Contains(Day(0), Tap("button Questa settimana"));
		Assert.DoesNotContain("Questa settimana", Screen);

		// A second tap on an arrow while the first week still loads.
		Phone.Main.Invoke(() =>
		{
			// Runs on the main thread, executing the next-week command twice without waiting, so
			// the second call starts while the first load is still running.
			var week = (CalendarViewModel)Stubs.Phone.Display.Shown(Phone.App.MainPage).OfType<CalendarPage>().Single().BindingContext;
			week.LoadFollowingWeekAsyncCmd.Execute(null);
			week.LoadFollowingWeekAsyncCmd.Execute(null);
			return 0;
		});
		Assert.DoesNotContain("CRASH", Do("show"));
		// The screen still shows one row per weekday, and it has moved to the week holding the day
		// seven days from today.
		Assert.Equal(7, Screen.Split('\n').Count(l => l.Contains("row ") && l.Contains("ore previste")));
		Assert.Contains(Day(7), Screen);
	}

	[Fact]
	public void DayActionsOpenForTheDayAndASaveShowsItsWeek()
	{
		SignIn("mario.rossi", "Rossi2026!");
		Menu("Agenda");
		// This week's Monday, computed as in the overtime tests.
		var monday = DateTime.Today.AddDays(-(((int)DateTime.Today.DayOfWeek + 6) % 7));
		var day = monday.ToString("dd/MM/yyyy");

		// The day row's label uses the current culture's day name.
		Tap("row " + monday.ToString("dddd") + " " + day);
		foreach (var (action, page) in new[] { ("Nuova Rendicontazione di Straordinario", "== Rendicontazione =="), ("Rendicontazione Indennità", "== Rendicontazione indennità =="), ("Rendicontazione Attività", "== Gestione Rendicontazioni ==") })
		{
			Assert.Contains(page, Tap("row " + action));
			Assert.Contains(monday.ToString("dddd") + " " + day, Screen);
			Tap("toolbar ");
		}
		Tap("row Nuova Richiesta di Autorizzazione");
		Assert.Contains("date " + monday.ToString("yyyy-MM-dd"), Screen);
		// Fill takes an offset from today, so Monday plus 15 is turned into days from today. For
		// example, on a Wednesday this is 13.
		Fill("FER", "Intera Giornata", (int)(monday.AddDays(15) - DateTime.Today).TotalDays);
		Tap("button Inoltra");

		Assert.Contains("== Agenda ==", Screen);
		// After saving, the Agenda moves to the week of the request, starting two Mondays ahead.
		Assert.Contains($"row {monday.AddDays(14):dddd} {monday.AddDays(14):dd/MM/yyyy}", Screen);
		Assert.Contains($"{monday.AddDays(15):dd/MM/yyyy} / ore previste", Screen);
		Assert.Contains("Ferie", Screen.Split('\n').Single(l => l.Contains(monday.AddDays(15).ToString("dd/MM/yyyy"))));
	}
}
