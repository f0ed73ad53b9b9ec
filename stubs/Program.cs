// Stand-in for the CDC exchange API server, which can't be had here: serves /api/UpExcCdcAPI and
// /api/GetHIVDRInfoAPI on the URL given as the argument, e.g. `dotnet run --project stubs http://127.0.0.1:5000`.
using System.Text.Json;
using System.Xml;
using exchange_his2API_sample;

StubServer.Start(args[0]).WaitForShutdown();

public static class StubServer
{
    public static WebApplication Start(string url)
    {
        var builder = WebApplication.CreateBuilder();
        builder.WebHost.UseUrls(url);
        var app = builder.Build();
        var cases = JsonSerializer.Deserialize<Dictionary<string, List<Dictionary<string, string>>>>(
            File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "cases.json")));

        app.MapPost("/api/UpExcCdcAPI", (ExcCdcPostDataApiModel m) =>
        {
            if (string.IsNullOrEmpty(m.HOS_ID)) return Results.Json("HOS_ID is empty");
            if (string.IsNullOrEmpty(m.DATA_TYPE)) return Results.Json("DATA_TYPE is empty");
            try { new XmlDocument().LoadXml(m.DATA_LIST ?? ""); }
            catch (XmlException e) { return Results.Json("DATA_LIST is not well-formed XML: " + e.Message); }
            return Results.Json(1);
        });

        app.MapPost("/api/GetHIVDRInfoAPI", (GetHIVDRInfoAPI q) =>
        {
            if (string.IsNullOrEmpty(q.HOS_ID)) return Results.Json("HOS_ID is empty");
            if (q.GET_TYPE != "DLHIVDR") return Results.Json("GET_TYPE is not DLHIVDR");
            var records = cases.GetValueOrDefault(q.PTNT_ID ?? "") ?? new();
            return Results.Json(records.Select(r =>
                new Dictionary<string, string>(r) { ["HOSP_ID"] = q.HOS_ID, ["FUNC_DATE"] = q.FUNC_DATE }));
        });

        app.Start();
        return app;
    }
}
