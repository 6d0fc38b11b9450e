// PortalApi: the stand-in for the agent-portal API (the server behind TelraNo.AbstractRestService and the bank
// account validation that BankPage calls), written for this project so the app can run against a local server.
//
// Its own store: seed.json (the roster of agents: agent code, names, last 4 SSN, date of birth, zip, company,
// states, categories; LastUpdateDate, LastReleaseDate; the banners' links) and banners/ beside it, read-only;
// runtime state (registered users, issued session keys, the last policy number, submitted policies) in
// state.json under the data folder, whose wwwroot/ is served statically (wwwroot/pdf holds the policy PDFs).
//
// Environment: PORTALAPI_DATA (data folder; default <temp>/PortalApi), PORTALAPI_SEED (seed file; default the
// seed.json copied beside the program), PORTALAPI_CONFIG_DB (the configuration database handed out for sync,
// e.g. prodcfg.db3). Address: --urls or ASPNETCORE_URLS; default http://127.0.0.1:5070.
//
// JSON names are written as the client's classes declare them (no camel-casing): the client reads with
// Newtonsoft.
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;
using Microsoft.Extensions.FileProviders;

var builder = WebApplication.CreateBuilder(args);
if (string.IsNullOrEmpty(builder.Configuration["urls"]))
    builder.WebHost.UseUrls("http://127.0.0.1:5070");
builder.Services.ConfigureHttpJsonOptions(o =>
{
    o.SerializerOptions.PropertyNamingPolicy = null;
    o.SerializerOptions.PropertyNameCaseInsensitive = true;
});

string Env(string name) => string.IsNullOrEmpty(Environment.GetEnvironmentVariable(name)) ? null : Environment.GetEnvironmentVariable(name);
var seedPath = Path.GetFullPath(Env("PORTALAPI_SEED") ?? Path.Combine(AppContext.BaseDirectory, "seed.json"));
var bannerDir = Path.Combine(Path.GetDirectoryName(seedPath), "banners");
var dataDir = Path.GetFullPath(Env("PORTALAPI_DATA") ?? Path.Combine(Path.GetTempPath(), "PortalApi"));
var configDb = Env("PORTALAPI_CONFIG_DB");
var pdfDir = Path.Combine(dataDir, "wwwroot", "pdf");
var statePath = Path.Combine(dataDir, "state.json");
Directory.CreateDirectory(pdfDir);

var fileJson = new JsonSerializerOptions
{
    PropertyNameCaseInsensitive = true, WriteIndented = true,
    Encoder = System.Text.Encodings.Web.JavaScriptEncoder.UnsafeRelaxedJsonEscaping   // readable state.json
};
var seed = JsonSerializer.Deserialize<Seed>(File.ReadAllText(seedPath), fileJson);
var state = File.Exists(statePath) ? JsonSerializer.Deserialize<State>(File.ReadAllText(statePath), fileJson) : new State();
var gate = new object();   // one lock around every use of state

void Save()
{
    File.WriteAllText(statePath + ".tmp", JsonSerializer.Serialize(state, fileJson));
    File.Move(statePath + ".tmp", statePath, true);
}

Agent AgentByCode(string code) =>
    seed.Agents.FirstOrDefault(a => string.Equals(a.AgentCode, code?.Trim(), StringComparison.OrdinalIgnoreCase));
User UserByName(string name) =>
    state.Users.FirstOrDefault(u => string.Equals(u.UserName, name?.Trim(), StringComparison.OrdinalIgnoreCase));
bool SameText(string a, string b) => string.Equals(a?.Trim(), b?.Trim(), StringComparison.OrdinalIgnoreCase);
// Agent number (or the agent found by other means) and date of birth: sign-up, change password and forgot
// user name ask no SSN (the app sends "1111" for it), so only Forgot Agent Number checks the last 4 SSN.
bool Identity(Agent a, DateTimeOffset dob) =>
    a != null && a.DOB.Date == dob.DateTime.Date;
string NextPolicyNumber() => "DR" + (++state.LastPolicyNumber).ToString("D7");

