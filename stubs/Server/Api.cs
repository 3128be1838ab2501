// Stand-in for the energy supplier's portal web service (used for running and testing the app here),
// not the real service. One handler per "method" of the JSON body; every answer comes from PortalState.
using System.Globalization;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;

namespace PortalStub;

/// <summary>A refused call: sent as {"error","cod_error"} with an HTTP status.</summary>
public sealed class Fail(int status, int code, string message) : Exception(message)
{
    public int Status { get; } = status;
    public int Code { get; } = code;
}

public sealed record Reply(JsonObject Json, int Status = 200, byte[] Bytes = null, string ContentType = null, string FileName = null)
{
    public static implicit operator Reply(JsonObject json) => new(json);
}

/// <summary>One request: lenient readers of the body (numbers as strings and back) and the session check.</summary>
public sealed class Call(JsonObject body, PortalState st, HttpContext http)
{
    public JsonObject B { get; } = body;
    public PortalState S { get; } = st;
    public HttpContext Http { get; } = http;
    public Session Sess { get; private set; }

    public static string Str(JsonNode n) => n is JsonValue v
        ? (v.GetValueKind() == JsonValueKind.String ? v.GetValue<string>() : v.ToJsonString()) : null;
    public string Str(string key) => Str(B[key]);
    public double? Dbl(string key) => double.TryParse(Str(key)?.Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out var d) ? d : null;
    public int? Int(string key) => Dbl(key) is double d && d == Math.Floor(d) && Math.Abs(d) < int.MaxValue ? (int)d : null;
    public string Need(string key, string what)
    {
        var s = Str(key)?.Trim();
        return string.IsNullOrEmpty(s) ? throw Api.Bad($"Campo obbligatorio: {what}") : s;
    }
    public int NeedInt(string key) => Int(key) ?? throw Api.Bad($"{key} mancante o non numerico");
    /// <summary>Absent, null or "" means no date; anything else must be a dd/MM/yyyy date.</summary>
    public DateTime? Date(string key, bool needed = false)
    {
        var s = Str(key);
        if (string.IsNullOrWhiteSpace(s)) return needed ? throw Api.Bad($"Campo obbligatorio: {key}") : null;
        return PortalState.ParseDate(s) ?? throw Api.Bad($"{key}: data non valida ({s}), atteso gg/mm/aaaa");
    }
    public void CheckFornitore()
    {
        if (B["ID_FORNITORE"] != null && Int("ID_FORNITORE") != S.IdFornitore) throw Api.Bad("Fornitore non valido");
    }
    /// <summary>The customer of the token; CD_CLIENTE (or codice_cliente) and ID_FORNITORE, when sent, must match.</summary>
    public Customer Auth(string tokenKey = "token")
    {
        Sess = S.Session(Str(tokenKey)) ?? throw new Fail(401, 3, Api.TokenExpired);
        Sess.LastUse = DateTime.Now;
        var cd = Str("CD_CLIENTE") ?? Str("codice_cliente");
        if (!string.IsNullOrWhiteSpace(cd) && !Api.Same(cd, Sess.Customer.Code)) throw new Fail(403, 7, "Il codice cliente non corrisponde alla sessione");
        CheckFornitore();
        return Sess.Customer;
    }
    /// <summary>The customer named by CD_CLIENTE (calls made before sign-in).</summary>
    public Customer ByCode(string key = "CD_CLIENTE")
    {
        CheckFornitore();
        return S.Customer(Need(key, "codice cliente")) ?? throw new Fail(404, 2, "Codice cliente non trovato");
    }
}

public static class Api
{
    public const string TokenExpired = "AUTENTICAZIONE SCADUTA", PasswordExpired = "PASSWORD SCADUTA";
    static readonly string EmptyPassword = PortalState.HashPassword("");
    static readonly Regex EmailRx = new(@"^[\w-\.]+@([\w-]+\.)+[\w-]{2,4}$");
    static readonly HashSet<string> FileMethods = ["getPDFDocumento", "getAllegatoPratica"];

