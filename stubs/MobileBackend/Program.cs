// Replacement for MeldaRa's Azure mobile backend, which cannot be had here: an ASP.NET Core server on
// 127.0.0.1 (port from --urls) with the tables the app uses, in memory and seeded from seed.json
// beside it, and the logic the app expects of its backend: sign-in and registration through
// POST /tables/Account, /api/userapi (getConfirmUsername, getemail, encodeStr) and the
// reset-password request, which is logged as the mail it would send. Tables answer GET (all rows or
// one), POST (a new id), PATCH (merge) and DELETE; the app's client filters and pages the rows itself,
// so an Account row read holds the stored (encoded) password that the change-password and delete
// lookups compare; the answers to sign-in and registration hold none. The service's web pages that
// buffs and news link to are in wwwroot/pages.
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using System.Text.Json;
using System.Text.Json.Nodes;

var builder = WebApplication.CreateBuilder(args);
builder.Logging.ClearProviders();
var app = builder.Build();

var store = new Store(Path.Combine(AppContext.BaseDirectory, "seed.json"));
app.UseStaticFiles(new StaticFileOptions { FileProvider = new Microsoft.Extensions.FileProviders.PhysicalFileProvider(Path.Combine(AppContext.BaseDirectory, "wwwroot")) });

app.Use(async (context, next) =>
{
	await next();
	Console.WriteLine($"{DateTime.Now:HH:mm:ss} {context.Request.Method} {context.Request.Path}{context.Request.QueryString} -> {context.Response.StatusCode}");
});

string Self(HttpContext context) => $"{context.Request.Scheme}://{context.Request.Host}";

IResult Json(JsonNode node, int status = 200) =>
	Results.Content(node.ToJsonString(), "application/json", Encoding.UTF8, status);

async Task<JsonObject> ReadObject(HttpRequest request)
{
	using var reader = new StreamReader(request.Body);
	return JsonNode.Parse(await reader.ReadToEndAsync()).AsObject();
}

app.MapGet("/tables/{table}", (string table, HttpContext context) =>
	Json(new JsonArray(store.All(table).Select(row => (JsonNode)Store.Answer(table, row, Self(context))).ToArray())));

app.MapGet("/tables/{table}/{id}", (string table, string id, HttpContext context) =>
{
	JsonObject row = store.Find(table, id);
	return row == null ? Results.NotFound() : Json(Store.Answer(table, row, Self(context)));
});

app.MapPost("/tables/{table}", async (string table, HttpContext context) =>
{
	JsonObject body = await ReadObject(context.Request);
	if (string.Equals(table, "Account", StringComparison.OrdinalIgnoreCase))
		return Json(store.AccountPost(body));
	return Json(Store.Answer(table, store.Insert(table, body), Self(context)), 201);
});

app.MapMethods("/tables/{table}/{id}", new[] { "PATCH" }, async (string table, string id, HttpContext context) =>
{
	JsonObject row = store.Update(table, id, await ReadObject(context.Request));
	return row == null ? Results.NotFound() : Json(Store.Answer(table, row, Self(context)));
});

app.MapDelete("/tables/{table}/{id}", (string table, string id, HttpContext context) =>
{
	JsonObject row = store.Delete(table, id);
	return row == null ? Results.NotFound() : Json(Store.Answer(table, row, Self(context)));
});

// The app puts Base64 values into the query unescaped, so the query is read raw: a '+' stays a '+'.
Dictionary<string, string> RawQuery(HttpRequest request)
{
	var values = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
	foreach (string part in request.QueryString.Value?.TrimStart('?').Split('&') ?? Array.Empty<string>())
	{
		int equals = part.IndexOf('=');
		if (part.Length > 0)
			values[equals < 0 ? part : part[..equals]] = equals < 0 ? "" : Uri.UnescapeDataString(part[(equals + 1)..]);
	}
	return values;
}

string FromBase64(string value)
{
	try { return Encoding.UTF8.GetString(Convert.FromBase64String(value ?? "")); }
	catch (FormatException) { return null; }
}

