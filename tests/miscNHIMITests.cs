/*
 * Checks miscNHIMI against the shared stub and against a second in-process HTTPS server that has a
 * self-signed certificate. The SOAP test relies on the stub echoing the call's parameters as
 * name=value pairs joined by semicolons. The JSON test posts a file's contents and expects the
 * reply to be both returned and written to pubPOSTResponse.jason. The last test expects both kinds
 * of call to refuse an untrusted certificate.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Xml;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Hosting;
using miscCDC;
using Xunit;

public class miscNHIMITests
{
    miscNHIMI nhimi = new miscNHIMI { NHIIMI01_URL = Stub.URL + "/imie0000/NHIIMI01.asmx" };

    [Fact]
    public void EncodeTo64_GivesBase64OfUtf8Bytes()
    {
        // "HIVDR" is five bytes, so its Base64 form ends in one "=" of padding, and empty input
        // gives the empty string.
        Assert.Equal("SElWRFI=", nhimi.EncodeTo64("HIVDR"));
        Assert.Equal("", nhimi.EncodeTo64(""));
    }

    [Fact]
    public void Post_NHIIMI01_GetsTheResultOfItsCall()
    {
        string reply = nhimi.Post_NHIIMI01("QueryData",
            "<soap:Envelope xmlns:soap=\"http://schemas.xmlsoap.org/soap/envelope/\"><soap:Body>" +
            "<QueryData xmlns=\"http://localhost/\"><sHospId>0101090517</sHospId><sPatId>B200000002</sPatId></QueryData>" +
            "</soap:Body></soap:Envelope>");
        // The stub joins each child element's name and text with ";", in document order, inside
        // QueryDataResult.
        Assert.Contains("<QueryDataResult>sHospId=0101090517;sPatId=B200000002</QueryDataResult>", reply);
    }

    [Fact]
    public void Post_NHIIMI01_XmlNotWellFormedThrows()
    {
        Assert.Throws<XmlException>(() => nhimi.Post_NHIIMI01("QueryData", "<soap:Envelope>"));
    }

    [Fact]
    public void pubPOST_jason_ReturnsAndWritesTheReply_OrTheErrorBody()
    {
        string jFile = Path.GetTempFileName();
        File.WriteAllText(jFile, "{\"HOS_ID\":\"0101090517\",\"PTNT_ID\":\"B200000002\",\"GET_TYPE\":\"DLHIVDR\"}");

        string reply = nhimi.pubPOST_jason(Stub.URL + "/api/GetHIVDRInfoAPI", jFile);
        Assert.Contains("\"HOSP_DEQ_NO\":\"HV0101\"", reply);
        // The reply file is named relative to the working directory, so the test reads it from
        // there.
        Assert.Equal(reply, File.ReadAllText("pubPOSTResponse.jason"));

        // A JSON body is not XML, so the stub's SOAP route answers with a soap:Fault and status
        // 500; the test expects that error body to be returned rather than thrown.
        Assert.Contains("<soap:Fault>", nhimi.pubPOST_jason(nhimi.NHIIMI01_URL, jFile));
    }

    // A server on 127.0.0.1 whose self-signed certificate nobody trusts.
    static readonly string UntrustedURL = StartUntrusted();

    static string StartUntrusted()
    {
        // The certificate is valid from a day ago to a day ahead, so only its lack of trust, not
        // its dates, can make the client refuse it.
        var cert = new CertificateRequest("CN=127.0.0.1", RSA.Create(2048), HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1)
            .CreateSelfSigned(DateTimeOffset.Now.AddDays(-1), DateTimeOffset.Now.AddDays(1));
        var builder = WebApplication.CreateBuilder();
        // Port 0 picks a free port again, and UseHttps makes the loopback listener serve only
        // HTTPS with this certificate.
        builder.WebHost.ConfigureKestrel(k => k.Listen(IPAddress.Loopback, 0, l => l.UseHttps(cert)));
        var app = builder.Build();
        // Every request, whatever its path or method, gets this same text, so receiving it would
        // mean the certificate was accepted.
        app.Run(c => c.Response.WriteAsync("untrusted reply"));
        app.Start();
        return app.Urls.First();
    }

    [Fact]
    public void Https_UntrustedCertificateIsRefused()
    {
        string jFile = Path.GetTempFileName();
        File.WriteAllText(jFile, "{}");
        // Expects pubPOST_jason to return something other than the server's text, without
        // throwing.
        Assert.NotEqual("untrusted reply", nhimi.pubPOST_jason(UntrustedURL, jFile));

        // A plain-HTTP call to the stub through miscHIVDR runs before the second untrusted
        // request, and its result is not checked.
        new miscHIVDR { API_URL = Stub.URL + "/api/" }.Misc_DLHIVDR("0101090517", "2026/12/15", "D001", "B200000002");
        // This changes only this test's instance, so the other tests keep the stub URL.
        nhimi.NHIIMI01_URL = UntrustedURL;
        // Post_NHIIMI01 is expected to throw WebException here, while pubPOST_jason returned
        // instead; "<QueryData/>" is well-formed, unlike the body in the XmlException test.
        Assert.Throws<WebException>(() => nhimi.Post_NHIIMI01("QueryData", "<QueryData/>"));
    }
}