var app = builder.Build();
app.UseStaticFiles(new StaticFileOptions { FileProvider = new PhysicalFileProvider(Path.Combine(dataDir, "wwwroot")) });

// The online check: exactly 200.
app.MapGet("/", () => Results.Text("PortalApi"));

app.MapPost("/api/Membership/Authorize", (AuthRequest req) =>
{
    lock (gate)
    {
        var user = UserByName(req.UserName);
        if (user == null || user.PasswordHash != Hash(user.PasswordSalt, req.Password ?? ""))
            return new AuthResponse { Success = false, ExceptionMessage = "The username or password you entered is incorrect." };
        var agent = AgentByCode(user.AgentCode);
        if (!state.SessionKeys.TryGetValue(agent.AgentCode, out var keys))
            state.SessionKeys[agent.AgentCode] = keys = new List<string>();
        // The app keeps its saved quotes encrypted under the session key, so an agent gets the
        // same key at every login.
        if (keys.Count == 0)
            keys.Add(Convert.ToHexString(RandomNumberGenerator.GetBytes(16)));
        var key = keys[0];
        Save();
        var lastUpdate = seed.LastUpdateDate;
        if (configDb != null && File.Exists(configDb))
        {
            var written = File.GetLastWriteTime(configDb);
            written = DateTime.SpecifyKind(written.AddTicks(-(written.Ticks % TimeSpan.TicksPerSecond)), DateTimeKind.Unspecified);
            if (written > lastUpdate) lastUpdate = written;
        }
        return new AuthResponse
        {
            Success = true, phone = agent.Phone, AgentCode = agent.AgentCode, AgentID = agent.AgentID, SessionKey = key,
            AuthCode = "", KeyIdentifier = 0, DisplayName = agent.FirstName + " " + agent.LastName,
            FirstName = agent.FirstName, LastName = agent.LastName, AgentStates = agent.States,
            AgentCategories = agent.Categories, LastUpdateDate = lastUpdate, LastReleaseDate = seed.LastReleaseDate
        };
    }
});

app.MapPost("/api/Membership/Register", (RegisterRequest r) =>
{
    // The client sends '#' and '&' as "|N|" and "|A|".
    string U(string s) => s?.Replace("|N|", "#").Replace("|A|", "&");
    r.apiKey = U(r.apiKey); r.AgentNumber = U(r.AgentNumber); r.FirstName = U(r.FirstName); r.LastName = U(r.LastName);
    r.L4SSN = U(r.L4SSN); r.UserName = U(r.UserName); r.PW = U(r.PW); r.zip = U(r.zip); r.CompanyCode = U(r.CompanyCode);
    lock (gate)
    {
        var a = AgentByCode(r.AgentNumber);
        if (!Identity(a, r.DOB)
            || (!string.IsNullOrWhiteSpace(r.FirstName) && !SameText(a.FirstName, r.FirstName))
            || (!string.IsNullOrWhiteSpace(r.LastName) && !SameText(a.LastName, r.LastName)))
            return Fail("Error: The agent number and date of birth do not match our records.");
        if (string.IsNullOrWhiteSpace(r.UserName) || string.IsNullOrEmpty(r.PW))
            return Fail("Error: User Name and Password are required.");
        if (state.Users.Any(u => u.AgentCode == a.AgentCode))
            return Fail("Error: Agent " + a.AgentCode + " is already registered. Use Forgot Username or Forgot Password.");
        if (UserByName(r.UserName) != null)
            return Fail("Error: The user name " + r.UserName.Trim() + " is already taken.");
        var salt = Convert.ToHexString(RandomNumberGenerator.GetBytes(8));
        state.Users.Add(new User { AgentCode = a.AgentCode, UserName = r.UserName.Trim(), PasswordSalt = salt, PasswordHash = Hash(salt, r.PW) });
        Save();
        return new ApiResponse { Success = true };
    }
});

