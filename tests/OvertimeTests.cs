using System.Text.Json.Nodes;
using System.Text.RegularExpressions;
using PortalStandIn;
using Xunit;

namespace Tests;

public class OvertimeTests : AppTest
{
	/// <summary>
	/// Read once for the class, so seeding, screen labels and store lookups all use the same date
	/// even when a test runs near midnight.
	/// </summary>
	static readonly DateTime Today = DateTime.Today;

	/// <summary>
	/// Seeds one report for employee 1 on Today. Its description is copied from the cause record,
	/// so the cause must already exist in the "causes" collection.
	/// </summary>
	void AddReport(string cause, int minutes) => Store.Add("reports", new JsonObject
	{
		["IDRend"] = Guid.NewGuid().ToString(), ["IDDipWeb"] = 1, ["PresGGData"] = J.Iso(Today), ["IDPresCau"] = cause, ["PresCauDescriz"] = Store.First("causes", c => c.Is("IDPresCau", cause)).Str("Descriz"),
		["Minuti"] = minutes, ["MinutiDa"] = 0, ["MinutiA"] = 0, ["Note"] = null, ["LivelloApprovazione"] = 0, ["FlagRendTipoInput"] = 0
	});

	/// <summary>
	/// Every report of the given cause dated Today, across all employees.
	/// </summary>
	List<JsonObject> Reports(string cause) => Store.Find("reports", r => r.Is("IDPresCau", cause) && r.Date("PresGGData") == Today);

	/// <summary>The lines the overtime week shows for a day, from its date label to the next day's.</summary>
	string[] WeekDay(DateTime day)
	{
		var lines = Screen.Split('\n');
		var label = new Regex(@"^\[\d+\] \d+/\w+$");
		var start = Array.FindIndex(lines, l => label.IsMatch(l.Trim()) && l.Trim().EndsWith($"] {day.Day}/{day:MMM}"));
		var end = Array.FindIndex(lines, start + 1, l => label.IsMatch(l.Trim()));
		return lines[start..(end < 0 ? lines.Length : end - 1)];
	}

	/// <summary>
	/// The first screen line whose control number is n. It is used with N(...)+1 to read the
	/// control that follows a row.
	/// </summary>
	string Line(int n) => Screen.Split('\n').First(l => l.TrimStart().StartsWith($"[{n}]"));

	/// <summary>
	/// Opens today's entry in the Agenda as the first user and taps one of its day actions,
	/// returning the page that opens.
	/// </summary>
	string Agenda(string action)
	{
		SignIn("mario.rossi", "Rossi2026!");
		Menu("Agenda");
		Tap(Today.ToString("dd/MM/yyyy"));
		return Tap(action);
	}

	[Fact]
	public void OvertimeWeekShowsDetectedReportedAndAllowancesAndMovesByWeeks()
	{
		// Zero planned minutes on every weekday, so the clock-ins below show as detected time.
		Store.Update("employees", e => e.Is("IDDipWeb", 1), e => e["WeekMinutes"] = new JsonArray(0, 0, 0, 0, 0, 0, 0));
		// An entry at 9:30 and an exit at 10:30 give the 1:00 of detected time asserted below.
		foreach (var (verso, hour) in new[] { ("E", 9), ("U", 10) })
			Store.Add("timbs", new JsonObject { ["IDDipWeb"] = 1, ["Anno"] = Today.Year, ["Mese"] = Today.Month, ["Giorno"] = Today.Day, ["Ore"] = hour, ["Minuti"] = 30, ["Verso"] = verso });
		AddReport("STR", 45);
		AddReport("INDM", 60);
		SignIn("mario.rossi", "Rossi2026!");
		Menu("Straordinari");

		var day = string.Join("\n", WeekDay(Today));
		Assert.Matches(@"Rilevato\n.*link 1:00\n", day);
		Assert.Matches(@"Rendicontato\n.*link 0:45\n", day);
		Assert.Contains("link Indennità mensa", day);

		// Steps back to this week's Monday, because DayOfWeek counts Sunday as 0. On a Wednesday
		// (3) this gives (3+6)%7 = 2 days back, and on a Sunday it gives 6.
		var monday = Today.AddDays(-(((int)Today.DayOfWeek + 6) % 7));
		// One step back shows the week before, and two steps forward land one week after the
		// current one.
		Tap("button <");
		Assert.Contains($"{monday.AddDays(-7).Day}/{monday.AddDays(-7):MMM} - ", Screen);
		Tap("button >");
		Tap("button >");
		Assert.Contains($"{monday.AddDays(7).Day}/{monday.AddDays(7):MMM} - ", Screen);
	}