    public static Fail Bad(string m) => new(400, 1, m);
    static Fail NotFound(string m) => new(404, 2, m);
    static Fail Refused(string m) => new(409, 8, m);
    static Fail WrongCredentials(string m) => new(401, 4, m);

    static readonly Dictionary<string, Func<Call, Reply>> Methods = new()
    {
        ["login"] = Login, ["logout"] = Logout, ["inviaPwdCliente"] = LostPassword, ["setAttivaCliente"] = FirstAccess,
        ["cambiopwdregister"] = ChangePassword, ["setCheckClienteWhitelabel"] = CheckCliente,
        ["setAttivaClienteWhitelabel"] = AttivaCliente, ["setConfermaAttivazWhitelabel"] = ConfermaAttivazione,
        ["getdaticliente"] = DatiCliente, ["getElencoForniture"] = Forniture, ["getDatiForn"] = DatiFornitura, ["getElencoFattForn"] = Fatture,
        ["getElencoAutolettureEE"] = c => Letture(c, "EE"), ["getElencoAutolettureGAS"] = c => Letture(c, "GAS"),
        ["getConsumiFornituraEE"] = c => Consumi(c, "EE"), ["getConsumiFornituraGas"] = c => Consumi(c, "GAS"),
        ["setNewAutoletturaEE"] = c => NuovaLettura(c, "EE"), ["setNewAutoletturaGAS"] = c => NuovaLettura(c, "GAS"),
        ["deleteAutolettura"] = CancellaLettura, ["getFinestraAutoletture"] = Finestra,
        ["getElencoPratiche"] = Pratiche, ["getPDFDocumento"] = PdfFattura, ["getAllegatoPratica"] = Allegato,
        ["getElencoNotifiche"] = Notifiche, ["setLetturaNotifica"] = LetturaNotifica,
        ["getElencoTipiRichieste"] = c => { c.Auth(); return List(c.S.RequestTypes.Select(r => Copy(new(), r))); },
        ["setInviaRichiesta"] = InviaRichiesta,
        ["getTipiTicket"] = c => { c.Auth(); return List(c.S.TicketTypes.Select(r => Copy(new(), r))); },
        ["setNuovoTicket"] = NuovoTicket, ["subscribe"] = Subscribe, ["unsubscribe"] = Unsubscribe,
        ["setFlPushNotification"] = SetPush, ["getFlPushNotification"] = c => Ok(c.Auth().Push, "FL_PUSH_NOTIF"),
        ["getStrCstPropForn"] = CustomProperty, ["getSystemParam"] = SystemParam,
    };

    // Dispatch on "method": the two downloads only at the file-stream path, the rest only at the JSON path.
    public static Reply Run(Call c, bool fileService) => Guard(() =>
    {
        if (c.B == null) throw Bad("Richiesta non valida: atteso un oggetto JSON");
        var m = c.Str("method");
        if (m == null || !Methods.TryGetValue(m, out var run)) throw new Fail(404, 9, $"Metodo sconosciuto: {m}");
        if (FileMethods.Contains(m) != fileService) throw new Fail(404, 9, $"Il metodo {m} non è disponibile a questo indirizzo");
        return run(c);
    }, f => new JsonObject { ["error"] = f.Message, ["cod_error"] = f.Code });

    static Reply Guard(Func<Reply> run, Func<Fail, JsonObject> fail)
    {
        try { return run(); }
        catch (Fail f) { return new Reply(fail(f), f.Status); }
        catch (Exception e) { return new Reply(fail(new Fail(500, 99, "Errore interno del portale: " + e.Message)), 500); }
    }

