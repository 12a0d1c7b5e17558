// Stands in for the portal's reports for the app: daily activities (tasks), overtime and allowance
// reports, attendance cards and trips with their expenses.
using System.Text.Json.Nodes;

namespace PortalStandIn;

public static class Reports
{
	public static void Map(RouteGroupBuilder api)
	{
		// Tasks
		api.Get("GetTaskDipByDip", c =>
		{
			DateTime from = c.Day("dateFrom"), to = c.Day("dateTo");
			return c.Store.Find("tasks", t => t.Is("IDDipWeb", c.Dip) && t.Date("TaskDataInizio")?.Date <= to && t.Date("TaskDataFine")?.Date >= from).Select(t =>
			{
				(t["TaskTipoAttDescriz"], t["TaskTipoAttExtendedDescriz"]) = Describe(c.Store, t.Long("TaskIDTipoAtt"));
				t["OreProg"] = Api.Hours(t.Long("MinProg"));
				return t;
			}).ToList();
		});
		api.Get("GetTaskGGDipByDip", c =>
		{
			DateTime from = c.Day("dateFrom"), to = c.Day("dateTo");
			return c.Store.Find("taskDays", t => t.Is("IDDipWeb", c.Dip) && t.Date("GGData")?.Date >= from && t.Date("GGData")?.Date <= to).OrderBy(t => t.Date("GGData")).Select(t => DescribeDay(c.Store, t)).ToList();
		});
		api.Get("GetTaskGGDipValuesByTaskGGDipDip", c => c.Store.Find("taskDayValues", v => v.Is("IDTaskGGDip", c.Guid("idTaskGGDip")) && Row(c, v.Str("IDTaskGGDip")) != null));
		api.Get("GetActiveTipoAttivitaByDip", c =>
		{
			_ = c.Dip;
			return c.Store.Find("activityTypes", t => t.Is("IDAziWeb", c.User.IDAziWeb) && t.Is("FlagAttivo", 1));
		});
		api.Get("GetTipoAttivitaTemplateByTipoAtt", c => c.Store.Find("templates", t => t.Is("IDAziWeb", c.Azi) && t.Is("IDTipoAtt", c.Number("idTipoAtt"))));
		api.Get("GetTipoAttivitaInfoSourceByTipoAttInfo", c => c.Store.Find("sources", s => s.Is("IDTipoAttInfo", c.Number("idTipoAttInfo")) && (s.Long("IDAziWeb") ?? c.User.IDAziWeb) == c.User.IDAziWeb));
		api.Get("GetTaskValuesByTask", c =>
		{
			var task = c.Store.First("tasks", t => t.Is("IDTask", c.Guid("idTask")) && t.Is("IDDipWeb", c.User.IDDipWeb)) ?? throw new Reject(404, "Attività non trovata");
			return c.Store.Find("taskValues", v => v.Is("IDTask", task.Str("IDTask"))).Select(v => Value(c.Store, v, task.Long("TaskIDTipoAtt")).Without("IDTask")).ToList();
		});
		api.Post("AddTaskGGDip", AddTaskDay);
		api.Delete("DeleteTaskGGDip", c =>
		{
			if (Row(c, c.Id) == null) return Results.NotFound();
			c.Store.Remove("taskDays", t => t.Is("IDTaskGGDip", c.Id));
			c.Store.Remove("taskDayValues", v => v.Is("IDTaskGGDip", c.Id));
			c.Store.Remove("reports", r => r.Is("IDTaskGGDip", c.Id));
			return Results.Ok();
		});
		api.Post("AddTaskGGDipValues", c =>
		{
			var d = c.Data;
			var row = Row(c, d.Str("IDTaskGGDip")) ?? throw new Reject(400, "Rendicontazione non trovata");
			var template = c.Store.First("templates", t => t.Is("IDTipoAttInfo", d.Str("IDTipoAttInfo")) && t.Is("IDTipoAtt", row.Str("IDTipoAtt"))) ?? throw new Reject(400, "Informazione non prevista per l'attività");
			if (template.Bool("IsRequired") && string.IsNullOrWhiteSpace(d.Str("Value")) && d.Str("IDTipoAttInfoSource") == null)
				throw new Reject(400, $"Il valore di \"{template.Str("TipoAttInfoDescriz")}\" è obbligatorio");
			var value = new JsonObject { ["IDTaskGGDipValues"] = d.Str("IDTaskGGDipValues"), ["IDTaskGGDip"] = row.Str("IDTaskGGDip"), ["IDTipoAttInfo"] = template.Long("IDTipoAttInfo"), ["IDTipoAttInfoSource"] = d.Str("IDTipoAttInfoSource"), ["Value"] = d.Str("Value") };
			c.Store.Add("taskDayValues", Value(c.Store, value, row.Long("IDTipoAtt")));
			return Results.Ok();
		});

		// Overtime and allowance reports, attendance cards
		api.Get("GetRendTempoStrPresCauByDip", c => Causes(c, "overtime"));
		api.Get("GetRendTempoIndPresCauByDip", c => Causes(c, "allowance"));
		api.Get("GetPresGGRendTempoStrByDip", c => Rendered(c, "overtime", c.Day("DtFrom"), c.Day("DtTo")));
		api.Get("GetPresGGRendTempoIndByDip", c => Rendered(c, "allowance", c.Day("DtFrom"), c.Day("DtTo")));
		api.Post("AddPresGGRendTempo", AddRend);
		api.Post("UpdatePresGGRendTempo", c =>
		{
			var d = c.Data;
			var rend = c.Store.First("reports", r => r.Is("IDRend", d.Str("IDRend")) && r.Is("IDDipWeb", c.User.IDDipWeb)) ?? throw new Reject(400, "Rendicontazione non trovata");
			if (!rend.Is("LivelloApprovazione", 0)) throw new Reject(400, "La rendicontazione è già stata valutata");
			var kind = KindOf(c.Store, rend.Str("IDPresCau"));
			var cause = c.Store.First("causes", p => p.Is("Kind", kind) && p.Is("IDPresCau", d.Str("IDPresCau"))) ?? throw new Reject(400, "Causale non valida");
			var minutes = Minutes(d, kind);
			c.Store.Update("reports", r => r.Is("IDRend", rend.Str("IDRend")), r =>
			{
				r["IDPresCau"] = cause.Str("IDPresCau"); r["PresCauDescriz"] = cause.Str("Descriz"); r["FlagRendTipoInput"] = cause.Long("FlagRendTipoInput") ?? 0;
				r["Minuti"] = minutes; r["MinutiDa"] = d.Long("MinutiDa"); r["MinutiA"] = d.Long("MinutiA"); r["Note"] = d.Str("Note"); r["TipoDestStr"] = d.Long("TipoDestStr");
			});
			return Results.Ok();
		});
		api.Post("DeletePresGGRendTempo", c =>
		{
			var id = c.Data.Str("IDRend");
			var rend = c.Store.First("reports", r => r.Is("IDRend", id) && r.Is("IDDipWeb", c.User.IDDipWeb)) ?? throw new Reject(400, "Rendicontazione non trovata");
			if ((rend.Long("LivelloApprovazione") ?? 0) >= 5) throw new Reject(400, "La rendicontazione è già approvata");
			c.Store.Remove("reports", r => r.Is("IDRend", id));
			return Results.Ok();
		});
		api.Get("GetPresCartWebGGByDip", Cards);

		// Trips
		api.Get("GetActByDip", c =>
		{
			DateTime from = c.Day("dateFrom"), to = c.Day("dateTo");
			return c.Store.Find("trips", a => a.Is("IDDipWeb", c.Dip) && a.Date("DataInizio")?.Date <= to && (a.Date("DataFine") ?? a.Date("DataInizio"))?.Date >= from)
				.OrderByDescending(a => a.Date("DataInizio")).Select(a => Trip(c.Store, a)).ToList();
		});
		api.Get("GetActById", c => c.Store.Find("trips", a => a.Is("IDAct", c.Guid("idAct")) && a.Is("IDDipWeb", c.User.IDDipWeb)).Select(a => Trip(c.Store, a)).FirstOrDefault());
		api.Get("GetActSpeseByAct", c =>
		{
			var trip = c.Store.First("trips", a => a.Is("IDAct", c.Guid("idAct")) && a.Is("IDDipWeb", c.User.IDDipWeb)) ?? throw new Reject(404, "Trasferta non trovata");
			return c.Store.Find("tripExpenses", e => e.Is("IDAct", trip.Str("IDAct"))).OrderBy(e => e.Date("DataSpesa")).ToList();
		});
		api.Delete("DeleteAct", c =>
		{
			var trip = c.Store.First("trips", a => a.Is("IDAct", c.Id) && a.Is("IDDipWeb", c.User.IDDipWeb));
			if (trip == null) return Results.NotFound();
			if ((trip.Long("FlagImportata") ?? 0) > 0 || !string.IsNullOrWhiteSpace(trip.Str("Provenienza")) || !(trip.Is("LivelloApprovazione", 0) || trip.Is("LivelloApprovazione", 99) || trip["LivelloApprovazione"] == null))
				return Results.Text("La trasferta non può essere eliminata", statusCode: 400);
			c.Store.Remove("trips", a => a.Is("IDAct", c.Id));
			c.Store.Remove("tripExpenses", e => e.Is("IDAct", c.Id));
			return Results.Ok();
		});
		api.Get("GetFileContentByDocumentId", c =>
		{
			var id = c.Guid("documentId");
			var expense = c.Store.First("tripExpenses", e => e.Is("DocumentID", id));
			var mine = expense != null && c.Store.First("trips", a => a.Is("IDAct", expense.Str("IDAct")) && a.Is("IDDipWeb", c.User.IDDipWeb)) != null;
			return mine ? c.Store.First("files", f => f.Is("DocumentID", id))?.Without("DocumentID") : null;
		});
	}

