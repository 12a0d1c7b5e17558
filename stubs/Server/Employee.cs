// Stands in for the portal's employee features for the app: profile, enabled services, settings,
// clock-ins, notices, payslips, documents, shifts and links.
using System.Text.Json.Nodes;

namespace PortalStandIn;

public static class Employee
{
	static readonly string[] Internal = { "Managers", "WeekMinutes" };

	public static void Map(RouteGroupBuilder api)
	{
		api.Post("GetDip", c => Api.Envelope(Profile(c)));
		api.Get("GetDipInfo", c => Profile(c));
		api.Get("HasPasswordExpired", c =>
		{
			var user = c.Store.First("users", u => u.Is("Username", c.Q("username") ?? c.User.Username));
			if (user == null || !user.Is("Username", c.User.Username)) throw new Reject(403, "Utente non consentito");
			var changed = user.Date("PasswordChanged");
			var maxDays = c.Store.Settings.Long("PasswordMaxAgeDays") ?? 0;
			return maxDays > 0 && changed != null && changed.Value.AddDays(maxDays) < DateTime.Now;
		});
		api.Get("GetAccumuliGrids", c => c.Store.Find("accumuli", a => a.Is("IDDipWeb", c.Dip)));
		api.Get("GetDipServices", c => Services(c));

		foreach (var (address, setting) in new[]
		{
			("GetTimbLuogoLavRequired", "TimbLuogoLavRequired"), ("GetTimbLuoghiLavCauAndAnnotationsDisabled", "TimbLuoghiLavCauAndAnnotationsDisabled"),
			("GetTimbLuoghiLavManualInsertEnabledSetting", "TimbLuoghiLavManualInsertEnabled"), ("GetPresTermLuoghiLavMaxDistance", "PresTermLuoghiLavMaxDistance"),
			("GetTaskStrEnabledSetting", "TaskStrEnabled"), ("GetTipoDestStrSetting", "TipoDestStr"), ("GetRendContIndEnabledSetting", "RendContIndEnabled"),
			("GetIllnessCertificateAttachmentRequiredSetting", "IllnessCertificateAttachmentRequired")
		})
			api.Get(address, c => c.Store.Settings[setting]?.DeepClone());
		api.Get("GetCurrentUniversalTime", c => DateTime.UtcNow.ToString("yyyy-MM-dd'T'HH:mm:ss'Z'"));
		api.Get("GetWebViewToken", c => c.Store.Issue("web", c.User.Username, TimeSpan.FromMinutes(5)).Value);

		// Clock-ins
		api.Get("GetPresTermByAzi", c => c.Store.Find("terminals", t => t.Is("IDAziWeb", c.Azi)));
		api.Post("GetTermPresCau", c => Api.Envelope(J.Array(c.Store.Find("causes", p => p.Is("Kind", "timb")).Select(p => p.Without("Kind")))));
		api.Post("AddTimb", AddTimb);
		api.Post("GetDipTimb", c =>
		{
			var today = DateTime.Today;
			return Api.Envelope(J.Array(c.Store.Find("timbs", t => t.Is("IDDipWeb", c.Dip) && t.Is("Anno", today.Year) && t.Is("Mese", today.Month) && t.Is("Giorno", today.Day))));
		});

		// Notices
		api.Post("GetActiveAvvisiByDip", c =>
		{
			var now = DateTime.Now;
			var reads = c.Store.Find("noticeReads", r => r.Is("Username", c.User.Username));
			return Api.Envelope(J.Array(Notices(c).Where(n => n.Date("DataPubblicazione") <= now && now <= n.Date("DataScadenza")).Select(n =>
			{
				var read = reads.FirstOrDefault(r => r.Is("IDAvviso", n.Str("IDAvviso")));
				n["DataLettura"] = read?["DataLettura"]?.DeepClone();
				n["PresaVisioneConfermata"] = read?.Bool("PresaVisioneConfermata") == true;
				return n.Without("Attachments", "Dips");
			})));
		});
		api.Get("GetAllegatoAvvisoByName", c => Api.Base64(Notices(c).FirstOrDefault(n => n.Is("IDAvviso", c.Q("idAvviso")))?["Attachments"].Str(c.Q("name") ?? "")));
		api.Post("LetturaAvviso", c => Read(c, false));
		api.Post("ConfermaAvvisoPresaVisione", c => Read(c, true));

		// Payslips and CU
		api.Post("GetCedoByDip", c => Api.Envelope(J.Array(c.Store.Find("payslips", p => p.Is("IDDipWeb", c.Dip) && !p.Is("Type", 3)).Select(p => p.Without("Pdf")))));
		api.Post("GetCUByDip", c => Api.Envelope(J.Array(c.Store.Find("payslips", p => p.Is("IDDipWeb", c.Dip) && p.Is("Type", 3)).Select(p => p.Without("Pdf")))));
		api.Post("GetCedoData", c =>
		{
			var d = c.Data;
			bool Match(JsonObject p) => p.Is("IDDipWeb", c.Dip) && p.Is("Anno", d.Str("Anno")) && p.Is("Mese", d.Str("Mese")) && p.Is("Type", d.Str("Type")) && p.Is("ProgCed", d.Str("ProgCed"));
			c.Store.Update("payslips", p => Match(p) && p["DtRead"] == null, p => p["DtRead"] = J.Iso(DateTime.Now));
			return Api.Base64(c.Store.First("payslips", Match)?.Str("Pdf"));
		});

		// Documents
		api.Get("GetCatDocumentiByAzi", c => c.Store.Find("docCategories", d => d.Is("IDAziWeb", c.Azi)));
		api.Get("GetPublishedDocumentiMetaDataByDip", c =>
		{
			var categories = c.Store.Find("docCategories", d => d.Is("IDAziWeb", c.User.IDAziWeb));
			return Documents(c).Select(d =>
			{
				d["CatDocumentiDescriz"] = categories.FirstOrDefault(k => k.Is("IDCatDocumenti", d.Str("IDCatDocumenti")))?.Str("Descriz");
				return d.Without("FileName", "Content", "Dips", "IDAziWeb");
			}).ToList();
		});
		api.Get("GetDocumentoContentById", c => Documents(c).Where(d => d.Is("IDDocumento", c.Number("idDocumento")))
			.Select(d => new JsonObject { ["FileName"] = d.Str("FileName"), ["Content"] = d.Str("Content") }).FirstOrDefault());

		// Shifts and links
		api.Get("GetGTRPianoServizioGGByDip", c =>
		{
			DateTime from = c.Day("dateFrom"), to = c.Day("dateTo");
			return c.Store.Find("shifts", s => s.Is("IDDipWeb", c.Dip) && s.Date("GGData")?.Date >= from && s.Date("GGData")?.Date <= to)
				.OrderBy(s => s.Date("GGData")).ThenBy(s => s.Long("EOrario")).Select(s => s.Without("IDDipWeb")).ToList();
		});
		api.Get("GetActiveExternalLinksByDip", c =>
		{
			_ = c.Dip;
			return c.Store.Find("externalLinks", l => l.Is("IDAziWeb", c.User.IDAziWeb)).Select(l => l.Without("IDAziWeb")).ToList();
		});
	}