    static JsonObject Ok(string value, string key = "messaggio") => new() { ["Result"] = "ok", [key] = value };
    static JsonObject List(IEnumerable<JsonObject> records)
    {
        var a = new JsonArray(records.ToArray<JsonNode>());
        return new JsonObject { ["Result"] = "ok", ["TotalRecordCount"] = a.Count, ["Records"] = a };
    }
    /// <summary>Copies the named fields (all when none named) of src into dst.</summary>
    static JsonObject Copy(JsonObject dst, JsonObject src, params string[] fields)
    {
        foreach (var f in fields.Length > 0 ? fields : src.Select(p => p.Key).ToArray()) dst[f] = src[f]?.DeepClone();
        return dst;
    }
    public static bool Same(string a, string b) => a != null && b != null && string.Equals(a.Trim(), b.Trim(), StringComparison.OrdinalIgnoreCase);
    static DateTime? D(JsonNode n) => PortalState.ParseDate(Call.Str(n));
    static string Day(DateTime d) => PortalState.Day(d);
    static bool? Flag(string s) => s?.Trim().ToUpperInvariant() switch
    {
        "S" or "SI" or "Y" or "YES" or "TRUE" or "1" or "T" => true,
        "N" or "NO" or "FALSE" or "0" or "F" => false,
        _ => null,
    };
    /// <summary>Records whose date field lies in [from, to], both inclusive (by day, or by month for consumption).</summary>
    static IEnumerable<JsonObject> InRange(Call c, IEnumerable<JsonObject> recs, string field, string filter, bool byMonth = false)
    {
        DateTime? from = c.Date(filter + "_FROM"), to = c.Date(filter + "_TO");
        long K(DateTime d) => byMonth ? d.Year * 12 + d.Month : d.Ticks;
        return recs.Where(r => D(r[field]) is DateTime d && (from == null || K(d) >= K(from.Value.Date)) && (to == null || K(d) <= K(to.Value.Date)));
    }

    static Reply Login(Call c)
    {
        var user = c.Str("username")?.Trim();
        var pwd = c.Str("password")?.Trim();
        if (string.IsNullOrEmpty(user) || string.IsNullOrEmpty(pwd) || Same(pwd, EmptyPassword)) throw Bad("Inserire codice cliente e password");
        var cu = c.S.Customer(user) ?? throw WrongCredentials("Codice cliente o password non corretti");
        if (cu.TempPassword != null && Same(pwd, PortalState.HashPassword(cu.TempPassword)))
        {
            cu.TempConfirmed = true; // the temporary password works only to set a new one
            throw new Fail(403, 5, PasswordExpired);
        }
        if (!cu.Registered) throw new Fail(403, 4, "Cliente non ancora registrato: completa la registrazione");
        if (!Same(pwd, cu.PasswordHash)) throw WrongCredentials("Codice cliente o password non corretti");
        if (cu.PasswordExpired) throw new Fail(403, 5, PasswordExpired);
        var s = c.S.OpenSession(cu);
        return new JsonObject { ["success"] = "ok", ["token"] = s.Token, ["cd_cliente"] = cu.Code, ["userId"] = cu.UserId };
    }

    static Reply Logout(Call c)
    {
        c.Auth();
        c.Sess.Ended = true;
        return Ok("Disconnessione effettuata");
    }

    static void IssueTemp(Call c, Customer cu, bool confirmed, string why, string email)
    {
        cu.TempPassword = PortalState.NewTempPassword();
        cu.TempConfirmed = confirmed;
        c.S.Log($"[portal] {why}: temporary password for {cu.Code} is {cu.TempPassword} (e-mailed to {email})");
    }

    static Reply LostPassword(Call c)
    {
        var cu = c.ByCode("S_LOGIN");
        if (!cu.Registered) throw Refused("Cliente non ancora registrato: completa la registrazione");
        IssueTemp(c, cu, true, "lost password", cu.Email);
        return new JsonObject { ["Result"] = "ok" };
    }

    /// <summary>The customer named by CD_CLIENTE whose CF or P.IVA is CD_CFPI, if not yet registered.</summary>
    static Customer Unregistered(Call c)
    {
        c.CheckFornitore();
        var cu = c.S.Customer(c.Need("CD_CLIENTE", "codice cliente"));
        var cfpi = c.Need("CD_CFPI", "codice fiscale o partita IVA");
        if (cu == null || !(Same(cfpi, (string)cu.Profile["s_cf"]) || Same(cfpi, (string)cu.Profile["s_p_iva"])))
            throw new Fail(404, 4, "Codice cliente e codice fiscale / partita IVA non corrispondono a nessun cliente");
        return cu.Registered ? throw new Fail(409, 6, "Cliente già registrato: accedi con le tue credenziali o recupera la password") : cu;
    }