app.MapPost("/api/Membership/ChangePW", (ChangePWRequest r) =>
{
    lock (gate)
    {
        var a = AgentByCode(r.AgentNumber);
        if (!Identity(a, r.DOB))
            return Fail("Error: The agent number and date of birth do not match our records.");
        var user = state.Users.FirstOrDefault(u => u.AgentCode == a.AgentCode);
        if (user == null)
            return Fail("Error: Agent " + a.AgentCode + " is not registered. Use Sign Up Now.");
        if (!SameText(user.UserName, r.UserName))
            return Fail("Error: The user name does not belong to that agent number.");
        if (string.IsNullOrEmpty(r.PW))
            return Fail("Error: A new password is required.");
        user.PasswordSalt = Convert.ToHexString(RandomNumberGenerator.GetBytes(8));
        user.PasswordHash = Hash(user.PasswordSalt, r.PW);
        Save();
        return new ApiResponse { Success = true };
    }
});

// The client shows ExceptionMessage; it treats text containing "Error: " or "could not find" as a failure.
app.MapPost("/api/Membership/GetUserName", (RegisterRequest r) =>
{
    lock (gate)
    {
        var a = AgentByCode(r.AgentNumber);
        var user = Identity(a, r.DOB) ? state.Users.FirstOrDefault(u => u.AgentCode == a.AgentCode) : null;
        return user == null
            ? Fail("Error: We could not find a registered user for that agent number and date of birth.")
            : new ApiResponse { Success = true, ExceptionMessage = user.UserName };
    }
});

app.MapPost("/api/Membership/GetAgentCode", (RegisterRequest r) =>
{
    var a = seed.Agents.FirstOrDefault(x => SameText(x.LastName, r.LastName) && x.L4SSN == r.L4SSN?.Trim() && Identity(x, r.DOB)
                                            && SameText(x.Zip, r.zip) && SameText(x.CompanyCode, r.CompanyCode));
    return a == null
        ? Fail("Error: We could not find an agent matching that information.")
        : new ApiResponse { Success = true, ExceptionMessage = a.AgentCode };
});

// Banners from the files in banners/: image_type is the file name without its extension, image_link the
// seed's link for that name ("#" for none).
app.MapGet("/api/Banner/GetBanners", (string company = null) =>
    Directory.Exists(bannerDir)
        ? Directory.GetFiles(bannerDir).Order()
            .Where(f => new[] { ".png", ".jpg", ".jpeg", ".gif" }.Contains(Path.GetExtension(f).ToLowerInvariant()))
            .Select(f => new BannerResponse
            {
                Success = true, image_type = Path.GetFileNameWithoutExtension(f), file_image = File.ReadAllBytes(f),
                image_link = seed.BannerLinks.GetValueOrDefault(Path.GetFileNameWithoutExtension(f), "#"), agent_prefix = ""
            }).ToList()
        : new List<BannerResponse>());

