// Stands in for the portal's sign-in (password, two-factor code, refresh, single sign-on), its web
// pages opened by the app, and the collector of the app's uploaded logs.
using System.Net;
using System.Text.Json.Nodes;
using Microsoft.AspNetCore.Http;

namespace PortalStandIn;

public static class Auth
{
	const string SessionCookie = "portal_session";

	public static void Map(WebApplication app, Store store)
	{
		app.MapPost("/api/token", async (HttpContext c) =>
		{
			if (!c.Request.HasFormContentType) return Fail("invalid_request", "Richiesta non valida");
			var f = await c.Request.ReadFormAsync();
			var user = store.First("users", u => u.Is("Username", f["username"]));
			switch (f["grant_type"].ToString())
			{
				case "password":
					if (user == null || user.Str("Password") != f["password"].ToString())
						return Fail("invalid_grant", "Username o password non validi");
					if (Locked(store, user))
						return Fail("invalid_grant", "Utente bloccato");
					if (!string.IsNullOrEmpty(user.Str("MfaCode")))
						return Results.Json(new JsonObject
						{
							["error"] = "mfa_required",
							["error_description"] = "Inserire il codice di verifica",
							["mfa_token"] = store.Issue("mfa", user.Str("Username"), TimeSpan.FromMinutes(5)).Value
						}, statusCode: 403);
					return Tokens(store, user.Str("Username"));
				case "mfa_otp":
					var mfa = store.Check(f["mfa_token"], "mfa");
					if (user == null || mfa == null || !mfa.Username.Equals(user.Str("Username"), StringComparison.OrdinalIgnoreCase) || user.Str("MfaCode") != f["mfa_code"].ToString())
						return Fail("invalid_grant", "Codice non valido o scaduto");
					store.Check(mfa.Value, "mfa", consume: true);
					return Tokens(store, user.Str("Username"));
				default:
					return Fail("unsupported_grant_type", "Tipo di accesso non supportato");
			}
		});

		app.MapPost("/api/refresh", async (HttpContext c) =>
		{
			if (!c.Request.HasFormContentType) return Fail("invalid_request", "Richiesta non valida");
			var f = await c.Request.ReadFormAsync();
			var access = store.Check(f["token"], "access", allowExpired: true);
			var refresh = store.Check(f["refresh_token"], "refresh");
			if (f["grant_type"] != "refresh_token" || refresh == null || (access != null && access.Username != refresh.Username))
				return Fail("invalid_grant", "Sessione scaduta");
			return Tokens(store, refresh.Username, refresh.Value);
		});

		app.MapGet("/mobileauth/state", () => Results.Json(new JsonObject { ["providers"] = string.Join(",", Sso(store).Select(p => p.Key)) }));

		// A plain single sign-on: the provider's configured user is signed in at once and the
		// browser is sent back to the app's callback with the tokens.
		app.MapGet("/mobileauth/{provider}", (string provider) =>
		{
			var username = Sso(store).FirstOrDefault(p => p.Key.Equals(provider, StringComparison.OrdinalIgnoreCase)).Value?.ToString();
			var user = username == null ? null : store.First("users", u => u.Is("Username", username));
			if (user == null || Locked(store, user))
				return Results.NotFound();
			var access = store.Issue("access", user.Str("Username"), store.TokenLifetime);
			var refresh = store.Issue("refresh", user.Str("Username"), TimeSpan.FromDays(30));
			return Results.Redirect("hxmobileauth://#access_token=" + Uri.EscapeDataString(access.Value)
				+ "&refresh_token=" + Uri.EscapeDataString(refresh.Value)
				+ "&expires=" + (int)store.TokenLifetime.TotalSeconds
				+ "&username=" + Uri.EscapeDataString(user.Str("Username")));
		});

		app.MapGet("/MobileWebViewAccess", (HttpContext c) => Access(c, store));
		app.MapGet("/public/MobileWebViewAccess.aspx", (HttpContext c) => Access(c, store));

		app.MapPost("/api/MobileAppLogs", async (HttpContext c) =>
		{
			if (string.IsNullOrEmpty(c.Request.Headers["x-functions-key"]))
				return Results.Unauthorized();
			var q = c.Request.Query;
			var content = await new StreamReader(c.Request.Body).ReadToEndAsync();
			store.Add("logs", new JsonObject { ["Tenant"] = q["tenant"].ToString(), ["Device"] = q["device"].ToString(), ["Name"] = q["name"].ToString(), ["Content"] = content, ["Received"] = J.Iso(DateTime.Now) });
			if (!string.IsNullOrEmpty(store.LogsFolder))
			{
				Directory.CreateDirectory(store.LogsFolder);
				var name = string.Join("_", $"{q["tenant"]}_{q["device"]}_{q["name"]}.log".Split(Path.GetInvalidFileNameChars()));
				await File.WriteAllTextAsync(Path.Combine(store.LogsFolder, name), content);
			}
			return Results.Ok();
		});

		app.MapMethods("/Responsabile/RespPendingApprMobile", new[] { "POST" }, async (HttpContext c) =>
		{
			var user = PageUser(c, store);
			if (user == null) return Page(401, "Accesso negato", "Sessione non valida.");
			var f = await c.Request.ReadFormAsync();
			var error = Requests.Decide(store, user, f["idAuth"], f["esito"] == "approva", f["note"]);
			return error == null ? Results.Redirect("/Responsabile/RespPendingApprMobile") : Page(400, "Approvazione", error);
		});

		// Any path, also the older portal's .aspx pages (the default fallback skips paths that look like files).
		app.MapFallback("{*path}", (HttpContext c) =>
		{
			var path = c.Request.Path.Value?.Trim('/') ?? "";
			if (path.StartsWith("api/", StringComparison.OrdinalIgnoreCase) || !HttpMethods.IsGet(c.Request.Method))
				return Results.NotFound();
			var user = PageUser(c, store);
			if (user == null && !path.StartsWith("Identity/", StringComparison.OrdinalIgnoreCase))
				return Page(401, "Accesso negato", "Sessione non valida o scaduta.");
			var who = user == null ? "" : $"Utente: {user.Str("Username")}";
			if (path.Equals("Responsabile/RespPendingApprMobile", StringComparison.OrdinalIgnoreCase))
				return Page(200, path, who, Requests.PendingList(store, user));
			return Page(200, path, who + (c.Request.QueryString.HasValue ? $" - {c.Request.QueryString}" : ""));
		});
	}

