// Stand-in for the CDC exchange API server, which can't be had here: serves /api/UpExcCdcAPI and
// /api/GetHIVDRInfoAPI on the URL given as the argument, e.g. `dotnet run --project stubs http://127.0.0.1:5000`.
// At /imie0000/NHIIMI01.asmx it is also a plain stand-in for the NHI MediCloud SOAP service: it answers an operation
// with the parameters it received, and nothing more.
using System.Security;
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

        app.MapPost("/imie0000/NHIIMI01.asmx", async (HttpRequest req) =>
        {
            string op = req.Headers["SOAPaction"].ToString().Trim('"').Replace("http://localhost/", "");
            var doc = new XmlDocument();
            var ns = new XmlNamespaceManager(doc.NameTable);
            ns.AddNamespace("soap", SoapNs);
            XmlNode call = null;
            string why = null;
            try
            {
                doc.LoadXml(await new StreamReader(req.Body).ReadToEndAsync());
                call = doc.SelectSingleNode("/soap:Envelope/soap:Body/*", ns);
            }
            catch (XmlException e) { why = e.Message; }
            why ??= call == null ? "not a SOAP envelope"
                : call.LocalName != op ? "SOAPaction " + op + " does not match the body's " + call.LocalName : null;
            if (why != null)
                return Soap("<soap:Fault><faultcode>soap:Client</faultcode><faultstring>" + SecurityElement.Escape(why) + "</faultstring></soap:Fault>", 500);
            string received = string.Join(";", call.ChildNodes.OfType<XmlElement>().Select(p => p.LocalName + "=" + p.InnerText));
            return Soap("<" + op + "Response xmlns=\"" + SecurityElement.Escape(call.NamespaceURI) + "\"><" + op + "Result>"
                + SecurityElement.Escape(received) + "</" + op + "Result></" + op + "Response>", 200);
        });

        app.Start();
        return app;
    }

    const string SoapNs = "http://schemas.xmlsoap.org/soap/envelope/";

    static IResult Soap(string body, int status) => Results.Text(
        "<soap:Envelope xmlns:soap=\"" + SoapNs + "\"><soap:Body>" + body + "</soap:Body></soap:Envelope>",
        "text/xml; charset=utf-8", statusCode: status);
}
