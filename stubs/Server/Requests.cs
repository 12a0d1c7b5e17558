// Stands in for the portal's authorization requests (and their approval page), leave-of-absence
// files and medical certificates.
using System.Net;
using System.Text.Json.Nodes;

namespace PortalStandIn;

public static class Requests
{
	static readonly string[] PeriodNames = { "", "Mattino", "Pomeriggio", "", "" };

	public static void Map(RouteGroupBuilder api)
	{
		api.Get("GetRicAuthPresCauForDip", c =>
		{
			_ = c.Dip;
			return c.Store.Find("causes", p => p.Is("Kind", "request")).Select(p =>
			{
				var type = c.Store.First("leaveTypes", t => t.Is("Id", p.Str("LeaveOfAbsenceTypeId")));
				p["LeaveOfAbsenceTypeDescription"] = type?.Str("Description");
				p["IsLeaveOfAsenceTypeManagedByCompany"] = type?.Bool("IsManagedByCompany") == true;
				p["LeaveOfAbsenceTypePriorRequest"] = p.Bool("LeaveOfAbsenceTypePriorRequest");
				return p.Without("Kind");
			}).ToList();
		});
		api.Get("GetDipRicAuth", c =>
		{
			DateTime from = c.Day("DtFrom"), to = c.Day("DtTo");
			return c.Store.Find("requests", r => r.Is("IDDipWeb", c.Dip) && r.Date("DataInizio")?.Date <= to && (r.Date("DataFine") ?? r.Date("DataInizio"))?.Date >= from)
				.OrderByDescending(r => r.Date("DataRichiesta")).Select(r => Describe(c.Store, r)).ToList();
		});
		api.Post("ForwardRicAuthByDip", Forward);
		api.Post("UndoRicAuthByDip", c =>
		{
			var id = c.Data.Str("IDAuth");
			var r = c.Store.First("requests", x => x.Is("IDAuth", id) && x.Is("IDDipWeb", c.Dip)) ?? throw new Reject(400, "Richiesta non trovata");
			if ((r.Long("FlagImportata") ?? 0) > 0 || !string.IsNullOrWhiteSpace(r.Str("IDAuthExt")) || !(r.Is("FlagApprovata", 0) || r.Is("LivelloApprovazione", 99)))
				throw new Reject(400, "La richiesta non può più essere annullata");
			c.Store.Remove("requests", x => x.Is("IDAuth", id));
			return Results.Ok();
		});
		api.Post("RequestRicAuthRevocation", c =>
		{
			var id = c.Body is JsonValue v ? v.ToString() : null;
			var r = c.Store.First("requests", x => x.Is("IDAuth", id) && x.Is("IDDipWeb", c.User.IDDipWeb)) ?? throw new Reject(400, "Richiesta non trovata");
			if ((r.Long("FlagApprovata") ?? 0) <= 0 || r["DataRichiestaRevoca"] != null || r.Is("LivelloApprovazione", 99))
				throw new Reject(400, "La revoca non può essere richiesta");
			c.Store.Update("requests", x => x.Is("IDAuth", id), x => x["DataRichiestaRevoca"] = J.Iso(DateTime.Now));
			return Results.Ok();
		});

		// Leave-of-absence files
		api.Get("GetActiveLeaveOfAbsenceTypesByAzi", c => c.Store.Find("leaveTypes", t => t.Is("IDAziWeb", c.Azi)).Select(t => t.Without("IDAziWeb")).ToList());
		api.Post("AddLeaveOfAbsenceByDip", AddLeave);
		api.Post("AddLeaveOfAbsenceAttachment", c =>
		{
			var a = c.Data;
			var leaveId = a.Str("LeaveOfAbsenceId");
			if (c.Store.First("leaves", l => l.Is("Id", leaveId) && l.Is("IDDipWeb", c.User.IDDipWeb)) == null) throw new Reject(400, "Pratica non trovata");
			if (string.IsNullOrEmpty(a.Str("FileContent"))) throw new Reject(400, "Allegato vuoto");
			c.Store.Add("leaveAttachments", new JsonObject { ["Id"] = a.Str("Id"), ["LeaveOfAbsenceId"] = leaveId, ["FileName"] = a.Str("FileName"), ["FileContent"] = a.Str("FileContent") });
			return Results.Ok();
		});
		api.Get("GetAllLeaveOfAbsenceByDip", c =>
		{
			DateTime from = c.Day("dateFrom"), to = c.Day("dateTo");
			return c.Store.Find("leaves", l => l.Is("IDDipWeb", c.Dip) && l.Date("ValidityBegin")?.Date <= to && l.Date("ValidityEnd")?.Date >= from).Select(l => Counted(c.Store, l)).ToList();
		});
		api.Get("GetLeaveOfAbsenceById", c => c.Store.Find("leaves", l => l.Is("Id", c.Guid("leaveOfAbsenceId")) && l.Is("IDDipWeb", c.User.IDDipWeb)).Select(l => Counted(c.Store, l)).FirstOrDefault());
		api.Get("GetLeaveOfAbsenceAttachments", c =>
		{
			var leave = c.Store.First("leaves", l => l.Is("Id", c.Guid("leaveOfAbsenceId")) && l.Is("IDDipWeb", c.User.IDDipWeb)) ?? throw new Reject(404, "Pratica non trovata");
			return c.Store.Find("leaveAttachments", a => a.Is("LeaveOfAbsenceId", leave.Str("Id"))).Select(a => a.Without("FileContent")).ToList();
		});
		api.Get("GetLeaveOfAbsenceAttachmentWithContentById", c =>
		{
			var a = c.Store.First("leaveAttachments", x => x.Is("Id", c.Guid("leaveOfAbsenceAttachmentId")));
			return a != null && c.Store.First("leaves", l => l.Is("Id", a.Str("LeaveOfAbsenceId")) && l.Is("IDDipWeb", c.User.IDDipWeb)) != null ? a : null;
		});

		// Medical certificates
		api.Get("GetCertificatiMalattiaMetaDataByDip", c =>
		{
			DateTime from = c.Day("dateFrom"), to = c.Day("dateTo");
			return c.Store.Find("certificates", x => x.Is("IDDipWeb", c.Dip) && (x.Date("StartDate") is DateTime start
					? start.Date <= to && (x.Date("EndDate") ?? start).Date >= from
					: x.Date("InsertDate")?.Date >= from && x.Date("InsertDate")?.Date <= to))
				.OrderByDescending(x => x.Date("InsertDate")).Select(x => x.Without("Allegato", "IDDipWeb")).ToList();
		});
		api.Get("GetCertificatoMalattiaAllegatoById", c => c.Store.Find("certificates", x => x.Is("ID", c.Guid("id")) && x.Is("IDDipWeb", c.User.IDDipWeb) && x["Allegato"] != null)
			.Select(x => new JsonObject { ["FileName"] = x.Str("NomeAllegato"), ["Content"] = x.Str("Allegato") }).FirstOrDefault());
		api.Post("AddCertificatoMalattia", c =>
		{
			var d = c.Data;
			var dip = c.Dip;
			DateTime? start = d.Date("StartDate"), end = d.Date("EndDate");
			if ((d.Long("ProtocolNo") ?? 0) <= 0) throw new Reject(400, "Il numero di protocollo non è valido");
			if (start == null != (end == null) || end?.Date < start?.Date) throw new Reject(400, "Il periodo del certificato non è valido");
			if (c.Store.Settings.Bool("IllnessCertificateAttachmentRequired") && string.IsNullOrEmpty(d.Str("Allegato"))) throw new Reject(400, "L'allegato è obbligatorio");
			if (c.Store.First("certificates", x => x.Is("ID", d.Str("ID"))) != null) throw new Reject(400, "Certificato già inserito");
			c.Store.Add("certificates", new JsonObject
			{
				["ID"] = d.Str("ID"), ["IDDipWeb"] = dip, ["StartDate"] = start?.Date is DateTime s ? J.Iso(s) : null, ["EndDate"] = end?.Date is DateTime e ? J.Iso(e) : null,
				["InsertDate"] = J.Iso(DateTime.Now), ["ProtocolNo"] = d.Long("ProtocolNo"), ["Note"] = d.Str("Note"),
				["NomeAllegato"] = string.IsNullOrEmpty(d.Str("Allegato")) ? null : d.Str("NomeAllegato"), ["Allegato"] = d.Str("Allegato")
			});
			return Results.Ok();
		});
		api.Delete("DeleteCertificatoMalattia", c => c.Store.Remove("certificates", x => x.Is("ID", c.Id) && x.Is("IDDipWeb", c.User.IDDipWeb)) > 0 ? Results.Ok() : Results.NotFound());
	}