    static Reply FirstAccess(Call c)
    {
        var cu = Unregistered(c);
        IssueTemp(c, cu, false, "first access", cu.Email);
        return new JsonObject { ["Result"] = "ok" };
    }

    static Reply CheckCliente(Call c) => Ok("Cliente verificato").Also(o => o["Email"] = Unregistered(c).Email);

    static Reply AttivaCliente(Call c)
    {
        var cu = Unregistered(c);
        var email = c.Need("S_EMAIL", "indirizzo e-mail");
        if (!EmailRx.IsMatch(email)) throw Bad("Indirizzo e-mail non valido");
        if (Flag(c.Str("FL_AGGIORNAMAIL")) == true) cu.Profile["s_email"] = email;
        IssueTemp(c, cu, false, "registration", email);
        return Ok($"Ti abbiamo inviato le credenziali di accesso all'indirizzo {email}");
    }

    static Reply ConfermaAttivazione(Call c)
    {
        var cu = c.ByCode();
        var pwd = c.Need("S_PASSWORD", "password temporanea"); // sent in plain text
        if (cu.TempPassword == null) throw Refused("Nessuna password temporanea in corso per questo cliente");
        if (pwd != cu.TempPassword) throw WrongCredentials("Password temporanea non corretta");
        cu.TempConfirmed = true;
        return Ok("Password temporanea verificata: scegli la tua nuova password");
    }

    // Old, new and confirmation arrive hashed; the old one is the current password or the temporary one.
    static Reply ChangePassword(Call c)
    {
        var cu = c.ByCode();
        var old = c.Need("password", "password attuale");
        var neu = c.Need("passwordnew", "nuova password");
        var conf = c.Need("confirmpwd", "conferma password");
        if (Same(neu, EmptyPassword)) throw Bad("Campo obbligatorio: nuova password");
        if (!Same(neu, conf)) throw Bad("La nuova password e la conferma non coincidono");
        bool byTemp = cu.TempPassword != null && Same(old, PortalState.HashPassword(cu.TempPassword));
        if (byTemp && !cu.TempConfirmed) throw Refused("Password temporanea non ancora confermata");
        if (!byTemp && !(cu.Registered && Same(old, cu.PasswordHash))) throw WrongCredentials("Password attuale non corretta");
        if (Same(neu, cu.PasswordHash) || Same(neu, old)) throw Bad("La nuova password deve essere diversa dalla precedente");
        cu.PasswordHash = neu.ToLowerInvariant();
        cu.PasswordExpired = cu.TempConfirmed = false;
        cu.TempPassword = null;
        c.S.EndSessions(cu);
        return Ok("Password aggiornata correttamente: accedi con la nuova password", "MESSAGGIO");
    }

    static Reply DatiCliente(Call c)
    {
        var cu = c.Auth();
        return Copy(new JsonObject { ["Result"] = "ok", ["cd_cliente"] = cu.Code }, cu.Profile);
    }

    static Supply Fornitura(Call c, Customer cu, string type = null)
    {
        var id = c.NeedInt("ID_FORNITURA");
        var s = cu.Supplies.FirstOrDefault(x => x.Id == id) ?? throw NotFound($"Fornitura {id} non trovata");
        return type == null || s.Type == type ? s : throw Bad($"La fornitura {id} non è di tipo {type}");
    }

    static Supply Punto(Call c, Customer cu, string type = null)
    {
        var p = c.Need("CODICE_PUNTO", "codice punto");
        var s = cu.Supplies.FirstOrDefault(x => Same(x.Punto, p)) ?? throw NotFound($"Punto di fornitura {p} non trovato");
        return type == null || s.Type == type ? s : throw Bad($"Il punto {p} non è di tipo {type}");
    }

