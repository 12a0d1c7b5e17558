// Stands in for the portal's web host: its settings, the bearer check of the app's API and the
// shape of its answers; PortalHost starts it in-process for tests.
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Nodes;
using Microsoft.AspNetCore.Hosting.Server;
using Microsoft.AspNetCore.Hosting.Server.Features;

namespace PortalStandIn;

public static class Portal
{
	public static readonly JsonSerializerOptions Json = new() { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };

	/// <summary>Settings (command line, environment): urls (default http://127.0.0.1:5080), TokenLifetimeSeconds (3600), Seed (seed.json beside the program), LogsFolder (none).</summary>
	public static WebApplication Build(string[] args)
	{
		var builder = WebApplication.CreateBuilder(new WebApplicationOptions { Args = args, ContentRootPath = AppContext.BaseDirectory });
		var cfg = builder.Configuration;
		if (string.IsNullOrEmpty(cfg["urls"]))
			builder.WebHost.UseUrls("http://127.0.0.1:5080");
		var store = new Store(File.ReadAllText(cfg["Seed"] ?? Path.Combine(AppContext.BaseDirectory, "seed.json")),
			TimeSpan.FromSeconds(cfg.GetValue("TokenLifetimeSeconds", 3600))) { LogsFolder = cfg["LogsFolder"] };
		builder.Services.AddSingleton(store);

		var app = builder.Build();
		app.MapGet("/api/mobileapp/GetApiVersion", () => Results.Text(store.Settings.Str("ApiVersion"), "text/plain"));
		var api = app.MapGroup("/api/mobileapp");
		Employee.Map(api);
		Requests.Map(api);
		Reports.Map(api);
		Auth.Map(app, store);
		return app;
	}
}

/// <summary>The stand-in started in-process on a loopback port, with its store.</summary>
public sealed class PortalHost : IAsyncDisposable
{
	public WebApplication App { get; private init; }
	public string Url { get; private init; }
	public Store Store => App.Services.GetRequiredService<Store>();

	/// <summary>Port 0 picks a free port; Url then tells the one bound.</summary>
	public static async Task<PortalHost> StartAsync(string url = "http://127.0.0.1:0", params string[] args)
	{
		var app = Portal.Build(new[] { "--urls", url, "--Logging:LogLevel:Default", "Warning" }.Concat(args).ToArray());
		await app.StartAsync();
		var bound = app.Services.GetRequiredService<IServer>().Features.Get<IServerAddressesFeature>().Addresses.First();
		return new PortalHost { App = app, Url = bound.TrimEnd('/') };
	}

	public async Task StopAsync()
	{
		await App.StopAsync();
		await App.DisposeAsync();
	}

	public async ValueTask DisposeAsync() => await StopAsync();
}

/// <summary>An answer other than success: the status and the text shown to the user.</summary>
public sealed class Reject(int status, string message) : Exception(message)
{
	public int Status => status;
}

public sealed record Session(string Username, long IDDipWeb, long IDAziWeb);

/// <summary>One call of the app's API: the signed-in employee, the query and the posted body.</summary>
public sealed class Call
{
	public Store Store { get; init; }
	public HttpContext Http { get; init; }
	public Session User { get; init; }
	public JsonNode Body { get; set; }

	public string Q(string key) => Http.Request.Query.TryGetValue(key, out var v) ? v.ToString() : null;

	/// <summary>The posted object, or its "Data" when it is a wrapped request.</summary>
	public JsonObject Data => Body is JsonObject o && o["Data"] is JsonObject d ? d : Body as JsonObject ?? throw new Reject(400, "Richiesta non valida");

	public string Id => Http.Request.RouteValues["id"]?.ToString();

	/// <summary>The employee the call is about: the signed-in one; naming another is refused.</summary>
	public long Dip
	{
		get
		{
			foreach (var asked in new[] { Q("idDipWeb"), Body.Str("IDDipWeb"), (Body is JsonObject o ? o["Data"] : null).Str("IDDipWeb") })
				if (long.TryParse(asked, out var id) && id != 0 && id != User.IDDipWeb)
					throw new Reject(403, "Operazione non consentita per questo dipendente");
			return User.IDDipWeb;
		}
	}

	public long Azi => long.TryParse(Q("idAziWeb"), out var id) && id != User.IDAziWeb ? throw new Reject(403, "Operazione non consentita per questa azienda") : User.IDAziWeb;

	public DateTime Day(string key) => J.ParseDate(Q(key))?.Date ?? throw new Reject(400, "Data non valida: " + key);

	public Guid Guid(string key) => System.Guid.TryParse(Q(key), out var g) ? g : throw new Reject(400, "Identificativo non valido: " + key);

	public long Number(string key) => long.TryParse(Q(key), out var n) ? n : throw new Reject(400, "Valore non valido: " + key);
}

public static class Api
{
	public static void Get(this RouteGroupBuilder g, string name, Func<Call, object> f) => g.MapGet(name, (Delegate)((HttpContext c) => Run(c, f)));
	public static void Post(this RouteGroupBuilder g, string name, Func<Call, object> f) => g.MapPost(name, (Delegate)((HttpContext c) => Run(c, f)));
	public static void Delete(this RouteGroupBuilder g, string name, Func<Call, object> f) => g.MapDelete(name + "/{id}", (Delegate)((HttpContext c) => Run(c, f)));

	/// <summary>401 on a missing, unknown or expired bearer token; the body token is not looked at.</summary>
	static async Task<IResult> Run(HttpContext http, Func<Call, object> f)
	{
		var store = http.RequestServices.GetRequiredService<Store>();
		var header = http.Request.Headers.Authorization.ToString();
		var token = header.StartsWith("Bearer ", StringComparison.OrdinalIgnoreCase) ? store.Check(header[7..].Trim(), "access") : null;
		var user = token == null ? null : store.First("users", u => u.Is("Username", token.Username));
		if (user == null)
			return Results.Unauthorized();
		var dip = user.Long("IDDipWeb") ?? 0;
		var call = new Call { Store = store, Http = http, User = new Session(user.Str("Username"), dip, store.First("employees", e => e.Is("IDDipWeb", dip))?.Long("IDAziWeb") ?? 0) };
		try
		{
			if (HttpMethods.IsPost(http.Request.Method))
			{
				var text = await new StreamReader(http.Request.Body).ReadToEndAsync();
				call.Body = string.IsNullOrWhiteSpace(text) ? null : JsonNode.Parse(text, new JsonNodeOptions { PropertyNameCaseInsensitive = true });
			}
			var result = f(call);
			return result as IResult ?? (result == null ? Results.NotFound() : Results.Json(result, Portal.Json));
		}
		catch (JsonException)
		{
			return Results.Text("Richiesta non valida", "text/plain; charset=utf-8", statusCode: 400);
		}
		catch (Reject e)
		{
			return Results.Text(e.Message, "text/plain; charset=utf-8", statusCode: e.Status);
		}
	}

	public static JsonObject Envelope(JsonNode data, string error = null) => new()
	{
		["Error"] = error != null,
		["Message"] = error == null ? "" : "Operazione non eseguita",
		["ErrorDescription"] = error ?? "",
		["Data"] = data
	};

	/// <summary>File bytes as the app reads them: a quoted base64 string with nothing escaped.</summary>
	public static IResult Base64(string base64) => string.IsNullOrEmpty(base64) ? Results.NotFound() : Results.Text("\"" + base64 + "\"", "application/json");

	public static string Hours(long? minutes) => minutes is long m ? $"{m / 60}:{m % 60:00}" : "";
}