	[Fact]
	public void ReportsOfADayAreAddedEditedAndDeleted()
	{
		AddReport("INDT", 60);
		SignIn("mario.rossi", "Rossi2026!");
		Menu("Straordinari");
		// Reads the control number of today's "Rilevato" link from the week block and taps it to
		// open the day's reports.
		Assert.Contains("row Indennità di turno", Do("tap " + Regex.Match(string.Join("\n", WeekDay(Today)), @"\[(\d+)\] link Rilevato").Groups[1].Value));

		Tap("toolbar Nuova");
		Do("pick " + N("picker") + " STR");
		Do("time " + N("time") + " 2:00");
		Type("(Note)", "Rilascio");
		// The 2:00 picked above is stored as 120 minutes.
		Assert.Contains("row Straordinario / 2:00", Tap("button Salva"));
		var added = Assert.Single(Reports("STR"));
		Assert.Equal(120, added.Long("Minuti"));

		Tap("row Straordinario");
		Assert.Contains("picker \"STR\"", Screen);
		Do("pick " + N("picker") + " STRF");
		Assert.Contains("row Straordinario festivo / 2:00", Tap("button Salva"));
		Assert.Single(Reports("STRF"));

		// Approval level 5 makes the portal keep the report, so the delete tap only raises an
		// alert.
		Store.Update("reports", r => r.Is("IDPresCau", "STRF"), r => r["LivelloApprovazione"] = 5);
		// The delete control is the numbered element right after the report's row.
		Assert.Contains("ALERT Info: Rendicontazione di Straordinario non eliminata", Do("tap " + (N("row Straordinario festivo") + 1)));
		Assert.Contains("row Straordinario festivo", Do("ok"));
		Store.Update("reports", r => r.Is("IDPresCau", "STRF"), r => r["LivelloApprovazione"] = 0);
		Do("tap " + (N("row Straordinario festivo") + 1));
		Assert.DoesNotContain("Straordinario festivo", Screen);
		Assert.Empty(Reports("STRF"));
		// Deleting one report leaves the allowance seeded at the start untouched.
		Assert.Single(Reports("INDT"));
	}

	[Fact]
	public void OvertimeIsReportedFromTheAgendaAsASpanAndRefusedWithoutACause()
	{
		Agenda("Nuova Rendicontazione di Straordinario");
		Assert.DoesNotContain("INDT", Screen);
		// The second and third time controls take the span start and end: 18:00 is 1080 minutes
		// and 19:30 is 1170, so 90 minutes are reported.
		var times = Regex.Matches(Screen, @"\[(\d+)\] time").Select(m => m.Groups[1].Value).ToList();
		Do($"time {times[1]} 18:00");
		Do($"time {times[2]} 19:30");
		// A span without a cause is refused, and nothing is written for the day.
		Assert.Contains("ALERT Info: Rendicontazione di Straordinario non inserita", Tap("button Salva"));
		Do("ok");
		Assert.Empty(Store.Find("reports", r => r.Date("PresGGData") == Today));

		Do("pick " + N("picker") + " STRF");
		Type("(Note)", "Inventario");
		Assert.Contains("== Agenda ==", Tap("button Salva"));
		var report = Assert.Single(Reports("STRF"));
		Assert.Equal((90, 1080, 1170, "Inventario"), (report.Long("Minuti"), report.Long("MinutiDa"), report.Long("MinutiA"), report.Str("Note")));
	}

