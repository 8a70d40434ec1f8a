// Stand-in for the Cynovex cloud server that Cynovex Connect calls (Info.plist SERVER_URL and SUFeedURL)
// and for the fitness sites it links workouts to (Runkeeper, MapMyFitness, Strava): accounts with PINs
// "e-mailed" as console lines, the user's profile, watches with settings backups, workouts, the firmware
// catalogue and files, the desktop app's update feed, the GPS ephemeris file, and each fitness site's
// OAuth 2 sign-in, token exchange and upload API: the routes the program calls, nothing else.
// Options: --urls (default http://127.0.0.1:5080), --data FILE (state kept in that JSON file). The
// firmware catalogue (M087 2.1.0) and the app version (1.1.0) are ServerState's; a sign-in lasts 30 days.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Logging;
using CynovexServer;

var builder = WebApplication.CreateBuilder(args);
if (string.IsNullOrEmpty(builder.Configuration["urls"]))
{
    builder.WebHost.UseUrls("http://127.0.0.1:5080");
}
builder.Logging.AddFilter("Microsoft.AspNetCore", LogLevel.Warning);
var app = builder.Build();

string dataFile = app.Configuration["data"];
var state = ServerState.Current = ServerState.Load(dataFile);
var gate = state; // the lock of every change; tests that read or set the state in-process take it too
// The fitness sites: key (in paths) -> AppName, client id; the client secret is "<client id>-secret".
var sites = new Dictionary<string, (string Name, string ClientId)>
{
    ["runkeeper"] = ("Runkeeper", "cynovex-runkeeper"),
    ["mapmyfitness"] = ("Mapmyfitness", "cynovex-mapmyfitness"),
    ["strava"] = ("Strava", "cynovex-strava"),
};

IResult Error(int status, string message) => Results.Json(new { message }, statusCode: status);
void Save() => state.Save(dataFile);
string NewToken() => Convert.ToHexString(RandomNumberGenerator.GetBytes(20)).ToLowerInvariant();
string Hash(byte[] data) => Convert.ToHexString(SHA256.HashData(data)).ToLowerInvariant();
string HashText(string text) => Hash(Encoding.UTF8.GetBytes(text ?? ""));
string Base(HttpRequest r) => r.Scheme + "://" + r.Host;
Account Find(string email) => email != null && state.Accounts.TryGetValue(email.Trim().ToLowerInvariant(), out var a) ? a : null;

string Str(JsonObject o, string key)
{
    foreach (var p in o)
    {
        if (string.Equals(p.Key, key, StringComparison.OrdinalIgnoreCase) && p.Value is JsonValue v)
        {
            return v.ToString();
        }
    }
    return null;
}

async Task<byte[]> ReadBytes(HttpRequest r)
{
    using var ms = new MemoryStream();
    await r.Body.CopyToAsync(ms);
    return ms.ToArray();
}

async Task<JsonObject> Body(HttpRequest r)
{
    try
    {
        return JsonNode.Parse(await ReadBytes(r)) as JsonObject ?? new JsonObject();
    }
    catch (JsonException)
    {
        return new JsonObject();
    }
}

// The signed-in user of a call (its bearer token), or the 401 answer.
(Account, IResult) Authorize(HttpRequest r)
{
    string h = r.Headers.Authorization.ToString();
    if (!h.StartsWith("Bearer ", StringComparison.OrdinalIgnoreCase) || h.Length <= 7)
    {
        return (null, Error(401, "Not signed in: no token was sent."));
    }
    string token = h.Substring(7).Trim();
    if (!state.Sessions.TryGetValue(token, out var s) || Find(s.Email) == null)
    {
        return (null, Error(401, "The token is not known. Please sign in again."));
    }
    if (s.Expires < DateTime.UtcNow)
    {
        state.Sessions.Remove(token);
        Save();
        return (null, Error(401, "The session has expired. Please sign in again."));
    }
    return (Find(s.Email), null);
}

JsonObject Profile(Account a)
{
    var p = (JsonObject)a.Profile.DeepClone();
    p["userId"] = a.UserId;
    p["userName"] = a.UserName;
    p["email"] = a.Email;
    return p;
}