    static Reply Forniture(Call c)
    {
        var cu = c.Auth();
        return List(cu.Supplies.Select(s => Copy(new JsonObject { ["CD_CLIENTE"] = cu.Code, ["TOTALCOUNTROW"] = cu.Supplies.Count }, s.Info,
            "CD_CONTRATTO", "S_POD_PDR", "ID_FORNITURA", "CD_PUNTO", "DS_INDIRIZZO_FORNITURA", "DT_INIZ_FORNITURA", "CD_TP_PUNTO")));
    }

    static Reply DatiFornitura(Call c)
    {
        var cu = c.Auth();
        return Copy(new JsonObject { ["Result"] = "ok", ["CD_CLIENTE"] = cu.Code, ["CODICE_FISCALE"] = (string)cu.Profile["s_cf"],
            ["PARTITA_IVA"] = (string)cu.Profile["s_p_iva"], ["EMAIL_CLIENTE"] = cu.Email }, Fornitura(c, cu).Info);
    }

    static Reply Fatture(Call c) // newest first
    {
        var cu = c.Auth();
        var s = Fornitura(c, cu);
        return List(InRange(c, s.Bills, "DT_EMISSIONE", "DT_EMISSIONE")
            .OrderByDescending(b => D(b["DT_EMISSIONE"])).ThenByDescending(b => (int?)b["ID_DOCUMENTO"])
            .Select(b => Copy(Copy(new JsonObject { ["CD_CLIENTE"] = cu.Code }, s.Info,
                "ID_FORNITURA", "DT_INIZ_FORNITURA", "S_POD_PDR", "DS_INDIRIZZO_FORNITURA", "CD_TP_PUNTO"), b)));
    }

    static Reply Letture(Call c, string type) // newest first
    {
        var s = Fornitura(c, c.Auth(), type);
        return List(InRange(c, s.Readings, "DT_AUTOLETTURA", "DT_COMPETENZA").OrderByDescending(r => D(r["DT_AUTOLETTURA"]))
            .Select(r => Copy(new JsonObject { ["MATRICOLA_MIS"] = (string)s.Info["MATRICOLA_MISURATORE"], ["TIPO_MISURATORE"] = (string)s.Info["TIPO_MISURATORE"] }, r)));
    }

    static Reply Consumi(Call c, string type) // oldest first, periods MM/yyyy
    {
        var s = Fornitura(c, c.Auth(), type);
        return List(InRange(c, s.Consumption, "DT_PERIODO", "DT_COMPETENZA", byMonth: true).OrderBy(r => D(r["DT_PERIODO"])).Select(r =>
        {
            double V(string k) => (double?)r[k] ?? 0;
            var o = type == "EE"
                ? new JsonObject
                {
                    ["CONSUMO_TOTALE_F0_EE"] = Math.Round(V("F1") + V("F2") + V("F3"), 3),
                    ["CONSUMO_TOTALE_F1_EE"] = V("F1"), ["CONSUMO_TOTALE_F2_EE"] = V("F2"), ["CONSUMO_TOTALE_F3_EE"] = V("F3"),
                }
                : new JsonObject { ["CONSUMO_TOTALE_GAS"] = V("GAS") };
            o["DT_PERIODO"] = (string)r["DT_PERIODO"];
            o["UDM_CONSUMO"] = (string)s.Info["UDM_CONSUMO"];
            return o;
        }));
    }

    // Readings of a type are allowed while one of its windows contains today (or if it has none).
    static (bool Open, string Message) Window(PortalState st, string type)
    {
        var ws = st.ReadingWindows.Where(w => Same((string)w["CD_TP_FINESTRA"], type)).ToList();
        var open = ws.FirstOrDefault(w => D(w["DT_INIZIO"]) <= DateTime.Today && DateTime.Today <= D(w["DT_FINE"]));
        return ws.Count == 0 ? (true, $"Autoletture {type} sempre consentite")
            : open != null ? (true, $"Finestra autoletture {type} aperta dal {open["DT_INIZIO"]} al {open["DT_FINE"]}")
            : (false, $"Finestra autoletture {type} chiusa");
    }

