/*
 * Checks miscHIVDR against the in-process stub. An upload gets 1 or a refusal text, and rows that
 * are not well-formed XML throw an XmlException. A download gives the stub's records as JSON,
 * stamped with the hospital and date asked for.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using miscCDC;
using Newtonsoft.Json;
using Xunit;

// The stand-in of stubs/, started once in-process on a free 127.0.0.1 port.
public static class Stub
{
    /// <summary>
    /// Port 0 lets the OS pick a free port, so Urls.First() is the real address; the static field
    /// starts the server once, on first use of Stub.
    /// </summary>
    public static readonly string URL = StubServer.Start("http://127.0.0.1:0").Urls.First();
}

public class miscHIVDRTests
{
    /// <summary>
    /// xUnit builds a new test-class instance for each test, so this field is never shared between
    /// tests.
    /// </summary>
    miscHIVDR hivdr = new miscHIVDR { API_URL = Stub.URL + "/api/" };

    [Fact]
    public void Misc_Upload_CDC_AcceptedReturns1()
    {
        // The stub answers an accepted upload with the JSON value 1, and the test expects that
        // same text back from GetErrMsg.
        Assert.Equal(1, hivdr.Misc_Upload_CDC("0101090517", "<ROW><PTNT_ID>A100000001</PTNT_ID></ROW><ROW/>"));
        Assert.Equal("1", hivdr.GetErrMsg());
    }

    [Fact]
    public void Misc_Upload_CDC_RefusedReturns0WithTheExchangesAnswer()
    {
        // With an empty hospital ID the stub answers the string "HOS_ID is empty", and the test
        // expects it as the error message with a return of 0.
        Assert.Equal(0, hivdr.Misc_Upload_CDC("", "<ROW/>"));
        Assert.Equal("HOS_ID is empty", hivdr.GetErrMsg());
    }

    [Fact]
    public void Misc_Upload_CDC_InnerXmlNotWellFormedThrows()
    {
        Assert.Throws<XmlException>(() => hivdr.Misc_Upload_CDC("0101090517", "<ROW>"));
    }

    [Fact]
    public void Misc_DLHIVDR_GivesThePatientsRecords()
    {
        var records = JsonConvert.DeserializeObject<List<miscHIVDR.HIVDRDL>>(
            hivdr.Misc_DLHIVDR("0101090517", "2026/12/15", "D001", "B200000002"));
        var record = Assert.Single(records);
        Assert.Equal("HV0101", record.HOSP_DEQ_NO);
        Assert.Equal("0101090517", record.HOSP_ID);
        Assert.Equal("2026/12/15", record.FUNC_DATE);
        // The stub answers an ID that cases.json doesn't list with an empty list, which serializes
        // as [].
        Assert.Equal("[]", hivdr.Misc_DLHIVDR("0101090517", "2026/12/15", "D001", "Z999999999"));
    }
}