IResult SignIn(Account a, string message)
{
    string token = NewToken();
    var s = new Session { Email = a.Email.ToLowerInvariant(), Expires = DateTime.UtcNow.AddDays(30) };
    state.Sessions[token] = s;
    Save();
    return Results.Json(new { message, token, expiresAt = s.Expires, user = Profile(a) });
}

void MailPin(Account a)
{
    a.Pin = RandomNumberGenerator.GetInt32(0, 1000000).ToString("D6");
    Console.WriteLine("[mail] to " + a.Email + ": PIN " + a.Pin);
    Console.Out.Flush();
}

object WatchJson(WatchRecord w) => new { uniqueId = w.UniqueId, name = w.Name, model = w.Model, firmwareVersion = w.FirmwareVersion, hasSettingsBackup = w.SettingsBackup != null };
object WorkoutJson(Workout w) => new { id = w.Id, fileName = w.FileName };
WatchRecord FindWatch(Account a, string id) => a.Watches.FirstOrDefault(w => string.Equals(w.UniqueId, id?.Trim(), StringComparison.OrdinalIgnoreCase));

// Runs work for the signed-in user of the call (under the state lock), else answers 401.
IResult AsUser(HttpRequest r, Func<Account, IResult> work)
{
    lock (gate)
    {
        var (a, err) = Authorize(r);
        return a == null ? err : work(a);
    }
}

// Runs work for the signed-in user of the call with the call's JSON body.
async Task<IResult> AsUserWithBody(HttpRequest r, Func<Account, JsonObject, IResult> work)
{
    var b = await Body(r);
    return AsUser(r, a => work(a, b));
}

// Runs work for the account the body's "email" names (under the state lock), else answers 404.
async Task<IResult> OnAccount(HttpRequest r, Func<Account, JsonObject, IResult> work)
{
    var b = await Body(r);
    lock (gate)
    {
        return Find(Str(b, "email")) is Account a ? work(a, b) : Error(404, "No account has this e-mail address.");
    }
}

bool PinMatches(Account a, JsonObject b) => a.Pin != null && a.Pin == Str(b, "pin")?.Trim();

IResult OnWatch(HttpRequest r, string id, Func<Account, WatchRecord, IResult> work) => AsUser(r, a =>
    FindWatch(a, id) is WatchRecord w ? work(a, w) : Error(404, "The watch " + id + " is not registered to this account."));

IResult SetWatch(WatchRecord w, JsonObject b, int status)
{
    w.Name = Str(b, "name") ?? w.Name;
    w.Model = Str(b, "model") ?? w.Model;
    w.FirmwareVersion = Str(b, "firmwareVersion") ?? w.FirmwareVersion;
    Save();
    return Results.Json(WatchJson(w), statusCode: status);
}

// Generated files: an ASCII first line the receiver reads, then a payload derived from that line.
byte[] MakeFile(string header, int size)
{
    var bytes = new List<byte>(Encoding.ASCII.GetBytes(header + "\n"));
    byte[] block = SHA256.HashData(Encoding.ASCII.GetBytes(header));
    while (bytes.Count < size)
    {
        bytes.AddRange(block);
        block = SHA256.HashData(block);
    }
    return bytes.Take(size).ToArray();
}
string FirmwareName(string model) => model + "_" + state.Firmware[model] + ".bin";
byte[] FirmwareFile(string model) => MakeFile("CYNOVEX FIRMWARE " + state.Firmware[model] + "\nmodel=" + model, 4096);
object FirmwareJson(string model, HttpRequest r) => new { version = state.Firmware[model], url = Base(r) + "/firmware/" + FirmwareName(model) };

// ---------------------------------------------------------------- accounts
app.MapPost("/api/accounts", async (HttpRequest r) =>
{
    var b = await Body(r);
    string name = Str(b, "userName"), email = Str(b, "email")?.Trim(), password = Str(b, "password");
    lock (gate)
    {
        if (string.IsNullOrWhiteSpace(name) || email == null || !email.Contains('@') || string.IsNullOrEmpty(password))
        {
            return Error(400, "A user name, a valid e-mail address and a password are needed.");
        }
        var a = Find(email);
        if (a != null && a.Verified)
        {
            return Error(409, "An account with this e-mail address already exists.");
        }
        a ??= new Account { UserId = Guid.NewGuid().ToString("N"), Email = email, CreatedAt = DateTime.UtcNow };
        a.UserName = name.Trim();
        a.PasswordHash = HashText(password);
        state.Accounts[email.ToLowerInvariant()] = a;
        MailPin(a);
        Save();
        return Results.Json(new { message = "A PIN was sent to " + email + ".", email }, statusCode: 201);
    }
});