app.MapGet("/api/userapi", (HttpContext context) =>
{
	var query = RawQuery(context.Request);
	if (query.ContainsKey("getConfirmUsername"))
	{
		JsonObject account = query.TryGetValue("username", out var name) ? store.FindAccount(FromBase64(name), true)
			: query.TryGetValue("email", out var email) ? store.FindAccount(FromBase64(email), false) : null;
		return Json(account != null ? new JsonObject { ["error"] = 0 } : new JsonObject { ["error"] = 1, ["msg"] = "not found" });
	}
	if (query.ContainsKey("getemail"))
	{
		JsonObject account = store.FindAccount(query.GetValueOrDefault("email"), true);
		return Json(account == null ? new JsonObject { ["error"] = 1, ["msg"] = "not found" }
			: new JsonObject { ["error"] = 0, ["email"] = Store.Text(account, "email"), ["name"] = Store.Text(account, "name"), ["id"] = Store.Text(account, "id") });
	}
	if (query.ContainsKey("encodeStr"))
		return Json(new JsonObject { ["value"] = Store.Encode(FromBase64(query.GetValueOrDefault("email")), FromBase64(query.GetValueOrDefault("p"))) });
	return Json(new JsonObject { ["error"] = 1, ["msg"] = "unknown operation" }, 400);
});

// Where the app's reset-password request goes (the ExtraLanguage row of its address points here).
app.MapGet("/online-app/reset-pwd.php", (HttpContext context) =>
{
	var query = RawQuery(context.Request);
	JsonObject account = store.Find("Account", query.GetValueOrDefault("userToken") ?? "");
	if (account == null || !string.Equals(Store.Text(account, "email"), query.GetValueOrDefault("email"), StringComparison.OrdinalIgnoreCase))
		return Json(new JsonObject { ["error"] = 1, ["msg"] = "unknown account" });
	Console.WriteLine($"reset mail to {account["email"]} for {account["name"]} (account {account["id"]}, language {query.GetValueOrDefault("lang")}): a link to choose a new password");
	return Json(new JsonObject { ["error"] = 0 });
});

Console.WriteLine("MobileBackend: the stand-in for MeldaRa's mobile backend, on " + string.Join(", ", app.Urls.DefaultIfEmpty(builder.Configuration["urls"] ?? "http://localhost:5000")));
app.Run();

/// <summary>The tables, in memory; every access holds the lock.</summary>
class Store
{
	private readonly Dictionary<string, List<JsonObject>> _Tables = new(StringComparer.OrdinalIgnoreCase);

	public Store(string seedFile)
	{
		var seed = JsonNode.Parse(File.ReadAllText(seedFile)).AsObject();
		foreach (var table in seed)
			_Tables[table.Key] = table.Value.AsArray().Select(row => Dated(row.AsObject())).ToList();
	}

	/// <summary>A value "today-N" in the seed is the date N days before the day the backend runs.</summary>
	private static JsonObject Dated(JsonObject row)
	{
		foreach (var property in row.ToList())
		{
			Match m = Regex.Match(property.Value is JsonValue v && v.TryGetValue(out string text) ? text : "", @"^today-(\d+)$");
			if (m.Success)
				row[property.Key] = DateTime.UtcNow.Date.AddDays(-int.Parse(m.Groups[1].Value)).AddHours(9).ToString("yyyy-MM-ddTHH:mm:ss.fffZ");
		}
		return row;
	}

	/// <summary>Passwords are kept as encodeStr makes them: a hash of the e-mail address and the password.</summary>
	public static string Encode(string email, string password)
	{
		byte[] hash = SHA256.HashData(Encoding.UTF8.GetBytes((email ?? "").ToLowerInvariant() + ":" + (password ?? "")));
		return Convert.ToHexString(hash).ToLowerInvariant();
	}

	/// <summary>What goes out: a copy, with this server's address for "{self}" in texts.</summary>
	public static JsonObject Answer(string table, JsonObject row, string self)
	{
		var copy = row.DeepClone().AsObject();
		foreach (var property in copy.ToList())
			if (property.Value is JsonValue v && v.TryGetValue(out string text) && text.Contains("{self}"))
				copy[property.Key] = text.Replace("{self}", self);
		return copy;
	}