	/// <summary>The description of an activity type and its path from the root ("Parent > Child").</summary>
	static (JsonNode, JsonNode) Describe(Store store, long? idTipoAtt)
	{
		var names = new List<string>();
		for (var t = store.First("activityTypes", x => x.Is("IDTipoAtt", idTipoAtt)); t != null && names.Count < 10; t = store.First("activityTypes", x => x.Is("IDTipoAtt", t.Long("IDTipoAttPadre"))))
			names.Insert(0, t.Str("Descriz"));
		return (names.LastOrDefault(), string.Join(" > ", names));
	}

	/// <summary>A day row with the names of its activity and employee and its minutes as hours.</summary>
	static JsonObject DescribeDay(Store store, JsonObject t)
	{
		var employee = store.First("employees", e => e.Is("IDDipWeb", t.Str("IDDipWeb")));
		(t["TipoAttDescriz"], t["TipoAttExtendedDescriz"]) = Describe(store, t.Long("IDTipoAtt"));
		t["CognomeNome"] = $"{employee?.Str("Cognome")} {employee?.Str("Nome")}";
		t["OreProg"] = Api.Hours(t.Long("MinProg") ?? 0);
		t["OreCons"] = Api.Hours(t.Long("MinCons") ?? 0);
		t["OreStr"] = Api.Hours(t.Long("MinStr") ?? 0);
		return t;
	}