	static object Forward(Call c)
	{
		var d = c.Data;
		var dip = c.Dip;
		var cause = c.Store.First("causes", p => p.Is("Kind", "request") && p.Is("IDPresCau", d.Str("IDPresCau"))) ?? throw new Reject(400, "Causale non valida");
		var type = (int)(d.Long("TipoPeriodo") ?? -1);
		if (cause["TipiPeriodo"] is not JsonArray types || !types.Any(t => t?.ToString() == type.ToString())) throw new Reject(400, "Tipo di periodo non consentito per la causale");
		var start = d.Date("DataInizio")?.Date ?? throw new Reject(400, "Data di inizio mancante");
		var end = type == 4 ? d.Date("DataFine")?.Date ?? start : start;
		if (end < start) throw new Reject(400, "La data di fine precede quella di inizio");
		long from = d.Long("OraInizio") ?? 0, to = d.Long("OraFine") ?? 0;
		if (type == 0 && (from < 0 || to > 1440 || to <= from)) throw new Reject(400, "L'orario richiesto non è valido");
		if (c.Store.First("requests", r => r.Is("IDAuth", d.Str("IDAuth"))) != null) throw new Reject(400, "Richiesta già inoltrata");
		var leaveId = d.Str("LeaveOfAbsenceId");
		if (leaveId != null && c.Store.First("leaves", l => l.Is("Id", leaveId) && l.Is("IDDipWeb", dip)) == null) throw new Reject(400, "Pratica di congedo non trovata");
		if (c.Store.First("requests", r => r.Is("IDDipWeb", dip) && (r.Long("FlagApprovata") ?? 0) >= 0 && r.Date("DataInizio")?.Date <= end && (r.Date("DataFine") ?? r.Date("DataInizio"))?.Date >= start
				&& !(type == 0 && r.Is("TipoPeriodo", 0) && (r.Long("OraFine") <= from || r.Long("OraInizio") >= to))) != null)
			throw new Reject(400, "Esiste già una richiesta per il periodo indicato");

