// Stand-in for the energy supplier's portal web service (used for running and testing the app here),
// not the real service. In-memory state, loaded from data.json at start; the file is never written.
using System.Globalization;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;

namespace PortalStub;

public sealed class Session
{
    public string Token, PageKey; // PageKey: payments page handed out by getUrlScadenzario
    public Customer Customer;
    public DateTime LastUse;
    public bool Ended;
}

public sealed class Device
{
    public int Id;
    public string FirebaseToken;
    public DateTime Since;
}

public sealed class Supply
{
    public int Id;
    public string Type, PodPdr, Punto; // CD_TP_PUNTO ("EE"/"GAS"), S_POD_PDR, CD_PUNTO
    public JsonObject Info;            // every scalar field of the supply (list fields and contract details)
    public List<JsonObject> Bills = new(), Readings = new(), Consumption = new();
}

public sealed class Customer
{
    public string Code, UserId;
    public string PasswordHash;  // the form the app sends (PortalState.HashPassword); null = not registered
    public bool PasswordExpired;
    public string TempPassword;  // plain temporary password from lost password / registration, or null
    public bool TempConfirmed;   // true once it may be used as the old password in cambiopwdregister
    public string Push = "N";    // FL_PUSH_NOTIF, "S"/"N"
    public JsonObject Profile;   // the getdaticliente fields (s_cf, s_email, ...)
    public List<Supply> Supplies = new();
    public List<JsonObject> Notifications = new(), Cases = new(), Requests = new(), Tickets = new();
    public List<Device> Devices = new();
    public bool Registered => PasswordHash != null;
    public string Email => (string)Profile["s_email"] ?? "";
}

/// <summary>The portal's whole state. Lock <see cref="Sync"/> while reading it as the server runs.</summary>
public sealed class PortalState
{
    public readonly object Sync = new();
    public int IdFornitore;
    public string IdAzienda;
    public TimeSpan SessionLifetime;
    public Dictionary<string, string> CustomProperties = new(), SystemParams = new();
    public List<JsonObject> RequestTypes, TicketTypes, ReadingWindows;
    public List<Customer> Customers = new();
    public List<Session> Sessions = new();
    public Action<string> Log = Console.WriteLine;
    int nextId = 20000;

    public static PortalState Load(string path)
    {
        var d = JsonNode.Parse(File.ReadAllText(path))!.AsObject();
        var st = new PortalState
        {
            IdFornitore = (int)d["idFornitore"], IdAzienda = (string)d["idAzienda"],
            SessionLifetime = TimeSpan.FromMinutes((double?)d["sessionMinutes"] ?? 720),
            RequestTypes = Objects(d["requestTypes"]), TicketTypes = Objects(d["ticketTypes"]), ReadingWindows = Objects(d["readingWindows"]),
        };
        foreach (var p in d["customProperties"].AsObject()) st.CustomProperties[p.Key] = (string)p.Value;
        foreach (var p in d["systemParams"].AsObject()) st.SystemParams[p.Key] = (string)p.Value;
        foreach (var c in Objects(d["customers"]))
        {
            var cu = new Customer
            {
                Code = (string)c["code"], UserId = (string)c["userId"], PasswordHash = (string)c["password"],
                PasswordExpired = (bool?)c["passwordExpired"] ?? false, Push = (string)c["push"] ?? "N", Profile = c["profile"].AsObject(),
                Notifications = Objects(c["notifications"]), Cases = Objects(c["cases"]),
            };
            foreach (var s in Objects(c["supplies"]))
            {
                var info = new JsonObject();
                foreach (var p in s) if (p.Value is not JsonArray) info[p.Key] = p.Value?.DeepClone();
                cu.Supplies.Add(new Supply
                {
                    Id = (int)s["ID_FORNITURA"], Type = (string)s["CD_TP_PUNTO"], PodPdr = (string)s["S_POD_PDR"], Punto = (string)s["CD_PUNTO"],
                    Info = info, Bills = Objects(s["bills"]), Readings = Objects(s["readings"]), Consumption = Objects(s["consumption"]),
                });
            }
            st.Customers.Add(cu);
        }
        return st;
    }

    static List<JsonObject> Objects(JsonNode n) => (n as JsonArray ?? []).Select(x => x.DeepClone().AsObject()).ToList();

    public Customer Customer(string code) => Customers.FirstOrDefault(c => Api.Same(c.Code, code));

    /// <summary>The active session of a token, or null if unknown, logged out or idle too long.</summary>
    public Session Session(string token)
    {
        var s = Sessions.FirstOrDefault(x => x.Token == token && !x.Ended);
        if (s != null && DateTime.Now - s.LastUse > SessionLifetime) s.Ended = true;
        return s is { Ended: false } ? s : null;
    }

    public Session OpenSession(Customer c)
    {
        var s = new Session { Token = RandomHex(16), Customer = c, LastUse = DateTime.Now };
        Sessions.Add(s);
        return s;
    }

    /// <summary>Ends a session as logout does (for tests of the expired-session path).</summary>
    public void EndSession(string token) => Sessions.Where(x => x.Token == token).ToList().ForEach(s => s.Ended = true);
    public void EndSessions(Customer c) => Sessions.Where(x => x.Customer == c).ToList().ForEach(s => s.Ended = true);

    /// <summary>The temporary password last issued to a customer (what the e-mail would carry), or null.</summary>
    public string TempPassword(string code) => Customer(code)?.TempPassword;

    public int NextId() => ++nextId;

    /// <summary>The password form the app sends: SHA-256 of UTF-8 (password + "TORRIDEX"), lower-case hex.</summary>
    public static string HashPassword(string plain) =>
        Convert.ToHexStringLower(SHA256.HashData(Encoding.UTF8.GetBytes((plain ?? "") + "TORRIDEX")));

    public static string RandomHex(int bytes) => Convert.ToHexStringLower(RandomNumberGenerator.GetBytes(bytes));

    /// <summary>A temporary password that also satisfies the app's password rule, e.g. "Tmp4821!kq".</summary>
    public static string NewTempPassword() => $"Tmp{RandomNumberGenerator.GetInt32(1000, 10000)}!{RandomNumberGenerator.GetString("abcdefghijkmnpqrstuvwxyz", 2)}";

    // dd/MM/yyyy with any non-digit separator (the app formats with the device culture); MM/yyyy is the 1st of the month.
    static readonly Regex DateRx = new(@"^\s*(?:(\d{1,2})\D{1,3})?(\d{1,2})\D{1,3}(\d{4})\b");

    public static DateTime? ParseDate(string s)
    {
        var m = DateRx.Match(s ?? "");
        if (!m.Success) return null;
        int N(int g, int dflt = 1) => m.Groups[g].Success ? int.Parse(m.Groups[g].Value) : dflt;
        try { return new DateTime(N(3), N(2), N(1)); } catch (ArgumentOutOfRangeException) { return null; }
    }

    public static string Day(DateTime d) => d.ToString("dd/MM/yyyy", CultureInfo.InvariantCulture);
}