	static JsonObject Row(Call c, string idTaskGGDip) => c.Store.First("taskDays", t => t.Is("IDTaskGGDip", idTaskGGDip) && t.Is("IDDipWeb", c.User.IDDipWeb));

	/// <summary>A task value with the descriptions of its template and chosen source.</summary>
	static JsonObject Value(Store store, JsonObject v, long? idTipoAtt)
	{
		v["TipoAttInfoDescriz"] = store.First("templates", t => t.Is("IDTipoAttInfo", v.Str("IDTipoAttInfo")) && t.Is("IDTipoAtt", idTipoAtt))?.Str("TipoAttInfoDescriz")
			?? store.First("templates", t => t.Is("IDTipoAttInfo", v.Str("IDTipoAttInfo")))?.Str("TipoAttInfoDescriz");
		v["TipoAttInfoSourceDescriz"] = store.First("sources", s => s.Is("IDTipoAttInfoSource", v.Str("IDTipoAttInfoSource")))?.Str("Descriz") ?? "";
		return v;
	}

	static void CheckMinutes(Store store, long cons, long str)
	{
		if (cons < 0 || str < 0 || cons + str == 0) throw new Reject(400, "Indicare i minuti lavorati");
		if (cons > 959 || str > 959) throw new Reject(400, "Il numero di minuti non è valido");
		if (str > 0 && !store.Settings.Bool("TaskStrEnabled")) throw new Reject(400, "Lo straordinario non è rendicontabile sulle attività");
	}