app.MapPost("/api/accounts/verify", (HttpRequest r) => OnAccount(r, (a, b) =>
{
    if (!PinMatches(a, b))
    {
        return Error(400, "The PIN is not correct.");
    }
    a.Verified = true;
    a.Pin = null;
    return SignIn(a, "The account is active.");
}));

app.MapPost("/api/sessions", (HttpRequest r) => OnAccount(r, (a, b) =>
{
    if (a.PasswordHash != HashText(Str(b, "password")))
    {
        return Error(401, "The password is not correct.");
    }
    if (!a.Verified)
    {
        return Error(403, "The account is not verified yet. Enter the PIN that was e-mailed.");
    }
    return SignIn(a, "Signed in.");
}));

app.MapDelete("/api/sessions", (HttpRequest r) => AsUser(r, a =>
{
    state.Sessions.Remove(r.Headers.Authorization.ToString().Substring(7).Trim());
    Save();
    return Results.Json(new { message = "Signed out." });
}));

app.MapPost("/api/password/forgot", (HttpRequest r) => OnAccount(r, (a, b) =>
{
    MailPin(a);
    Save();
    return Results.Json(new { message = "A PIN was sent to " + a.Email + "." });
}));

app.MapPost("/api/password/verify-pin", (HttpRequest r) => OnAccount(r, (a, b) =>
    PinMatches(a, b) ? Results.Json(new { message = "The PIN is correct." }) : Error(400, "The PIN is not correct.")));

app.MapPost("/api/password/reset", (HttpRequest r) => OnAccount(r, (a, b) =>
{
    if (!PinMatches(a, b))
    {
        return Error(400, "The PIN is not correct.");
    }
    if (string.IsNullOrEmpty(Str(b, "password")))
    {
        return Error(400, "A new password is needed.");
    }
    a.PasswordHash = HashText(Str(b, "password"));
    a.Pin = null;
    a.Verified = true;
    return SignIn(a, "The password was changed.");
}));

app.MapPut("/api/password", (HttpRequest r) => AsUserWithBody(r, (a, b) =>
{
    if (a.PasswordHash != HashText(Str(b, "currentPassword")))
    {
        return Error(400, "The current password is not correct.");
    }
    if (string.IsNullOrEmpty(Str(b, "newPassword")))
    {
        return Error(400, "A new password is needed.");
    }
    a.PasswordHash = HashText(Str(b, "newPassword"));
    Save();
    return Results.Json(new { message = "The password was changed." });
}));

// ---------------------------------------------------------------- profile and settings
app.MapPut("/api/profile", (HttpRequest r) => AsUserWithBody(r, (a, b) =>
{
    foreach (var p in b)
    {
        if (string.Equals(p.Key, "userName", StringComparison.OrdinalIgnoreCase))
        {
            a.UserName = p.Value?.ToString() ?? a.UserName;
        }
        else if (!string.Equals(p.Key, "email", StringComparison.OrdinalIgnoreCase) && !string.Equals(p.Key, "userId", StringComparison.OrdinalIgnoreCase))
        {
            a.Profile[p.Key] = p.Value?.DeepClone();
        }
    }
    Save();
    return Results.Json(Profile(a));
}));

// ---------------------------------------------------------------- watches
app.MapGet("/api/watches", (HttpRequest r) => AsUser(r, a => Results.Json(a.Watches.Select(WatchJson))));

app.MapPost("/api/watches", (HttpRequest r) => AsUserWithBody(r, (a, b) =>
{
    string id = Str(b, "uniqueId");
    if (string.IsNullOrWhiteSpace(id))
    {
        return Error(400, "The watch's unique id is needed.");
    }
    var w = FindWatch(a, id);
    bool isNew = w == null;
    if (isNew)
    {
        w = new WatchRecord { UniqueId = id.Trim() };
        a.Watches.Add(w);
    }
    return SetWatch(w, b, isNew ? 201 : 200);
}));