		var auto = (cause.Long("FlagAutoApprovata") ?? 0) > 0;
		var now = J.Iso(DateTime.Now);
		c.Store.Add("requests", new JsonObject
		{
			["IDAuth"] = d.Str("IDAuth"), ["IDDipWeb"] = dip, ["DataInizio"] = J.Iso(start), ["DataFine"] = J.Iso(end),
			["OraInizio"] = type == 0 ? from : null, ["OraFine"] = type == 0 ? to : null, ["TipoPeriodo"] = type, ["Qta"] = d.Long("Qta"),
			["IDPresCau"] = cause.Str("IDPresCau"), ["Note"] = d.Str("Note"), ["DataRichiesta"] = now, ["FlagApprovata"] = auto ? 1 : 0, ["LivelloApprovazione"] = auto ? 5 : 0, ["DataApprovazione"] = auto ? now : null, ["FlagImportata"] = 0, ["FlagRevocata"] = 0,
			["LeaveOfAbsenceId"] = leaveId
		});
		return Results.Ok();
	}

	static JsonObject Counted(Store store, JsonObject leave)
	{
		leave["AttachmentsNumber"] = store.Find("leaveAttachments", a => a.Is("LeaveOfAbsenceId", leave.Str("Id"))).Count;
		return leave;
	}

	static object AddLeave(Call c)
	{
		var d = c.Data;
		var dip = c.Dip;
		var type = c.Store.First("leaveTypes", t => t.Is("Id", d.Str("LeaveOfAbsenceTypeId")) && t.Is("IDAziWeb", c.User.IDAziWeb)) ?? throw new Reject(400, "Tipo di pratica non valido");
		DateTime begin = d.Date("ValidityBegin")?.Date ?? throw new Reject(400, "Data di inizio validità mancante"), end = d.Date("ValidityEnd")?.Date ?? begin;
		if (end < begin) throw new Reject(400, "La fine della validità precede l'inizio");
		if (type.Bool("AssistedFiscalCodeRequired") && string.IsNullOrWhiteSpace(d.Str("AssistedFiscalCode"))) throw new Reject(400, "Il codice fiscale dell'assistito è obbligatorio");
		if (type.Is("PartnerUsedDaysInformation", 2) && d.Dec("PartnerUsedDays") == null) throw new Reject(400, "I giorni usati dall'altro genitore sono obbligatori");
		if (type.Bool("EventInformation") && d.Date("EventDate") == null) throw new Reject(400, "La data dell'evento è obbligatoria");
		if (c.Store.First("leaves", l => l.Is("Id", d.Str("Id"))) != null) throw new Reject(400, "Pratica già inserita");
		string Day(string key) => d.Date(key)?.Date is DateTime x ? J.Iso(x) : null;
		c.Store.Add("leaves", new JsonObject
		{
			["Id"] = d.Str("Id"), ["IDDipWeb"] = dip, ["LeaveOfAbsenceTypeId"] = type.Str("Id"), ["LeaveOfAbsenceTypeDescription"] = type.Str("Description"),
			["ValidityBegin"] = J.Iso(begin), ["ValidityEnd"] = J.Iso(end), ["AssistedFiscalCode"] = d.Str("AssistedFiscalCode"), ["PartnerUsedDays"] = d.Dec("PartnerUsedDays"),
			["EventDate"] = Day("EventDate"), ["ActualRequestDate"] = Day("ActualRequestDate") ?? J.Iso(DateTime.Today), ["Notes"] = d.Str("Notes"),
			["State"] = 0, ["StateDescription"] = "In attesa", ["ApprovalDate"] = null
		});
		return Results.Ok();
	}

