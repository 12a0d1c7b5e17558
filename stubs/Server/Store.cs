// Stands in for the portal's database: named sets of JSON records seeded from seed.json, plus the
// tokens it has issued.
using System.Globalization;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;

namespace PortalStandIn;

public sealed class Token
{
	public string Value { get; init; }
	public string Kind { get; init; }
	public string Username { get; init; }
	public DateTime Expires { get; set; }
}

public sealed class Store
{
	readonly object _gate = new();
	readonly Dictionary<string, List<JsonObject>> _sets = new(StringComparer.OrdinalIgnoreCase);
	readonly Dictionary<string, Token> _tokens = new();
	long _lastId;

	public JsonObject Settings { get; }
	public TimeSpan TokenLifetime { get; set; }
	public string LogsFolder { get; set; }

	/// <summary>Seed strings "today", "today+N", "today-N" (optionally followed by "THH:mm") become dates relative to the day the store is loaded.</summary>
	public Store(string seedJson, TimeSpan tokenLifetime)
	{
		TokenLifetime = tokenLifetime;
		var root = JsonNode.Parse(seedJson).AsObject();
		Settings = (JsonObject)Resolve(root["settings"] ?? new JsonObject());
		foreach (var (name, value) in root)
			if (value is JsonArray items)
				_sets[name] = items.Select(i => (JsonObject)Resolve(i.DeepClone())).ToList();
	}

	static readonly Regex Relative = new(@"^today(?<d>[+-]\d+)?(?:T(?<t>\d{2}:\d{2}))?$");

	static JsonNode Resolve(JsonNode node)
	{
		switch (node)
		{
			case JsonObject o:
				foreach (var key in o.Select(p => p.Key).ToList())
					if (o[key] != null) o[key] = Resolve(o[key].DeepClone());
				return o;
			case JsonArray a:
				for (int i = 0; i < a.Count; i++)
					if (a[i] != null) a[i] = Resolve(a[i].DeepClone());
				return a;
			case JsonValue v when v.GetValueKind() == JsonValueKind.String && Relative.Match(v.GetValue<string>()) is { Success: true } m:
				var day = DateTime.Today.AddDays(m.Groups["d"].Success ? int.Parse(m.Groups["d"].Value) : 0);
				if (m.Groups["t"].Success) day = day.Add(TimeSpan.Parse(m.Groups["t"].Value, CultureInfo.InvariantCulture));
				return J.Iso(day);
			default:
				return node;
		}
	}

	List<JsonObject> Set(string name) => _sets.TryGetValue(name, out var s) ? s : _sets[name] = new List<JsonObject>();

	/// <summary>Copies of the records of a set that satisfy the condition.</summary>
	public List<JsonObject> Find(string set, Func<JsonObject, bool> where = null)
	{
		lock (_gate) return Set(set).Where(where ?? (_ => true)).Select(o => (JsonObject)o.DeepClone()).ToList();
	}

	public JsonObject First(string set, Func<JsonObject, bool> where)
	{
		lock (_gate) return (JsonObject)Set(set).FirstOrDefault(where)?.DeepClone();
	}

	public void Add(string set, JsonObject item)
	{
		lock (_gate) Set(set).Add((JsonObject)item.DeepClone());
	}

	public int Remove(string set, Func<JsonObject, bool> where)
	{
		lock (_gate) return Set(set).RemoveAll(o => where(o));
	}

	public int Update(string set, Func<JsonObject, bool> where, Action<JsonObject> change)
	{
		lock (_gate)
		{
			var hits = Set(set).Where(where).ToList();
			hits.ForEach(change);
			return hits.Count;
		}
	}

	/// <summary>A number above every number the set holds under the key and above every one given before.</summary>
	public long NextId(string set, string key)
	{
		lock (_gate) return _lastId = Math.Max(_lastId, Set(set).Select(o => o.Long(key) ?? 0).DefaultIfEmpty(0).Max()) + 1;
	}

	public Token Issue(string kind, string username, TimeSpan life)
	{
		var token = new Token { Value = Convert.ToHexString(Guid.NewGuid().ToByteArray()) + Convert.ToHexString(Guid.NewGuid().ToByteArray()), Kind = kind, Username = username, Expires = DateTime.UtcNow + life };
		lock (_gate) _tokens[token.Value] = token;
		return token;
	}

