// Stand-in for the energy supplier's portal web service (used for running and testing the app here),
// not the real service. Hosts the three service paths of the app and a small payments page.
using System.Net;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Nodes;
using Microsoft.AspNetCore.Hosting.Server;
using Microsoft.AspNetCore.Hosting.Server.Features;

namespace PortalStub;

public static class Portal
{
    public const string RestPath = "/TorridexEnergia/PmManagement/jsonStandarservice";        // App.UrlRest
    public const string FilePath = "/TorridexEnergia/PmManagement/JsonStandarserviceFileStream"; // App.UrlRestPDF
    public const string WebViewPath = "/external/api/app/getUrlScadenzario/";                   // App.UrlCustomWebview
    public const string PaymentsPath = "/external/scadenzario";                                 // page handed out by WebViewPath

    /// <summary>Builds the server (not started). args as for a web host, e.g. {"--urls","http://127.0.0.1:0"};
    /// without urls it listens on http://127.0.0.1:5080. dataPath defaults to data.json next to the assembly.</summary>
    public static WebApplication Create(string[] args, string dataPath = null)
    {
        var builder = WebApplication.CreateBuilder(new WebApplicationOptions { Args = args ?? [], ContentRootPath = AppContext.BaseDirectory });
        if (string.IsNullOrEmpty(builder.Configuration["urls"])) builder.WebHost.UseUrls("http://127.0.0.1:5080");
        builder.Logging.AddFilter("Microsoft.AspNetCore", LogLevel.Warning);
        var state = PortalState.Load(dataPath ?? Path.Combine(Path.GetDirectoryName(typeof(Portal).Assembly.Location) ?? AppContext.BaseDirectory, "data.json"));
        builder.Services.AddSingleton(state);
        var app = builder.Build();
        state.Log = m => app.Logger.LogInformation("{Message}", m);

        app.MapPost(RestPath, ctx => Handle(ctx, state, false));
        app.MapPost(FilePath, ctx => Handle(ctx, state, true));
        app.MapPost(WebViewPath, ctx => Handle(ctx, state, false, webView: true));
        app.MapGet(PaymentsPath + "/{key}", (string key) => PaymentsPage(state, key));
        return app;
    }

    /// <summary>The in-memory state of a server made by Create (lock State(app).Sync while reading it).</summary>
    public static PortalState State(WebApplication app) => app.Services.GetRequiredService<PortalState>();

    /// <summary>The bound address after StartAsync, e.g. "http://127.0.0.1:41234" (real port even with port 0).</summary>
    public static string BaseUrl(WebApplication app) =>
        app.Services.GetRequiredService<IServer>().Features.Get<IServerAddressesFeature>()!.Addresses.First().TrimEnd('/');

    static readonly JsonNodeOptions NodeOpts = new() { PropertyNameCaseInsensitive = true };
    static readonly JsonSerializerOptions Out = new() { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };

    static async Task Handle(HttpContext ctx, PortalState st, bool fileService, bool webView = false)
    {
        JsonObject body = null;
        try
        {
            if (await JsonNode.ParseAsync(ctx.Request.Body, NodeOpts) is JsonObject o) { _ = o.Count; body = o; }
        }
        catch (Exception) { }
        Reply r;
        lock (st.Sync) r = webView ? Api.WebView(new Call(body, st, ctx)) : Api.Run(new Call(body, st, ctx), fileService);
        ctx.Response.StatusCode = r.Status;
        if (r.Bytes != null)
        {
            ctx.Response.ContentType = r.ContentType;
            if (r.FileName != null) ctx.Response.Headers.ContentDisposition = $"inline; filename=\"{r.FileName}\"";
            ctx.Response.ContentLength = r.Bytes.Length;
            await ctx.Response.Body.WriteAsync(r.Bytes);
        }
        else
        {
            ctx.Response.ContentType = "application/json; charset=utf-8";
            await ctx.Response.WriteAsync(r.Json.ToJsonString(Out), Encoding.UTF8);
        }
    }

    // The page the app's web view opens: the bills of the session's customer, open ones first.
    static IResult PaymentsPage(PortalState st, string key)
    {
        lock (st.Sync)
        {
            var s = st.Sessions.FirstOrDefault(x => x.PageKey == key);
            if (s == null || st.Session(s.Token) == null)
                return Results.Content(Html("Sessione scaduta", "<p>Accedi di nuovo dall'app.</p>"), "text/html; charset=utf-8", Encoding.UTF8, 403);
            s.LastUse = DateTime.Now;
            var rows = new StringBuilder();
            foreach (var (su, b) in s.Customer.Supplies.SelectMany(su => su.Bills.Select(b => (su, b)))
                .OrderBy(x => (string)x.b["DS_STATO"] == "PAGATA").ThenByDescending(x => PortalState.ParseDate((string)x.b["DT_EMISSIONE"])))
                rows.Append($"<tr><td>{E(su.Type)} {E(su.PodPdr)}</td><td>{E(b["NUM_FATTURA"])}</td><td>{E(b["DT_SCADENZA"])}</td><td>{E(b["IMPORTO"])} €</td><td>{((string)b["DS_STATO"] == "PAGATA" ? "Pagata" : "Da pagare")}</td></tr>");
            return Results.Content(Html("Scadenzario", $"<p>{E(s.Customer.Profile["s_denominazione"])} – cliente {E(s.Customer.Code)}</p>" +
                $"<table border=\"1\"><tr><th>Fornitura</th><th>Fattura</th><th>Scadenza</th><th>Importo</th><th>Stato</th></tr>{rows}</table>"),
                "text/html; charset=utf-8", Encoding.UTF8);
        }
    }

    static string E(object o) => WebUtility.HtmlEncode(o?.ToString() ?? "");
    static string Html(string title, string body) =>
        $"<!DOCTYPE html><html lang=\"it\"><head><meta charset=\"utf-8\"><meta name=\"viewport\" content=\"width=device-width\"><title>{title}</title></head><body><h1>{title}</h1>{body}<p><small>Portale di prova (sostituto del servizio reale).</small></p></body></html>";
}