	static object AddTaskDay(Call c)
	{
		var d = c.Data;
		var dip = c.Dip;
		var day = d.Date("GGData")?.Date ?? throw new Reject(400, "Data mancante");
		var type = c.Store.First("activityTypes", t => t.Is("IDTipoAtt", d.Str("IDTipoAtt")) && t.Is("IDAziWeb", c.User.IDAziWeb) && t.Is("FlagAttivo", 1)) ?? throw new Reject(400, "Tipo di attività non valido");
		long cons = d.Long("MinCons") ?? 0, str = d.Long("MinStr") ?? 0;
		CheckMinutes(c.Store, cons, str);
		var idTask = d.Str("IDTask");
		if (idTask != null && c.Store.First("tasks", t => t.Is("IDTask", idTask) && t.Is("IDDipWeb", dip)) == null) throw new Reject(400, "Attività pianificata non trovata");
		var id = System.Guid.TryParse(d.Str("IDTaskGGDip"), out var g) && g != System.Guid.Empty ? g.ToString() : System.Guid.NewGuid().ToString();
		if (c.Store.First("taskDays", t => t.Is("IDTaskGGDip", id)) != null) throw new Reject(400, "Rendicontazione già inserita");
		var row = new JsonObject
		{
			["IDTaskGGDip"] = id, ["IDDipWeb"] = dip, ["GGData"] = J.Iso(day), ["IDAziWeb"] = c.User.IDAziWeb, ["IDTipoAtt"] = type.Long("IDTipoAtt"),
			["MinProg"] = 0, ["MinCons"] = cons, ["MinStr"] = str, ["Note"] = d.Str("Note"), ["IDTask"] = idTask, ["TipoDestStr"] = d.Long("TipoDestStr"), ["IDTaskGGDipExt"] = d.Str("IDTaskGGDipExt")
		};
		c.Store.Add("taskDays", row);
		SyncOvertime(c, row);
		return Results.Ok();
	}

	/// <summary>The overtime of a task report becomes an overtime report linked to it (first overtime cause).</summary>
	static void SyncOvertime(Call c, JsonObject row)
	{
		var id = row.Str("IDTaskGGDip");
		var str = row.Long("MinStr") ?? 0;
		var cause = c.Store.First("causes", p => p.Is("Kind", "overtime"));
		if (str == 0 || cause == null)
		{
			c.Store.Remove("reports", r => r.Is("IDTaskGGDip", id));
			return;
		}
		if (c.Store.Update("reports", r => r.Is("IDTaskGGDip", id), r => { r["Minuti"] = str; r["TipoDestStr"] = row.Long("TipoDestStr"); }) == 0)
			c.Store.Add("reports", new JsonObject
			{
				["IDRend"] = System.Guid.NewGuid().ToString(), ["IDDipWeb"] = row.Long("IDDipWeb"), ["PresGGData"] = row.Str("GGData"), ["IDPresCau"] = cause.Str("IDPresCau"),
				["PresCauDescriz"] = cause.Str("Descriz"), ["Minuti"] = str, ["MinutiDa"] = 0, ["MinutiA"] = 0, ["Note"] = row.Str("Note"), ["LivelloApprovazione"] = 0,
				["FlagRendTipoInput"] = cause.Long("FlagRendTipoInput") ?? 0, ["IDTaskGGDip"] = id, ["TipoDestStr"] = row.Long("TipoDestStr")
			});
	}

	static List<JsonObject> Causes(Call c, string kind)
	{
		_ = c.Dip;
		return c.Store.Find("causes", p => p.Is("Kind", kind)).Select(p => p.Without("Kind")).ToList();
	}

	static string KindOf(Store store, string idPresCau) => store.First("causes", p => p.Is("IDPresCau", idPresCau))?.Str("Kind");

	static List<JsonObject> Rendered(Call c, string kind, DateTime from, DateTime to) =>
		c.Store.Find("reports", r => r.Is("IDDipWeb", c.Dip) && r.Date("PresGGData")?.Date >= from && r.Date("PresGGData")?.Date <= to && KindOf(c.Store, r.Str("IDPresCau")) == kind)
			.OrderBy(r => r.Date("PresGGData")).ThenBy(r => r.Long("MinutiDa")).ToList();

	/// <summary>Overtime is given in minutes or as a from-to span; an allowance counts as given.</summary>
	static long Minutes(JsonObject d, string kind)
	{
		long minutes = d.Long("Minuti") ?? 0, from = d.Long("MinutiDa") ?? 0, to = d.Long("MinutiA") ?? 0;
		if (kind == "overtime" && minutes <= 0 && to > from) minutes = to - from;
		if (kind == "overtime" && (minutes <= 0 || minutes > 1440 || to < from)) throw new Reject(400, "Indicare una durata valida");
		return minutes;
	}