	[Fact]
	public void AllowancesOfADayAreTickedAsASingleChoiceAndSaved()
	{
		AddReport("INDT", 60);
		Agenda("Rendicontazione Indennità");
		// The seeded INDT allowance shows as ticked when the form opens.
		Assert.Contains("check [x]", Line(N("row INDT") + 1));

		// Ticking INDR unticks INDT, so after saving INDR is the only report of the day.
		Do("toggle " + (N("row INDR") + 1));
		Assert.DoesNotContain("check [x]", Line(N("row INDT") + 1));
		Assert.Contains("== Agenda ==", Tap("button Salva"));
		Assert.Equal(new[] { "INDR" }, Store.Find("reports", r => r.Date("PresGGData") == Today).Select(r => r.Str("IDPresCau")));

		Tap(Today.ToString("dd/MM/yyyy"));
		Tap("Rendicontazione Indennità");
		Assert.Contains("check [x]", Line(N("row INDR") + 1));
	}

	[Fact]
	public void SeveralAllowancesAreSavedWhenThePortalAllowsThem()
	{
		// With this portal setting at 0, several allowances can be ticked together. The sort makes
		// the comparison independent of store order.
		Store.Settings["RendContIndEnabled"] = 0;
		Agenda("Rendicontazione Indennità");
		Do("toggle " + (N("row INDR") + 1));
		Do("toggle " + (N("row INDM") + 1));
		Tap("button Salva");
		Assert.Equal(new[] { "INDM", "INDR" }, Store.Find("reports", r => r.Date("PresGGData") == Today).Select(r => r.Str("IDPresCau")).Order());
	}

	[Fact]
	public void DayActivitiesAreListedAndAReportDeletedAfterConfirmation()
	{
		var id = Guid.NewGuid().ToString();
		Store.Add("taskDays", new JsonObject { ["IDTaskGGDip"] = id, ["IDDipWeb"] = 1, ["GGData"] = J.Iso(Today), ["IDAziWeb"] = 1, ["IDTipoAtt"] = 11, ["MinProg"] = 0, ["MinCons"] = 150, ["MinStr"] = 0, ["Note"] = "Analisi requisiti" });
		// A portal older than the activity values answers none; the day's actions still load.
		Store.Settings["ApiVersion"] = "1.144.0";
		Agenda("Rendicontazione Attività");
		// C2:30h is the 150 consumed minutes of the seeded activity, shown as hours and minutes.
		Assert.Contains("row Sviluppo software > Analisi / C2:30h / Analisi requisiti", Screen);
		Assert.Contains("row Intervento presso cliente / 2:00 h", Screen);
		Assert.Contains("row Sviluppo software > Programmazione / 4:00 h", Screen);

		// Tapping a reported activity asks for confirmation. Cancel keeps its record, and OK
		// deletes it.
		Assert.Contains("ALERT Attenzione", Tap("row Sviluppo software > Analisi"));
		Do("cancel");
		Assert.NotNull(Store.First("taskDays", t => t.Is("IDTaskGGDip", id)));
		Tap("row Sviluppo software > Analisi");
		Assert.DoesNotContain("C2:30h", Do("ok"));
		Assert.Null(Store.First("taskDays", t => t.Is("IDTaskGGDip", id)));
	}