	static JsonObject Profile(Call c) => c.Store.First("employees", e => e.Is("IDDipWeb", c.Dip))?.Without(Internal) ?? throw new Reject(404, "Dipendente non trovato");

	static List<JsonObject> Services(Call c) => c.Store.Find("services", s => s.Is("IDDipWeb", c.Dip));

	static List<JsonObject> Notices(Call c) => c.Store.Find("notices", n => n.Is("IDAziWeb", c.User.IDAziWeb)
		&& (n["Dips"] is not JsonArray dips || dips.Any(d => d?.ToString() == c.User.IDDipWeb.ToString())));

	static List<JsonObject> Documents(Call c) => c.Store.Find("documents", d => d.Is("IDAziWeb", c.User.IDAziWeb)
		&& (d["Dips"] is not JsonArray dips || dips.Any(x => x?.ToString() == c.Dip.ToString())));

	/// <summary>Marks a notice read by the signed-in user, and acknowledged when asked.</summary>
	static object Read(Call c, bool acknowledge)
	{
		var id = c.Data.Str("IDAvviso");
		var notice = Notices(c).FirstOrDefault(n => n.Is("IDAvviso", id)) ?? throw new Reject(404, "Avviso non trovato");
		bool Mine(JsonObject r) => r.Is("IDAvviso", id) && r.Is("Username", c.User.Username);
		if (c.Store.First("noticeReads", Mine) == null)
			c.Store.Add("noticeReads", new JsonObject { ["IDAvviso"] = notice.Long("IDAvviso"), ["Username"] = c.User.Username, ["DataLettura"] = J.Iso(DateTime.Now), ["PresaVisioneConfermata"] = false });
		if (acknowledge)
			c.Store.Update("noticeReads", Mine, r => r["PresaVisioneConfermata"] = true);
		return Results.Ok();
	}