	static object AddRend(Call c)
	{
		var d = c.Data;
		var dip = c.Dip;
		var cause = c.Store.First("causes", p => (p.Is("Kind", "overtime") || p.Is("Kind", "allowance")) && p.Is("IDPresCau", d.Str("IDPresCau"))) ?? throw new Reject(400, "Causale non valida");
		var kind = cause.Str("Kind");
		var day = d.Date("PresGGData")?.Date ?? throw new Reject(400, "Data mancante");
		var minutes = Minutes(d, kind);
		if (c.Store.First("reports", r => r.Is("IDRend", d.Str("IDRend"))) != null) throw new Reject(400, "Rendicontazione già inserita");
		if (kind == "allowance" && c.Store.Settings.Is("RendContIndEnabled", 1) && Rendered(c, "allowance", day, day).Count > 0)
			throw new Reject(400, "È già presente un'indennità per il giorno");
		c.Store.Add("reports", new JsonObject
		{
			["IDRend"] = d.Str("IDRend"), ["IDDipWeb"] = dip, ["PresGGData"] = J.Iso(day), ["IDPresCau"] = cause.Str("IDPresCau"), ["PresCauDescriz"] = cause.Str("Descriz"),
			["Minuti"] = minutes, ["MinutiDa"] = d.Long("MinutiDa"), ["MinutiA"] = d.Long("MinutiA"), ["Note"] = d.Str("Note"), ["LivelloApprovazione"] = 0,
			["FlagRendTipoInput"] = cause.Long("FlagRendTipoInput") ?? 0, ["IDTaskGGDip"] = null, ["TipoDestStr"] = d.Long("TipoDestStr")
		});
		return Results.Ok();
	}

	/// <summary>
	/// One row per day: expected hours from the employee's week (WeekMinutes, Sunday first), "F" on
	/// Sundays and holidays, and overtime detected from the day's clock-ins.
	/// </summary>
	static object Cards(Call c)
	{
		DateTime from = c.Day("DtFrom"), to = c.Day("DtTo");
		var dip = c.Dip;
		var week = c.Store.First("employees", e => e.Is("IDDipWeb", dip))?["WeekMinutes"] as JsonArray;
		var holidays = (c.Store.Settings["Holidays"] as JsonArray)?.Select(h => h?.ToString()).ToHashSet() ?? new HashSet<string>();
		var timbs = c.Store.Find("timbs", t => t.Is("IDDipWeb", dip));
		var rows = new List<JsonObject>();
		for (var day = from; day <= to && rows.Count < 400; day = day.AddDays(1))
		{
			var holiday = day.DayOfWeek == DayOfWeek.Sunday || holidays.Contains(day.ToString("MM-dd")) || holidays.Contains(day.ToString("yyyy-MM-dd"));
			var expected = !holiday && week?.Count == 7 && int.TryParse(week[(int)day.DayOfWeek]?.ToString(), out var m) ? m : 0;
			var worked = Worked(timbs.Where(t => t.Is("Anno", day.Year) && t.Is("Mese", day.Month) && t.Is("Giorno", day.Day)));
			var over = worked > expected ? worked - expected : 0;
			rows.Add(new JsonObject
			{
				["IDDipWeb"] = dip, ["PresGGData"] = J.Iso(day), ["OreTEO"] = Math.Round(expected / 60f, 2), ["MinutiTEO"] = expected, ["TipoFest"] = holiday ? "F" : "",
				["MinutiSTR"] = over, ["OreSTR"] = Api.Hours(over)
			});
		}
		return rows;
	}

	/// <summary>Minutes between each entry and the exit that follows it.</summary>
	static int Worked(IEnumerable<JsonObject> timbs)
	{
		int total = 0;
		int? inside = null;
		foreach (var t in timbs.Select(t => (Verso: t.Str("Verso"), Minute: (int)((t.Long("Ore") ?? 0) * 60 + (t.Long("Minuti") ?? 0)))).OrderBy(t => t.Minute))
		{
			if (t.Verso == "E") inside ??= t.Minute;
			else if (inside != null) { total += t.Minute - inside.Value; inside = null; }
		}
		return total;
	}

	static JsonObject Trip(Store store, JsonObject trip)
	{
		var expenses = store.Find("tripExpenses", e => e.Is("IDAct", trip.Str("IDAct")));
		DateTime start = trip.Date("DataInizio").Value, end = trip.Date("DataFine") ?? start;
		trip["TotImporti"] = expenses.Sum(e => e.Dec("Valore") ?? 0);
		trip["Periodo"] = start.ToString("dd/MM/yyyy") + (end.Date != start.Date ? " - " + end.ToString("dd/MM/yyyy") : "");
		return trip.Without("IDDipWeb");
	}
}