    static Reply NuovaLettura(Call c, string type)
    {
        var s = Punto(c, c.Auth(), type);
        var date = c.Date("DATA_LETTURA", true).Value;
        if (date > DateTime.Today) throw Bad("La data di lettura non può essere futura");
        var (open, msg) = Window(c.S, type);
        if (!open) throw Refused(msg);
        if (s.Readings.Any(r => D(r["DT_AUTOLETTURA"]) == date)) throw Refused($"Esiste già un'autolettura del {Day(date)} per questa fornitura");
        var rec = new JsonObject { ["DT_AUTOLETTURA"] = Day(date), ["STATO_AUTOLETT"] = "IN LAVORAZIONE" };
        foreach (var (key, field) in type == "EE"
            ? new[] { ("LETTURA_F1", "FASCIA_F1"), ("LETTURA_F2", "FASCIA_F2"), ("LETTURA_F3", "FASCIA_F3") } : [("SEGNANTE", "SEGNANTE")])
        {
            var v = c.Dbl(key) ?? (key is "LETTURA_F2" or "LETTURA_F3" ? 0 : throw Bad($"{key} mancante o non numerico"));
            rec[field] = v >= 0 ? v.ToString("0.###", CultureInfo.InvariantCulture) : throw Bad($"{key} non può essere negativo");
        }
        s.Readings.Add(rec);
        return Ok($"Autolettura del {Day(date)} registrata correttamente");
    }

    static Reply CancellaLettura(Call c)
    {
        var s = Punto(c, c.Auth());
        var date = c.Date("DATA_LETTURA", true).Value;
        var r = s.Readings.FirstOrDefault(x => D(x["DT_AUTOLETTURA"]) == date) ?? throw NotFound($"Nessuna autolettura del {Day(date)} per il punto {s.Punto}");
        s.Readings.Remove(r);
        return Ok($"Autolettura del {Day(date)} eliminata");
    }

    static Reply Finestra(Call c)
    {
        var cu = c.Auth();
        if (c.Str("ID_USER") is string u && u != cu.UserId) throw new Fail(403, 7, "Utente non corrispondente alla sessione");
        var type = (c.Str("CD_TP_FINESTRA") ?? "EE").Trim().ToUpperInvariant();
        if (type is not ("EE" or "GAS")) throw Bad("CD_TP_FINESTRA deve essere EE o GAS");
        var p = c.Str("CD_PUNTO");
        if (!string.IsNullOrWhiteSpace(p) && !cu.Supplies.Any(x => Same(x.Punto, p))) throw NotFound($"Punto di fornitura {p} non trovato");
        var (open, msg) = Window(c.S, type);
        // "OK" in upper case: FinestreAutoLetture.Output.IsSuccessfull compares with "OK".
        return new JsonObject { ["Result"] = "OK", ["ISOPEN"] = open, ["S_MESSAGGIO"] = msg };
    }

    static Reply Pratiche(Call c) // newest first
    {
        var cu = c.Auth();
        return List(InRange(c, cu.Cases, "DT_INSERIMENTO", "DT_INSERIMENTO")
            .OrderByDescending(p => D(p["DT_INSERIMENTO"])).ThenByDescending(p => (int?)p["ID_PRATICA"])
            .Select(p => Copy(new JsonObject(), p, "ID_PRATICA", "DS_PRATICA", "TIPO_PRATICA", "STATO_PRATICA", "DT_INSERIMENTO", "S_NOTE")
                .Also(o => o["FL_ALLEGATO"] = p["attachment"] != null)));
    }

    static JsonObject Also(this JsonObject o, Action<JsonObject> a) { a(o); return o; }