	/// <summary>A new access token; the refresh token stays valid for its 30 days, so calls refreshing at once all succeed.</summary>
	static IResult Tokens(Store store, string username, string refreshToken = null) => Results.Json(new JsonObject
	{
		["access_token"] = store.Issue("access", username, store.TokenLifetime).Value,
		["token_type"] = "bearer",
		["expires_in"] = (int)store.TokenLifetime.TotalSeconds,
		["refresh_token"] = refreshToken ?? store.Issue("refresh", username, TimeSpan.FromDays(30)).Value
	});

	static IResult Fail(string error, string description) => Results.Json(new JsonObject { ["error"] = error, ["error_description"] = description }, statusCode: 400);

	static bool Locked(Store store, JsonObject user) => store.First("employees", e => e.Is("IDDipWeb", user.Long("IDDipWeb")))?.Bool("WebLocked") == true;

	static IEnumerable<KeyValuePair<string, JsonNode>> Sso(Store store) => store.Settings["SsoUsers"] as JsonObject ?? new JsonObject();

	/// <summary>The one-time web token from GetWebViewToken opens a portal session and goes on to rurl.</summary>
	static IResult Access(HttpContext c, Store store)
	{
		var q = c.Request.Query;
		var token = store.Check(q["token"], "web", consume: true);
		if (token == null || !token.Username.Equals(q["username"], StringComparison.OrdinalIgnoreCase))
			return Page(401, "Accesso negato", "Il collegamento non è valido o è scaduto.");
		var session = store.Issue("session", token.Username, TimeSpan.FromHours(8));
		c.Response.Cookies.Append(SessionCookie, session.Value, new CookieOptions { HttpOnly = true, Path = "/" });
		var rurl = q["rurl"].ToString().TrimStart('/');
		return Results.Redirect("/" + (rurl.Length > 0 ? rurl : "Home"));
	}

	/// <summary>The user of a portal page: by its session cookie, or by a token passed in the address.</summary>
	static JsonObject PageUser(HttpContext c, Store store)
	{
		string passed = c.Request.Query["token"];
		var token = store.Check(c.Request.Cookies[SessionCookie], "session") ?? store.Check(passed, "session") ?? store.Check(passed, "web", consume: true);
		return token == null ? null : store.First("users", u => u.Is("Username", token.Username));
	}

	static IResult Page(int status, string title, string text, string extra = "") => Results.Content(
		$"<!DOCTYPE html><html><head><meta charset=\"utf-8\"><title>{WebUtility.HtmlEncode(title)}</title></head><body><h1>{WebUtility.HtmlEncode(title)}</h1><p>{WebUtility.HtmlEncode(text)}</p>{extra}</body></html>",
		"text/html; charset=utf-8", null, status);
}