app.MapPut("/api/watches/{id}", async (HttpRequest r, string id) =>
{
    var b = await Body(r);
    return OnWatch(r, id, (a, w) => SetWatch(w, b, 200));
});

app.MapDelete("/api/watches/{id}", (HttpRequest r, string id) => OnWatch(r, id, (a, w) =>
{
    a.Watches.Remove(w);
    state.Workouts.RemoveAll(x => x.Email == a.Email.ToLowerInvariant() && x.WatchUniqueId == w.UniqueId);
    Save();
    return Results.Json(new { message = "The watch was removed." });
}));

app.MapPut("/api/watches/{id}/settings", async (HttpRequest r, string id) =>
{
    byte[] data = await ReadBytes(r);
    return OnWatch(r, id, (a, w) =>
    {
        if (data.Length == 0)
        {
            return Error(400, "The settings file is empty.");
        }
        w.SettingsBackup = data;
        Save();
        return Results.Json(new { uniqueId = w.UniqueId, size = data.Length });
    });
});

app.MapGet("/api/watches/{id}/settings", (HttpRequest r, string id) => OnWatch(r, id, (a, w) =>
    w.SettingsBackup == null ? Error(404, "No settings backup of this watch.") : Results.Bytes(w.SettingsBackup, "application/octet-stream")));

// ---------------------------------------------------------------- workouts
app.MapPost("/api/workouts", (HttpRequest r) => AsUserWithBody(r, (a, b) =>
{
    string watchId = Str(b, "watchUniqueId"), fileName = Str(b, "fileName");
    byte[] data;
    try
    {
        data = Convert.FromBase64String(Str(b, "data") ?? "");
    }
    catch (FormatException)
    {
        return Error(400, "\"data\" must be the FIT file in base64.");
    }
    if (string.IsNullOrEmpty(watchId) || string.IsNullOrEmpty(fileName) || data.Length == 0)
    {
        return Error(400, "watchUniqueId, fileName and data (the FIT file in base64) are needed.");
    }
    var w = FindWatch(a, watchId);
    if (w == null)
    {
        return Error(404, "The watch " + watchId + " is not registered to this account.");
    }
    string owner = a.Email.ToLowerInvariant();
    var old = state.Workouts.FirstOrDefault(o => o.Email == owner && o.WatchUniqueId == w.UniqueId && string.Equals(o.FileName, fileName, StringComparison.OrdinalIgnoreCase));
    if (old != null)
    {
        return Results.Json(WorkoutJson(old));
    }
    var wo = new Workout { Id = state.NextId++, Email = owner, WatchUniqueId = w.UniqueId, FileName = fileName, Data = data };
    state.Workouts.Add(wo);
    Save();
    return Results.Json(WorkoutJson(wo), statusCode: 201);
}));

app.MapGet("/api/workouts", (HttpRequest r, string watch) => string.IsNullOrEmpty(watch) ? Error(400, "A watch is needed.") : AsUser(r, a => Results.Json(state.Workouts
    .Where(x => x.Email == a.Email.ToLowerInvariant() && string.Equals(x.WatchUniqueId, watch, StringComparison.OrdinalIgnoreCase))
    .Select(WorkoutJson))));

IResult OnWorkout(HttpRequest r, int id, Func<Workout, IResult> work) => AsUser(r, a =>
    state.Workouts.FirstOrDefault(x => x.Id == id && x.Email == a.Email.ToLowerInvariant()) is Workout wo ? work(wo) : Error(404, "No workout " + id + "."));

app.MapGet("/api/workouts/{id:int}/file", (HttpRequest r, int id) => OnWorkout(r, id, wo => Results.File(wo.Data, "application/octet-stream", wo.FileName)));

app.MapDelete("/api/workouts/{id:int}", (HttpRequest r, int id) => OnWorkout(r, id, wo =>
{
    state.Workouts.Remove(wo);
    Save();
    return Results.Json(new { message = "The workout was deleted." });
}));

// ---------------------------------------------------------------- firmware, app update, GPS ephemeris
app.MapGet("/api/firmware/{model}", (HttpRequest r, string model) =>
{
    lock (gate)
    {
        string m = state.Firmware.Keys.FirstOrDefault(k => string.Equals(k, model, StringComparison.OrdinalIgnoreCase));
        return m == null ? Error(404, "No firmware for the model " + model + ".") : Results.Json(FirmwareJson(m, r));
    }
});