    static Reply PdfFattura(Call c)
    {
        var cu = c.Auth();
        var id = c.NeedInt("ID_DOCUMENTO"); // a JSON string in the request
        var (s, b) = cu.Supplies.SelectMany(x => x.Bills.Select(b => (x, b))).FirstOrDefault(x => (int?)x.b["ID_DOCUMENTO"] == id);
        if (b == null) throw NotFound($"Documento {id} non trovato");
        var pdf = Pdf.Page($"Fattura n. {b["NUM_FATTURA"]}",
        [
            $"Cliente: {cu.Profile["s_denominazione"]} (codice cliente {cu.Code})",
            $"Indirizzo: {cu.Profile["indirizzo_cliente"]}",
            $"Fornitura {(s.Type == "EE" ? "energia elettrica - POD" : "gas - PDR")} {s.PodPdr}",
            $"Indirizzo di fornitura: {s.Info["DS_INDIRIZZO_FORNITURA"]}",
            $"Data di emissione: {b["DT_EMISSIONE"]}",
            $"Data di scadenza: {b["DT_SCADENZA"]}",
            $"Importo: EUR {b["IMPORTO"]}",
            $"Stato: {((string)b["DS_STATO"] == "PAGATA" ? "PAGATA" : "DA PAGARE")}",
            "",
            "Documento generato dal portale di prova (sostituto del servizio reale).",
        ]);
        return new Reply(null, 200, pdf, "application/pdf", $"{id}.pdf");
    }

    static Reply Allegato(Call c)
    {
        var cu = c.Auth();
        var id = c.NeedInt("ID_TICKET"); // carries the ID_PRATICA
        var p = cu.Cases.FirstOrDefault(x => (int?)x["ID_PRATICA"] == id) ?? throw NotFound($"Pratica {id} non trovata");
        var a = p["attachment"] ?? throw NotFound($"La pratica {id} non ha allegati");
        return new Reply(null, 200, Convert.FromBase64String((string)a["base64"]), (string)a["contentType"], (string)a["fileName"]);
    }

    static Reply Notifiche(Call c) // newest first
    {
        var cu = c.Auth();
        return List(cu.Notifications.OrderByDescending(n => D(n["DT_INSERIMENTO"])).ThenByDescending(n => (string)n["CD_NOTIFICA"])
            .Select(n => Copy(new JsonObject(), n)));
    }

    static Reply LetturaNotifica(Call c)
    {
        var cu = c.Auth();
        var id = c.Need("CD_NOTIFICA", "codice notifica");
        var n = cu.Notifications.FirstOrDefault(x => (string)x["CD_NOTIFICA"] == id) ?? throw NotFound($"Notifica {id} non trovata");
        if ((string)n["FL_NOTIFICATA"] != "S")
        {
            n["FL_NOTIFICATA"] = "S";
            n["DT_LETTURA"] = DateTime.Now.ToString("dd/MM/yyyy HH:mm", CultureInfo.InvariantCulture);
            n["CD_DISPOSITIVO"] = c.Str("ID_DISPOSITIVO");
        }
        return Ok("Notifica letta");
    }

    static Reply Subscribe(Call c)
    {
        var cu = c.Auth();
        var id = c.NeedInt("ID_DISPOSITIVO");
        foreach (var other in c.S.Customers.Where(x => x != cu)) other.Devices.RemoveAll(d => d.Id == id); // one user per device
        var dev = cu.Devices.FirstOrDefault(d => d.Id == id);
        if (dev == null) cu.Devices.Add(dev = new Device { Id = id, Since = DateTime.Now });
        dev.FirebaseToken = c.Str("TOKEN_FIREBASE");
        return Ok("Dispositivo registrato");
    }

    static Reply Unsubscribe(Call c)
    {
        var id = c.NeedInt("ID_DISPOSITIVO");
        if (c.Auth().Devices.RemoveAll(d => d.Id == id) == 0) throw NotFound($"Dispositivo {id} non registrato per il cliente");
        return Ok("Dispositivo rimosso");
    }

    static Reply SetPush(Call c)
    {
        var cu = c.Auth();
        cu.Push = (Flag(c.Str("IS_ACTIVE")) ?? throw Bad("IS_ACTIVE non valido (atteso S/N)")) ? "S" : "N";
        return Ok(cu.Push, "FL_PUSH_NOTIF");
    }

