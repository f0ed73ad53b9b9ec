// The library's one short example: runs its jobs against the stand-in in stubs/ whose base URL is the argument,
// e.g. `dotnet run --project example http://127.0.0.1:5000`.
using System;
using miscCDC;

// The stub's base URL, without a trailing slash, because every route below is added to it starting
// with a slash.
string stub = args[0];

// The stub serves its CDC routes under /api/, so API_URL ends with that segment and its trailing
// slash.
var hivdr = new miscHIVDR { API_URL = stub + "/api/" };
// The two ROW elements share no common root, and each must be closed, because unclosed XML makes
// the call throw.
int rtn = hivdr.Misc_Upload_CDC("0101090517",
    "<ROW><PTNT_ID>A100000001</PTNT_ID><CASESTATUS>1</CASESTATUS></ROW>" +
    "<ROW><PTNT_ID>B200000002</PTNT_ID><CASESTATUS>1</CASESTATUS></ROW>");
Console.WriteLine("Misc_Upload_CDC: " + rtn + ", GetErrMsg: " + hivdr.GetErrMsg());
Console.WriteLine("Misc_DLHIVDR: " + hivdr.Misc_DLHIVDR("0101090517", "2026/12/15", "D001", "A100000001"));

var nhimi = new miscNHIMI { NHIIMI01_URL = stub + "/imie0000/NHIIMI01.asmx" };
Console.WriteLine("EncodeTo64: " + nhimi.EncodeTo64("0101090517"));
// pubPOST_jason reads its JSON from a file path, not from a string, so the query is first written
// to a temp file.
string jFile = System.IO.Path.GetTempFileName();
System.IO.File.WriteAllText(jFile,
    "{\"HOS_ID\":\"0101090517\",\"FUNC_DATE\":\"2026/12/15\",\"PTNT_ID\":\"B200000002\",\"GET_TYPE\":\"DLHIVDR\"}");
// This posts straight to the stub's route, which refuses an empty HOS_ID and any GET_TYPE other
// than DLHIVDR.
Console.WriteLine("pubPOST_jason: " + nhimi.pubPOST_jason(stub + "/api/GetHIVDRInfoAPI", jFile));
// The stub answers with a soap:Fault and status 500 when the SOAP action name differs from the
// body's first element, which is QueryData here.
Console.WriteLine("Post_NHIIMI01: " + nhimi.Post_NHIIMI01("QueryData",
    "<soap:Envelope xmlns:soap=\"http://schemas.xmlsoap.org/soap/envelope/\"><soap:Body>" +
    "<QueryData xmlns=\"http://localhost/\"><sHospId>0101090517</sHospId><sPatId>B200000002</sPatId></QueryData>" +
    "</soap:Body></soap:Envelope>"));