app.MapGet("/firmware/{file}", (string file) =>
{
    lock (gate)
    {
        string m = state.Firmware.Keys.FirstOrDefault(k => string.Equals(FirmwareName(k), file, StringComparison.OrdinalIgnoreCase));
        return m == null ? Error(404, "No firmware file " + file + ".") : Results.File(FirmwareFile(m), "application/octet-stream", FirmwareName(m));
    }
});

app.MapGet("/appcast.xml", (HttpRequest r) =>
{
    lock (gate)
    {
        string v = state.AppVersion;
        string xml = "<?xml version=\"1.0\" encoding=\"utf-8\"?>\n"
            + "<rss version=\"2.0\" xmlns:sparkle=\"http://www.andymatuschak.org/xml-namespaces/sparkle\">\n"
            + "  <channel>\n    <item>\n"
            + "      <sparkle:version>" + v + "</sparkle:version>\n"
            + "    </item>\n  </channel>\n</rss>\n";
        return Results.Content(xml, "application/rss+xml");
    }
});

app.MapGet("/gps/ephemeris", () =>
{
    return Results.File(MakeFile("CYNOVEX EPHEMERIS " + DateTime.UtcNow.ToString("yyyy-MM-dd") + "\nvalid-days=7", 1024), "application/octet-stream", "EPHEMERIS.BIN");
});

// ---------------------------------------------------------------- fitness sites
app.MapGet("/oauth/{site}/authorize", (HttpRequest r, string site) =>
{
    string key = site.ToLowerInvariant();
    lock (gate)
    {
        if (!sites.TryGetValue(key, out var s))
        {
            return Error(404, "No fitness site " + site + ".");
        }
        if (r.Query["client_id"] != s.ClientId)
        {
            return Error(400, "The client_id is not known to " + s.Name + ".");
        }
        string code = NewToken().Substring(0, 24);
        state.SiteGrants[code] = new SiteGrant { Kind = "code", Site = key };
        Save();
        // No sign-in or consent page is shown, and neither redirect_uri nor state is used: the
        // code always goes to this server's /done page with no state. OAuth 2 instead sends the
        // user agent to the client's redirect_uri and echoes state back.
        return Results.Redirect(Base(r) + "/oauth/" + key + "/done?code=" + code);
    }
});

app.MapGet("/oauth/{site}/done", () => Results.Content("<html><body><h1>Authorized</h1><p>You can close this window.</p></body></html>", "text/html"));

app.MapPost("/oauth/{site}/token", async (HttpRequest r, string site) =>
{
    var p = r.HasFormContentType ? await r.ReadFormAsync() : FormCollection.Empty;
    string key = site.ToLowerInvariant();
    lock (gate)
    {
        if (!sites.TryGetValue(key, out var s))
        {
            return Error(404, "No fitness site " + site + ".");
        }
        if (p["client_id"] != s.ClientId || p["client_secret"] != s.ClientId + "-secret")
        {
            return Results.Json(new { message = "The client id or secret is not correct.", error = "invalid_client" }, statusCode: 401);
        }
        // grant_type is never read, and any unused code issued for this site is accepted, whereas
        // OAuth 2 requires grant_type=authorization_code at the token endpoint.
        string code = p["code"].ToString();
        if (!state.SiteGrants.TryGetValue(code, out var g) || g.Kind != "code" || g.Site != key)
        {
            return Results.Json(new { message = "The authorization code is not valid.", error = "invalid_grant" }, statusCode: 400);
        }
        state.SiteGrants.Remove(code);
        string token = NewToken();
        state.SiteGrants[token] = new SiteGrant { Kind = "access", Site = key };
        Save();
        return Results.Json(new { access_token = token, token_type = "Bearer" });
    }
});

// A site's access token: "Authorization: Bearer T".
bool SiteAuthorized(HttpRequest r, string key)
{
    string h = r.Headers.Authorization.ToString();
    return h.StartsWith("Bearer ", StringComparison.OrdinalIgnoreCase) && state.SiteGrants.TryGetValue(h.Substring(7).Trim(), out var g) && g.Kind == "access" && g.Site == key;
}