    static Reply InviaRichiesta(Call c)
    {
        var cu = c.Auth();
        var id = c.NeedInt("ID_CASISTICA");
        var t = c.S.RequestTypes.FirstOrDefault(x => (int?)x["ID_CASISTICA"] == id) ?? throw NotFound($"Tipo di richiesta {id} non valido");
        var text = c.Need("S_TESTO_MAIL", "testo della richiesta");
        var n = c.S.NextId();
        cu.Requests.Add(Copy(new JsonObject { ["ID_RICHIESTA"] = n, ["CD_CLIENTE"] = cu.Code }, t).Also(o =>
            { o["S_TESTO_MAIL"] = text; o["DT_INSERIMENTO"] = Day(DateTime.Today); }));
        c.S.Log($"[portal] request {n} from {cu.Code} to {t["S_EMAIL"]}: {text}");
        return Ok($"Richiesta n. {n} inviata correttamente");
    }

    static Reply NuovoTicket(Call c)
    {
        var cu = c.Auth();
        var tp = c.Need("CD_TP_TICKET", "tipo ticket");
        var t = c.S.TicketTypes.FirstOrDefault(x => Same((string)x["CD_TP_TICKET"], tp)) ?? throw NotFound($"Tipo ticket {tp} non valido");
        var text = c.Need("S_TESTO", "testo del ticket");
        var title = c.Str("S_TITOLO")?.Trim();
        var n = c.S.NextId();
        cu.Tickets.Add(Copy(new JsonObject { ["ID_TICKET"] = n, ["CD_CLIENTE"] = cu.Code }, t, "CD_TP_TICKET", "DS_TP_TICKET").Also(o =>
        {
            o["S_TITOLO"] = string.IsNullOrEmpty(title) ? (string)t["DS_TP_TICKET"] : title;
            o["S_TESTO"] = text;
            o["STATO"] = "APERTO";
            o["DT_INSERIMENTO"] = Day(DateTime.Today);
        }));
        c.S.Log($"[portal] ticket {n} ({t["CD_TP_TICKET"]}) opened by {cu.Code}");
        return Ok($"Ticket n. {n} aperto correttamente");
    }

    static Reply CustomProperty(Call c)
    {
        c.Auth();
        var k = c.Need("CST_PROP", "proprietà");
        return c.S.CustomProperties.TryGetValue(k, out var v) && !string.IsNullOrEmpty(v) ? Ok(v, "CUSTOM_PROPERTY") : throw NotFound($"Proprietà {k} non definita");
    }

    static Reply SystemParam(Call c) // VALORE typed as asked by "servicetype"
    {
        c.Auth();
        var k = c.Need("CD_PARAM", "parametro");
        if (!c.S.SystemParams.TryGetValue(k, out var v)) throw NotFound($"Parametro {k} non definito");
        JsonNode val = (c.Str("servicetype") ?? "").Trim().ToLowerInvariant() switch
        {
            "int" or "integer" or "long" => int.TryParse(v, out var i) ? i : throw Bad($"Il parametro {k} non è un intero"),
            _ => v,
        };
        return new JsonObject { ["Result"] = "ok", ["VALORE"] = val };
    }

    // Web view: own body (session_token, codice_cliente, id_azienda, password) and reply {url, errormessage}.
    public static Reply WebView(Call c) => Guard(() =>
    {
        if (c.B == null) throw Bad("Richiesta non valida: atteso un oggetto JSON");
        var cu = c.Auth("session_token");
        if (!Same(c.Str("id_azienda"), c.S.IdAzienda)) throw Bad("Azienda non valida");
        if (!Same(c.Str("password"), cu.PasswordHash)) throw WrongCredentials("Credenziali non valide");
        c.Sess.PageKey ??= PortalState.RandomHex(12);
        var r = c.Http.Request;
        return new JsonObject { ["url"] = $"{r.Scheme}://{r.Host}{r.PathBase}{Portal.PaymentsPath}/{c.Sess.PageKey}", ["errormessage"] = "" };
    }, f => new JsonObject { ["url"] = "", ["errormessage"] = f.Message });
}