	[Fact]
	public void UnplannedActivityIsReportedWithItsValuesHoursAndOvertime()
	{
		Agenda("Rendicontazione Attività");
		Tap("row Aggiungi Rendicontazione");
		Tap("row Sviluppo software");
		Tap("row Programmazione");
		Assert.Contains("row Progetto* / APP - App presenze", Screen);
		Tap("row Progetto*");
		Tap("row WEB");
		Tap("row Note tecniche");
		Do("ok Modulo ferie");
		var pickers = Regex.Matches(Screen, @"\[(\d+)\] picker").Select(m => m.Groups[1].Value).ToList();
		// The first two pickers set hours and minutes of consumed time (2:30 = 150 minutes), and
		// the third sets one hour of overtime (60 minutes).
		Do($"pick {pickers[0]} 02");
		Do($"pick {pickers[1]} 30");
		Do($"pick {pickers[2]} 01");
		Tap("radio ( ) Banca ore");
		Type("(Inserisci eventuali note)", "Rilascio");
		Assert.Contains("C2:30h / S1:00h / Rilascio / Progetto: Portale web - Note tecniche: Modulo ferie", Tap("button Salva"));

		var row = Store.First("taskDays", t => t.Is("Note", "Rilascio"));
		// Choosing "Banca ore" stores destination 2. An unplanned activity has no task id.
		Assert.Equal((150L, 60L, 2L, (string)null), (row.Long("MinCons"), row.Long("MinStr"), row.Long("TipoDestStr"), row.Str("IDTask")));
		Assert.Equal(J.Iso(Today), row.Str("GGData"));
		var values = Store.Find("taskDayValues", v => v.Is("IDTaskGGDip", row.Str("IDTaskGGDip")));
		Assert.Contains(values, v => v.Is("IDTipoAttInfoSource", "50000000-0000-4000-8000-000000000002"));
		Assert.Contains(values, v => v.Is("Value", "Modulo ferie"));
	}

	[Fact]
	public void PlannedActivityIsReportedWithItsPlannedValues()
	{
		Agenda("Rendicontazione Attività");
		Tap("row Intervento presso cliente");
		Assert.Contains("row Cliente* / ALFA - Cliente Alfa", Screen);
		// A value taken from the planned activity cannot be changed from its row.
		Assert.Contains("TOAST Valore non modificabile", Tap("row Cliente*"));
		Do("pick " + N("picker") + " 02");
		Assert.Contains("row Assistenza clienti > Intervento presso cliente / C2:00h / Cliente: Cliente Alfa - Km percorsi: 35", Tap("button Salva"));
		// The saved row belongs to the planned task and carries the 120 minutes picked above.
		var row = Store.First("taskDays", t => t.Is("IDTask", "7a500000-0000-4000-8000-000000000002") && t.Long("MinCons") == 120);
		Assert.Equal(J.Iso(Today), row.Str("GGData"));
	}

	[Fact]
	public void ActivityReportIsRefusedWithoutRequiredInformationAndOvertimeGoesWhereThePortalForces()
	{
		// With the portal forcing overtime to destination 2, the form hides the "Banca ore"
		// choice, and every saved row takes that value.
		Store.Settings["TipoDestStr"] = 2;
		// An existing 900-minute entry on the same day must not block opening a new report.
		Store.Add("taskDays", new JsonObject { ["IDTaskGGDip"] = Guid.NewGuid().ToString(), ["IDDipWeb"] = 1, ["GGData"] = J.Iso(Today), ["IDAziWeb"] = 1, ["IDTipoAtt"] = 30, ["MinProg"] = 0, ["MinCons"] = 900, ["MinStr"] = 0 });
		Agenda("Rendicontazione Attività");
		Assert.DoesNotContain("TOAST", Tap("row Aggiungi Rendicontazione"));
		Tap("row Assistenza clienti");
		Tap("row Intervento presso cliente");
		var pickers = Regex.Matches(Screen, @"\[(\d+)\] picker").Select(m => m.Groups[1].Value).ToList();
		Do($"pick {pickers[2]} 01");
		Assert.DoesNotContain("Banca ore", Screen);
		// Saving is refused while the required client field is empty, and it succeeds once BETA is
		// picked.
		Assert.Contains("ALERT Errore: Compilare tutte le Informazioni aggiuntive obbligatorie", Tap("button Salva"));
		Do("ok");

		Tap("row Cliente*");
		Tap("row BETA");
		Tap("button Salva");
		Assert.Equal(2, Store.First("taskDays", t => t.Is("IDTipoAtt", 21) && t.Long("MinStr") == 60).Long("TipoDestStr"));
	}
}