SiteUpload AddUpload(string site, byte[] data)
{
    var u = new SiteUpload { Id = state.NextId++, Site = site, Sha256 = Hash(data) };
    state.SiteUploads.Add(u);
    Save();
    return u;
}

JsonNode ParseJson(byte[] data)
{
    try
    {
        return JsonNode.Parse(data);
    }
    catch (JsonException)
    {
        return null;
    }
}

// A fitness site's JSON upload: the site's access token, the site's own check (null when it passes), a JSON body.
async Task<IResult> JsonUpload(HttpRequest r, string key, string name, Func<IResult> check, Func<SiteUpload, IResult> answer)
{
    byte[] data = await ReadBytes(r);
    lock (gate)
    {
        if (!SiteAuthorized(r, key))
        {
            return Error(401, "The " + name + " access token is not valid.");
        }
        var body = ParseJson(data);
        return check() ?? (body == null ? Error(400, "The body is not JSON.") : answer(AddUpload(key, data)));
    }
}

app.MapPost("/sites/runkeeper/upload", (HttpRequest r) => JsonUpload(r, "runkeeper", "Runkeeper",
    () => (r.ContentType ?? "").StartsWith("application/vnd.com.runkeeper.NewFitnessActivity+json", StringComparison.OrdinalIgnoreCase) ? null : Error(415, "The body must be application/vnd.com.runkeeper.NewFitnessActivity+json."),
    u => Results.Created("/fitnessActivities/" + u.Id, null)));

app.MapPost("/sites/mapmyfitness/upload", (HttpRequest r) => JsonUpload(r, "mapmyfitness", "MapMyFitness",
    () => r.Headers["Api-Key"].ToString() == sites["mapmyfitness"].ClientId ? null : Error(403, "The Api-Key header must be the client id."),
    u => Results.Json(new { id = u.Id, message = "The workout was created." }, statusCode: 201)));

// Strava answers always carry "error" (null on success; "... duplicate of activity N" for a file it holds).
// Served at TIConstants.strava_api (/strava/uploads).
app.MapPost("/strava/uploads", async (HttpRequest r) =>
{
    IFormFile file = r.HasFormContentType ? (await r.ReadFormAsync()).Files["file"] : null;
    byte[] data = null;
    if (file != null)
    {
        using var ms = new MemoryStream();
        await file.CopyToAsync(ms);
        data = ms.ToArray();
    }
    lock (gate)
    {
        if (!SiteAuthorized(r, "strava"))
        {
            return Results.Json(new { error = "The Strava access token is not valid." }, statusCode: 401);
        }
        if (data == null || data.Length == 0)
        {
            return Results.Json(new { error = "A multipart \"file\" part is needed." }, statusCode: 400);
        }
        string sha = Hash(data);
        var dup = state.SiteUploads.FirstOrDefault(u => u.Site == "strava" && u.Sha256 == sha);
        if (dup != null)
        {
            return Results.Json(new { error = file.FileName + " duplicate of activity " + dup.Id }, statusCode: 409);
        }
        AddUpload("strava", data);
        return Results.Json(new { error = (string)null }, statusCode: 201);
    }
});

// ---------------------------------------------------------------- legal pages the app links to
app.MapGet("/legal/{doc}", (string doc) => doc switch
{
    "privacy" => Results.Content("<html><body><h1>Cynovex Privacy Policy</h1><p>Your account, watch settings and workouts are kept to run Cynovex Connect and are never sold.</p></body></html>", "text/html"),
    "eula" => Results.Content("<html><body><h1>Cynovex Connect End User License Agreement</h1><p>Cynovex Connect is licensed, not sold, for use with Cynovex watches.</p></body></html>", "text/html"),
    "help" => Results.Content("<html><body><h1>Cynovex Connect Help</h1><p>Connect your watch with its USB cable to read its workouts and change its settings.</p></body></html>", "text/html"),
    _ => Error(404, "No such page."),
});

app.MapFallback(() => Error(404, "No such endpoint."));

Console.WriteLine("Cynovex server stand-in: firmware " + string.Join(", ", state.Firmware.Select(f => f.Key + " " + f.Value)) + ", app " + state.AppVersion + (string.IsNullOrEmpty(dataFile) ? "" : ", data " + dataFile));
app.Run();