	/// <summary>What a request shows besides what was asked: its cause, its employee and its period as text.</summary>
	static JsonObject Describe(Store store, JsonObject r)
	{
		var cause = store.First("causes", p => p.Is("IDPresCau", r.Str("IDPresCau")));
		var employee = store.First("employees", e => e.Is("IDDipWeb", r.Str("IDDipWeb")));
		DateTime start = r.Date("DataInizio").Value, end = r.Date("DataFine") ?? start;
		long type = r.Long("TipoPeriodo") ?? 3, from = r.Long("OraInizio") ?? 0, to = r.Long("OraFine") ?? 0;
		r["PresCauDescriz"] = cause?.Str("Descriz");
		r["PresCauDescrizBreve"] = cause?.Str("DescrizBreve");
		r["TipoCau"] = cause?.Str("TipoCau");
		r["TipoTrasf"] = cause?.Long("TipoTrasf");
		r["LeaveOfAbsenceTypeId"] = cause?.Str("LeaveOfAbsenceTypeId");
		r["Cognome"] = employee?.Str("Cognome");
		r["Nome"] = employee?.Str("Nome");
		r["IDAziPaghe"] = employee?.Long("IDAziPaghe") ?? 0;
		r["IDDipPaghe"] = employee?.Long("IDDipPaghe") ?? 0;
		r["Periodo"] = start.ToString("dd/MM/yyyy") + (end.Date != start.Date ? " - " + end.ToString("dd/MM/yyyy") : "")
			+ (type == 0 ? $" {from / 60:00}:{from % 60:00}-{to / 60:00}:{to % 60:00}" : type is 1 or 2 ? " " + PeriodNames[type] : "");
		return r;
	}

	/// <summary>The pending requests of the employees of the manager (those whose Managers include one of the manager's ids), as an HTML list with approve and reject buttons.</summary>
	public static string PendingList(Store store, JsonObject user)
	{
		var rows = Pending(store, user).Select(r => $"<li>{WebUtility.HtmlEncode($"{r.Str("Cognome")} {r.Str("Nome")} - {r.Str("PresCauDescriz")} - {r.Str("Periodo")}")}"
			+ $"<form method=\"post\"><input type=\"hidden\" name=\"idAuth\" value=\"{r.Str("IDAuth")}\"><input name=\"note\">"
			+ "<button name=\"esito\" value=\"approva\">Approva</button><button name=\"esito\" value=\"rifiuta\">Rifiuta</button></form></li>");
		return "<ul>" + string.Concat(rows) + "</ul>";
	}

	static List<JsonObject> Pending(Store store, JsonObject user)
	{
		var manager = store.First("employees", e => e.Is("IDDipWeb", user?.Long("IDDipWeb")));
		var ids = (manager?["ListIDRespWeb"] as JsonArray)?.Select(x => x?.ToString()).ToHashSet() ?? new HashSet<string>();
		var staff = store.Find("employees", e => e["Managers"] is JsonArray m && m.Any(x => ids.Contains(x?.ToString()))).Select(e => e.Str("IDDipWeb")).ToHashSet();
		return store.Find("requests", r => staff.Contains(r.Str("IDDipWeb")) && r.Is("FlagApprovata", 0)).Select(r => Describe(store, r)).ToList();
	}

	/// <summary>The manager's decision on a pending request; null when done, else the reason it was not.</summary>
	public static string Decide(Store store, JsonObject user, string idAuth, bool approve, string note)
	{
		if (!Pending(store, user).Any(r => r.Is("IDAuth", idAuth)))
			return "Richiesta non trovata tra quelle da approvare";
		var manager = store.First("employees", e => e.Is("IDDipWeb", user.Long("IDDipWeb")));
		store.Update("requests", r => r.Is("IDAuth", idAuth), r =>
		{
			r["FlagApprovata"] = approve ? 1 : -1;
			r["LivelloApprovazione"] = approve ? 5 : -1;
			r["DataApprovazione"] = J.Iso(DateTime.Now);
			r["IDRespApprovazione"] = (manager["ListIDRespWeb"] as JsonArray)?.FirstOrDefault()?.DeepClone();
			r["RespApprovazioneCognomeNome"] = $"{manager.Str("Cognome")} {manager.Str("Nome")}";
			r["NoteApprovazione"] = note;
		});
		return null;
	}
}