	/// <summary>The token if it was issued with this kind and (unless allowExpired) has not expired; consume removes it.</summary>
	public Token Check(string value, string kind, bool consume = false, bool allowExpired = false)
	{
		lock (_gate)
		{
			if (value == null || !_tokens.TryGetValue(value, out var t) || t.Kind != kind || (!allowExpired && t.Expires <= DateTime.UtcNow))
				return null;
			if (consume) _tokens.Remove(value);
			return t;
		}
	}

	/// <summary>Makes every access token issued so far expired, as if its lifetime had passed.</summary>
	public void ExpireTokens()
	{
		lock (_gate)
			foreach (var t in _tokens.Values.Where(t => t.Kind == "access"))
				t.Expires = DateTime.UtcNow.AddSeconds(-1);
	}
}

/// <summary>Reading and writing the fields of JSON records.</summary>
public static class J
{
	public static string Iso(DateTime d) => d.ToString("yyyy-MM-dd'T'HH:mm:ss", CultureInfo.InvariantCulture);

	public static string Str(this JsonNode n, string key)
	{
		var v = n is JsonObject o ? o[key] : null;
		return v == null ? null : v.GetValueKind() == JsonValueKind.String ? v.GetValue<string>() : v.ToJsonString();
	}

	public static long? Long(this JsonNode n, string key) => long.TryParse(n.Str(key), NumberStyles.Any, CultureInfo.InvariantCulture, out var v) ? v : null;

	public static decimal? Dec(this JsonNode n, string key) => decimal.TryParse(n.Str(key), NumberStyles.Any, CultureInfo.InvariantCulture, out var v) ? v : null;

	public static bool Bool(this JsonNode n, string key) => n.Str(key) is "true" or "1";

	public static DateTime? Date(this JsonNode n, string key) => ParseDate(n.Str(key));

	public static bool Is(this JsonNode n, string key, object value) => string.Equals(n.Str(key), Convert.ToString(value, CultureInfo.InvariantCulture), StringComparison.OrdinalIgnoreCase);

	public static JsonObject Without(this JsonObject o, params string[] keys)
	{
		foreach (var k in keys) o.Remove(k);
		return o;
	}

	public static JsonArray Array(IEnumerable<JsonNode> items) => new(items.ToArray());

	static readonly Regex IsoDate = new(@"^(\d{4})-(\d{1,2})-(\d{1,2})(?:[T ](\d{1,2})[:.](\d{2})(?:[:.](\d{2}))?)?");
	static readonly Regex SlashDate = new(@"^(\d{1,2})[/.-](\d{1,2})[/.-](\d{4})(?:\s+(\d{1,2})[:.](\d{2})(?:[:.](\d{2}))?\s*([AaPp][Mm])?)?");

	/// <summary>
	/// Dates as the app writes them: ISO (the clock as written, offset ignored), or a culture's
	/// day/month/year (month first when the first number cannot be a day's month partner, or when
	/// the text carries AM/PM).
	/// </summary>
	public static DateTime? ParseDate(string s)
	{
		if (string.IsNullOrWhiteSpace(s)) return null;
		s = s.Trim().Trim('"');
		int N(Group g) => g.Success ? int.Parse(g.Value) : 0;
		var m = IsoDate.Match(s);
		if (m.Success)
			return Make(N(m.Groups[1]), N(m.Groups[2]), N(m.Groups[3]), N(m.Groups[4]), N(m.Groups[5]), N(m.Groups[6]));
		m = SlashDate.Match(s);
		if (!m.Success) return null;
		int a = N(m.Groups[1]), b = N(m.Groups[2]), h = N(m.Groups[4]);
		bool monthFirst = b > 12 || (a <= 12 && m.Groups[7].Success);
		if (m.Groups[7].Success) h = h % 12 + (char.ToUpper(m.Groups[7].Value[0]) == 'P' ? 12 : 0);
		return Make(N(m.Groups[3]), monthFirst ? a : b, monthFirst ? b : a, h, N(m.Groups[5]), N(m.Groups[6]));
	}

	static DateTime? Make(int y, int mo, int d, int h, int mi, int s)
	{
		try { return new DateTime(y, mo, d, h % 24, mi, s); } catch (ArgumentOutOfRangeException) { return null; }
	}
}