	public static string Text(JsonObject row, string name)
	{
		return row[name] is JsonValue v && v.TryGetValue(out string text) ? text : null;
	}

	private List<JsonObject> Table(string table)
	{
		if (!_Tables.TryGetValue(table, out var rows))
			_Tables[table] = rows = new List<JsonObject>();
		return rows;
	}

	public List<JsonObject> All(string table) { lock (this) return Table(table).ToList(); }

	public JsonObject Find(string table, string id)
	{
		lock (this) return Table(table).FirstOrDefault(r => Text(r, "id") == id);
	}

	public JsonObject Insert(string table, JsonObject row)
	{
		lock (this)
		{
			row["id"] = Guid.NewGuid().ToString("N");
			Table(table).Add(row);
			return row;
		}
	}

	public JsonObject Update(string table, string id, JsonObject changes)
	{
		lock (this)
		{
			JsonObject row = Find(table, id);
			if (row == null)
				return null;
			foreach (var property in changes.ToList())
			{
				if (property.Key == "id")
					continue;
				// The app sends the account's password back as it read it, or null: a null keeps the stored one.
				if (property.Key == "password" && string.Equals(table, "Account", StringComparison.OrdinalIgnoreCase) && property.Value == null)
					continue;
				row[property.Key] = property.Value?.DeepClone();
			}
			return row;
		}
	}

	public JsonObject Delete(string table, string id)
	{
		lock (this)
		{
			JsonObject row = Find(table, id);
			if (row != null)
				Table(table).Remove(row);
			return row;
		}
	}

	/// <summary>The account with this username (ignoring case, when byName) or e-mail address.</summary>
	public JsonObject FindAccount(string nameOrEmail, bool byName)
	{
		if (string.IsNullOrEmpty(nameOrEmail))
			return null;
		lock (this)
			return Table("Account").FirstOrDefault(r => byName && string.Equals(Text(r, "username"), nameOrEmail, StringComparison.OrdinalIgnoreCase))
				?? Table("Account").FirstOrDefault(r => string.Equals(Text(r, "email"), nameOrEmail, StringComparison.OrdinalIgnoreCase));
	}

	/// <summary>
	/// logincount -1 registers: the username and the e-mail address must be new. logincount 1 signs
	/// in by username or e-mail address, and answers a token. Answers never hold the password.
	/// </summary>
	public JsonObject AccountPost(JsonObject body)
	{
		string username = Text(body, "username");
		string password = Text(body, "password");
		lock (this)
		{
			if (body["logincount"]?.GetValue<int>() == -1)
			{
				string email = Text(body, "email");
				if (string.IsNullOrWhiteSpace(username) || string.IsNullOrWhiteSpace(email) || string.IsNullOrEmpty(password))
					return new JsonObject { ["error"] = "username, email and password are needed" };
				if (FindAccount(username, true) != null)
					return new JsonObject { ["error"] = "username taken" };
				if (FindAccount(email, false) != null)
					return new JsonObject { ["error"] = "email taken" };
				var row = body.DeepClone().AsObject();
				row["password"] = Encode(email, password);
				row["logincount"] = 0;
				row["researchtags"] ??= "";
				row["currentbuffid"] ??= "";
				Insert("Account", row);
				var answer = row.DeepClone().AsObject();
				answer.Remove("password");
				return answer;
			}
			JsonObject account = FindAccount(username, true);
			if (account == null || Text(account, "password") != Encode(Text(account, "email"), password))
				return new JsonObject { ["error"] = "wrong username or password" };
			account["lastlogin"] = DateTime.UtcNow.ToString("yyyy-MM-ddTHH:mm:ss.fffZ");
			account["logincount"] = (account["logincount"]?.GetValue<int>() ?? 0) + 1;
			return new JsonObject { ["id"] = Text(account, "id"), ["username"] = Text(account, "username"), ["token"] = Guid.NewGuid().ToString("N") };
		}
	}
}