// The configuration database for sync (no endpoint is named in the client).
app.MapMethods("/api/Sync/GetConfiguration", new[] { "GET", "POST" }, () =>
{
    if (configDb == null || !File.Exists(configDb))
        return new DBContentResponse { Success = false, ExceptionMessage = "Error: No configuration database is available." };
    using var fs = new FileStream(configDb, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
    using var ms = new MemoryStream();
    fs.CopyTo(ms);
    return new DBContentResponse { Success = true, file = ms.ToArray() };
});

// PolicyObjectString: Base64 of AES-CBC/PKCS7, zero IV, key PBKDF2-SHA1(SessionKey, salt, 1000, 32) over the
// UTF-8 JSON of a PortalOutputPolicy (or a list of them). Reply: a JSON string, the policy numbers joined by ','
// or text with "ERROR".
app.MapPost("/api/Submit/SubmitPolicies", (SubmitRequest r) =>
{
    lock (gate)
    {
        var agent = seed.Agents.FirstOrDefault(a => a.AgentID == r.AgentID);
        if (agent == null)
            return Results.Json("ERROR: Unknown AgentID " + r.AgentID + ".");
        if (!state.SessionKeys.TryGetValue(agent.AgentCode, out var keys) || keys.Count == 0)
            return Results.Json("ERROR: No session has been issued to agent " + agent.AgentCode + ". Please log in again.");
        List<JsonObject> policies = null;
        bool decrypted = false;
        foreach (var key in Enumerable.Reverse(keys))   // newest session first
        {
            var text = Decrypt(r.PolicyObjectString, key);
            if (text == null) continue;
            decrypted = true;
            policies = ParsePolicies(text);
            if (policies != null) break;
        }
        if (policies == null)
            return Results.Json(decrypted ? "ERROR: The submission is not a policy."
                                          : "ERROR: The submission could not be decrypted with the agent's session key.");
        var numbers = new List<string>();
        foreach (var p in policies)
        {
            var number = NextPolicyNumber();
            state.Policies.Add(new SubmittedPolicy { PolicyNumber = number, AgentCode = agent.AgentCode, AgentID = agent.AgentID, Submitted = DateTime.Now, Policy = p });
            numbers.Add(number);
        }
        Save();
        return Results.Json(string.Join(",", numbers));
    }
});

app.MapPost("/api/Submit/GetPolicyNumber", (GetPolicyNumberRequest r) =>
{
    lock (gate)
    {
        var number = NextPolicyNumber();
        Save();
        return Results.Json(number);
    }
});

app.MapPost("/api/GetPDF/ViewFile", (ViewPDFRequest r, HttpRequest http) =>
{
    SubmittedPolicy sp;
    lock (gate)
        sp = state.Policies.FirstOrDefault(p => string.Equals(p.PolicyNumber, r.policyno?.Trim(), StringComparison.OrdinalIgnoreCase));
    if (sp == null)
        return new ViewPDFResponse { Success = false, ExceptionMessage = "The PDF for policy " + r.policyno + " is not available." };
    File.WriteAllBytes(Path.Combine(pdfDir, sp.PolicyNumber + ".pdf"), MakePdf(PdfLines(sp)));
    return new ViewPDFResponse { Success = true, path = $"{http.Scheme}://{http.Host}/pdf/{sp.PolicyNumber}.pdf" };
});

// BankPage posts {accountNumber, routingNumber, additionalInfo}; exactly "Account Invalid" stops the user.
app.MapPost("/api/account-validation", (BankRequest b) =>
{
    var routing = b.routingNumber?.Trim() ?? "";
    var account = b.accountNumber?.Trim() ?? "";
    bool digits(string s) => s.All(char.IsAsciiDigit);
    bool routingOk = routing.Length == 9 && digits(routing);
    if (routingOk)
    {
        int d(int i) => routing[i] - '0';
        routingOk = (3 * (d(0) + d(3) + d(6)) + 7 * (d(1) + d(4) + d(7)) + (d(2) + d(5) + d(8))) % 10 == 0;
    }
    bool accountOk = account.Length >= 4 && account.Length <= 17 && digits(account);
    return Results.Text(routingOk && accountOk ? "Account Valid" : "Account Invalid");
});

app.Run();

static ApiResponse Fail(string message) => new ApiResponse { Success = false, ExceptionMessage = message };

static string Hash(string salt, string password) =>
    Convert.ToHexString(SHA256.HashData(Encoding.UTF8.GetBytes(salt + ":" + password)));

// The app's Crypto.Decrypt; null when the text is not Base64 or the key does not fit.
static string Decrypt(string base64, string sessionKey)
{
    try
    {
        var key = Rfc2898DeriveBytes.Pbkdf2(sessionKey, Encoding.UTF8.GetBytes("REPLACE_WITH_KEY_DERIVATION_SALT"),
                                            1000, HashAlgorithmName.SHA1, 32);
        using var aes = Aes.Create();
        aes.Key = key;
        var plain = aes.DecryptCbc(Convert.FromBase64String(base64 ?? ""), new byte[16], PaddingMode.PKCS7);
        return new UTF8Encoding(false, true).GetString(plain);
    }
    catch (Exception e) when (e is CryptographicException or FormatException or ArgumentException)
    {
        return null;
    }
}

// A PortalOutputPolicy JSON object, or an array of them; null when it is not.
static List<JsonObject> ParsePolicies(string text)
{
    try
    {
        var node = JsonNode.Parse(text);
        var items = node is JsonArray arr ? arr.ToList() : new List<JsonNode> { node };
        if (items.Count == 0 || items.Any(i => i is not JsonObject o
                || !o.ContainsKey("PolicyControl") || !o.ContainsKey("NameInfo") || !o.ContainsKey("Policies")))
            return null;
        return items.Select(i => (JsonObject)JsonNode.Parse(i.ToJsonString())).ToList();
    }
    catch (JsonException)
    {
        return null;
    }
}

static IEnumerable<string> PdfLines(SubmittedPolicy sp)
{
    var p = sp.Policy;
    string S(JsonNode n) => n is JsonValue v && v.TryGetValue<string>(out var s) ? s : n?.ToJsonString() ?? "";
    yield return "Policy Application " + sp.PolicyNumber;
    yield return "";
    yield return "Submitted: " + sp.Submitted.ToString("yyyy-MM-dd HH:mm");
    yield return "Agent: " + sp.AgentCode;
    yield return "Issue state: " + S(p["PolicyControl"]?["IssueState"]);
    yield return "Application form: " + S(p["ApplicationForm"]);
    yield return "Mode premium: " + S(p["PolicyControl"]?["ModePremium"]);
    yield return "Payment mode: " + S(p["PaymentInfo"]?["PaymentMode"]);
    foreach (var pol in (p["Policies"] as JsonArray ?? new JsonArray()).OfType<JsonObject>())
        yield return "Product: " + S(pol["ProductCode"]) + " " + S(pol["ProductDesc"]);
    foreach (var n in (p["NameInfo"] as JsonArray ?? new JsonArray()).OfType<JsonObject>())
    {
        var born = S(n["BirthDate"]);
        yield return "Name (" + S(n["NameType"]) + "): " + S(n["FirstName"]) + " " + S(n["LastName"])
                     + (born.Length >= 10 ? ", born " + born[..10] : "");
    }
    foreach (var a in (p["AddressInfo"] as JsonArray ?? new JsonArray()).OfType<JsonObject>())
        yield return "Address (" + S(a["NameType"]) + "): " + S(a["Line1"]) + ", " + S(a["City"]) + " " + S(a["State"]) + " " + S(a["ZipCode"]);
}

// A one-page PDF of text lines in Helvetica.
static byte[] MakePdf(IEnumerable<string> lines)
{
    var content = new StringBuilder("BT /F1 11 Tf 50 760 Td 15 TL\n");
    foreach (var line in lines.Take(48))
    {
        var safe = new string(line.Select(c => c < 32 || c > 126 ? '?' : c).ToArray());
        content.Append('(').Append(safe.Replace("\\", "\\\\").Replace("(", "\\(").Replace(")", "\\)")).Append(") '\n");
    }
    content.Append("ET");
    var objects = new[]
    {
        "<< /Type /Catalog /Pages 2 0 R >>",
        "<< /Type /Pages /Kids [3 0 R] /Count 1 >>",
        "<< /Type /Page /Parent 2 0 R /MediaBox [0 0 612 792] /Resources << /Font << /F1 4 0 R >> >> /Contents 5 0 R >>",
        "<< /Type /Font /Subtype /Type1 /BaseFont /Helvetica >>",
        "<< /Length " + content.Length + " >>\nstream\n" + content + "\nendstream"
    };
    var pdf = new StringBuilder("%PDF-1.4\n");
    var offsets = new List<int>();
    for (int i = 0; i < objects.Length; i++)
    {
        offsets.Add(pdf.Length);
        pdf.Append(i + 1).Append(" 0 obj\n").Append(objects[i]).Append("\nendobj\n");
    }
    int xref = pdf.Length;
    pdf.Append("xref\n0 ").Append(objects.Length + 1).Append("\n0000000000 65535 f \n");
    foreach (var o in offsets) pdf.Append(o.ToString("D10")).Append(" 00000 n \n");
    pdf.Append("trailer\n<< /Size ").Append(objects.Length + 1).Append(" /Root 1 0 R >>\nstartxref\n").Append(xref).Append("\n%%EOF\n");
    return Encoding.ASCII.GetBytes(pdf.ToString());
}

// ---- The seed and the runtime state ----
class Seed
{
    public DateTime LastUpdateDate { get; set; }
    public DateTime LastReleaseDate { get; set; }
    public List<Agent> Agents { get; set; } = new();
    public Dictionary<string, string> BannerLinks { get; set; } = new();
}

class Agent
{
    public string AgentCode { get; set; }
    public int AgentID { get; set; }
    public string FirstName { get; set; }
    public string LastName { get; set; }
    public string L4SSN { get; set; }
    public DateTime DOB { get; set; }
    public string Zip { get; set; }
    public string CompanyCode { get; set; }
    public string Phone { get; set; }
    public JsonElement States { get; set; }       // written as is: [{id, state_cd, state_descr}]
    public JsonElement Categories { get; set; }   // written as is: the client's categories columns
}

class State
{
    public List<User> Users { get; set; } = new();
    public Dictionary<string, List<string>> SessionKeys { get; set; } = new();   // agent code -> issued keys
    public int LastPolicyNumber { get; set; } = 100;
    public List<SubmittedPolicy> Policies { get; set; } = new();
}

class User
{
    public string AgentCode { get; set; }
    public string UserName { get; set; }
    public string PasswordSalt { get; set; }
    public string PasswordHash { get; set; }
}

class SubmittedPolicy
{
    public string PolicyNumber { get; set; }
    public string AgentCode { get; set; }
    public int AgentID { get; set; }
    public DateTime Submitted { get; set; }
    public JsonObject Policy { get; set; }
}

// ---- Requests and replies, named as the client's classes name them ----
class AuthRequest { public string apiKey { get; set; } public string UserName { get; set; } public string Password { get; set; } public bool IsHomeOffice { get; set; } }

class RegisterRequest
{
    public string apiKey { get; set; }
    public string FirstName { get; set; }
    public string LastName { get; set; }
    public string AgentNumber { get; set; }
    public string L4SSN { get; set; }
    public DateTimeOffset DOB { get; set; }
    public string UserName { get; set; }
    public string PW { get; set; }
    public string zip { get; set; }
    public string CompanyCode { get; set; }
}

class ChangePWRequest
{
    public string apiKey { get; set; }
    public string AgentNumber { get; set; }
    public string L4SSN { get; set; }
    public DateTimeOffset DOB { get; set; }
    public string UserName { get; set; }
    public string PW { get; set; }
}

class SubmitRequest { public string apiKey { get; set; } public string PolicyObjectString { get; set; } public int AgentID { get; set; } }
class GetPolicyNumberRequest { public string apiKey { get; set; } public string productCode { get; set; } }
class ViewPDFRequest { public string apiKey { get; set; } public string policyno { get; set; } }
class BankRequest { public string accountNumber { get; set; } public string routingNumber { get; set; } public string additionalInfo { get; set; } }

class ApiResponse
{
    public bool Success { get; set; }
    public string ExceptionMessage { get; set; }
    public string StackTrace { get; set; }
}

class AuthResponse : ApiResponse
{
    public string phone { get; set; }
    public string AgentCode { get; set; }
    public int AgentID { get; set; }
    public string SessionKey { get; set; }
    public string AuthCode { get; set; }
    public long KeyIdentifier { get; set; }
    public string DisplayName { get; set; }
    public JsonElement? AgentCategories { get; set; }
    public JsonElement? AgentStates { get; set; }
    public DateTime LastUpdateDate { get; set; }
    public DateTime LastReleaseDate { get; set; }
    public string FirstName { get; set; }
    public string LastName { get; set; }
}

class BannerResponse : ApiResponse
{
    public string image_type { get; set; }
    public byte[] file_image { get; set; }
    public string image_link { get; set; }
    public string agent_prefix { get; set; }
}

class DBContentResponse : ApiResponse { public byte[] file { get; set; } }
class ViewPDFResponse : ApiResponse { public string path { get; set; } }