	/// <summary>
	/// A clock-in at the portal's time when the app sends no date and time, else at the time sent
	/// (manual or buffered offline); one sent again with the same LocalID is kept once.
	/// </summary>
	static object AddTimb(Call c)
	{
		var t = (JsonObject)c.Data.DeepClone();
		var dip = c.Dip;
		var verso = t.Str("Verso")?.Trim().ToUpperInvariant();
		if (verso != "E" && verso != "U")
			return Api.Envelope(t, "Verso della timbratura non valido");
		var local = t.Str("LocalID");
		if (System.Guid.TryParse(local, out var localId) && localId != System.Guid.Empty
			&& c.Store.First("timbs", x => x.Is("IDDipWeb", dip) && x.Is("LocalID", local)) is { } sent)
			return Api.Envelope(sent);

		var term = t.Str("Terminale");
		if (!string.IsNullOrEmpty(term))
		{
			var terminal = c.Store.First("terminals", x => x.Is("IDTerm", term) && x.Is("IDAziWeb", c.User.IDAziWeb));
			if (terminal == null)
				return Api.Envelope(t, "Terminale sconosciuto");
			t["IDLuogoLav"] ??= terminal["IDLuogoLav"]?.DeepClone();
		}
		if (t.Long("IDLuogoLav") is long place)
			t["LuogoLavDenominazione"] = c.Store.First("terminals", x => x.Is("IDLuogoLav", place))?.Str("LuogoLavDenominazione");
		var cause = t.Str("Causale");
		if (!string.IsNullOrEmpty(cause) && c.Store.First("causes", p => p.Is("Kind", "timb") && p.Is("IDPresCau", cause)) == null)
			return Api.Envelope(t, "Causale non valida");

		DateTime when;
		if (string.IsNullOrEmpty(t.Str("Anno")) || string.IsNullOrEmpty(t.Str("Ore")))
			when = DateTime.Now;
		else
		{
			try { when = new DateTime((int)t.Long("Anno"), (int)t.Long("Mese"), (int)t.Long("Giorno"), (int)t.Long("Ore"), (int)t.Long("Minuti"), (int)(t.Long("Secondi") ?? 0)); }
			catch (Exception e) when (e is ArgumentOutOfRangeException or InvalidOperationException) { return Api.Envelope(t, "Data o ora non valida"); }
			if (when > DateTime.Now.AddMinutes(5))
				return Api.Envelope(t, "Non è possibile timbrare nel futuro");
		}
		t["IDDipWeb"] = dip;
		t["IDAziWeb"] = c.User.IDAziWeb;
		t["Verso"] = verso;
		t["Anno"] = when.Year.ToString();
		t["Mese"] = when.Month.ToString();
		t["Giorno"] = when.Day.ToString();
		t["Ore"] = when.Hour.ToString();
		t["Minuti"] = when.Minute.ToString("00");
		t["Secondi"] = when.Second.ToString("00");
		t["IDTransaz"] = c.Store.NextId("timbs", "IDTransaz");
		t["DataInput"] = J.Iso(DateTime.Now);
		t["Provenienza"] = "APP";
		t["LivelloApprovazione"] = t.Bool("IsManual") ? JsonValue.Create(0) : null;
		t["Pushed"] = true;
		c.Store.Add("timbs", t);
		return Api.Envelope(t);
	}
}
