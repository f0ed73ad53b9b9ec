using System.IO;
using System.Xml;
using miscCDC;
using Xunit;

public class miscNHIMITests
{
    miscNHIMI nhimi = new miscNHIMI { nhiII = Stub.URL + "/imie0000/NHIIMI01.asmx" };

    [Fact]
    public void EncodeTo64_GivesBase64OfAsciiBytes()
    {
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
        Assert.Equal(reply, File.ReadAllText("pubPOSTResponse.jason"));

        Assert.Contains("<soap:Fault>", nhimi.pubPOST_jason(nhimi.nhiII, jFile));
    }
}
