/*
 * Sends HIVDR data to a JSON web API under API_URL and fetches HIVDR data from it. Misc_Upload_CDC
 * wraps the caller's inner XML through mkXMLClass and packs it with a message id and timestamp
 * into the nested ExcCdcPostDataApiModel. It posts that through PostProduct and records the reply
 * in error_list and finish_cnt, which GetErrMsg then reads back. Misc_DLHIVDR posts a nested
 * GetHIVDRInfoAPI request the same way and hands back the raw reply. All traffic goes through
 * PostProduct, which resets process-wide TLS settings on every call.
 */
using System;
using System.Net.Http;
using System.Text;
using ExchangeXML_DLL;
using Newtonsoft.Json;
using System.Net;
using System.Security.Cryptography.X509Certificates;
using System.Net.Security;

namespace miscCDC
{
    public class miscHIVDR
    {
        /// <summary>
        /// Misc_Upload_CDC sets this to 1 when the reply parses to "1" and to 0 otherwise, so it
        /// reflects only the last upload.
        /// </summary>
        public int finish_cnt = 0;
        public int error_cnt = 0;

        public string HOSP_ID;
        public string folderName;
        public string nMSGID;
        /// <summary>
        /// Holds the reply text of the last upload, whether or not it succeeded, and is what
        /// GetErrMsg returns; it stays null until an upload runs.
        /// </summary>
        public string error_list;
        public string Model;
        /// <summary>
        /// Each method appends an endpoint name directly, so this base must end with a slash.
        /// </summary>
        public string API_URL = "https://10.241.219.42:50000/api/";

        public string GetErrMsg()
        {
            return error_list;
        }

        /// <summary>
        /// Posts param as a UTF-8 JSON body and blocks on .Result until the reply body is read. The
        /// body is returned whatever the HTTP status, and transport errors surface as an
        /// AggregateException from .Result.
        /// </summary>
        public string PostProduct(string URL, string param)
        {
            var httpContent = new StringContent(param, Encoding.UTF8, "application/json");

            // SSL/TLS for HTTPS
            ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;
            // Replaces the callback for every request in the process and accepts a certificate
            // only when no SslPolicyErrors are reported.
            ServicePointManager.ServerCertificateValidationCallback =
                new RemoteCertificateValidationCallback(
                    delegate (object s, X509Certificate cert,
                               X509Chain chain, SslPolicyErrors err)
                    {
                        return err == SslPolicyErrors.None;
                    });

            using (HttpClient httpClient = new HttpClient())
            using (var httpResult = httpClient.PostAsync(URL, httpContent).Result)
            {
                return httpResult.Content.ReadAsStringAsync().Result;
            }
        }

        /// <summary>
        /// Returns 1 when the server's JSON reply is the value 1 and 0 otherwise. The HOSP_ID
        /// parameter, not the field, goes into both the XML and the message.
        /// </summary>
        public int Misc_Upload_CDC(string HOSP_ID, string dbInnerXml)
        {
            string xmlStr = new mkXMLClass().mkXMLStr(HOSP_ID, "DLHIVDR", dbInnerXml, "");
            // MSGID is the local time as a file time (100-ns ticks since 1601 UTC), so two calls
            // in the same tick repeat an id. DateTime.Now is read separately for TIME, so the two
            // values can differ slightly.
            string postJSon = JsonConvert.SerializeObject(new ExcCdcPostDataApiModel
            {
                MSGID = DateTime.Now.ToFileTime().ToString(),
                TIME = DateTime.Now.ToString("yyyy/MM/dd HH:mm:ss"),
                DATA_TYPE = "HIVDR",
                HOS_ID = HOSP_ID,
                DATA_LIST = xmlStr
            });

            string URL = API_URL + "UpExcCdcAPI";
            // The reply is parsed as JSON, so a body of 1 and a body of "1" both print as "1". A
            // JSON null becomes the empty string, and a body that is not JSON throws
            // JsonReaderException.
            var objResult = JsonConvert.DeserializeObject(PostProduct(URL, postJSon)) ?? "";

            // For example, a reply of 1 gives finish_cnt 1 and error_list "1". A reply of
            // {"msg":"x"} gives 0, and error_list holds that object's JSON text.
            if (objResult.ToString() == "1")
            {
                error_list = objResult.ToString();
                this.finish_cnt = 1;
            }
            else
            {
                error_list = objResult.ToString();
                this.finish_cnt = 0;
            }

            return this.finish_cnt;
        }

        /// <summary>
        /// Sends the request with an empty Signature and EncodeData 0 and returns the server's
        /// reply unparsed, so the caller must read any error from that text.
        /// </summary>
        public string Misc_DLHIVDR(string HOSP_ID, string RDATE, string DISPID, string PTNT_ID)
        {
            GetHIVDRInfoAPI apiModel = new GetHIVDRInfoAPI()
            {
                HOS_ID = HOSP_ID,
                FUNC_DATE = RDATE,
                PRSN_ID = DISPID,
                PTNT_ID = PTNT_ID,
                GET_TYPE = "DLHIVDR",
                Signature = "",
                EncodeData = 0
            };

            string URL = API_URL + "GetHIVDRInfoAPI";
            return PostProduct(URL, JsonConvert.SerializeObject(apiModel));
        }

        /// <summary>
        /// Code inside this class binds to this nested type ahead of any other
        /// ExcCdcPostDataApiModel, so uploads carry no TOTALCOUNT.
        /// </summary>
        public class ExcCdcPostDataApiModel
        {
            public string MSGID { get; set; }
            public string TIME { get; set; }
            public string DATA_TYPE { get; set; }
            public string DATA_LIST { get; set; }
            public string HOS_ID { get; set; }
        }

        public class HIVDRDL
        {
            public string memo3 { get; set; }
            public string HOSP_ID { get; set; }
            public string FUNC_DATE { get; set; }
            public string HOSPITALID { get; set; }
            public string CASESTATUS { get; set; }
            public string CASEINDATE { get; set; }
            public string CASEOUTDATE { get; set; }
            public string HOSP_DEQ_NO { get; set; }
            public string CASE_TYPE { get; set; }
            public string CASE_CUT { get; set; }
            public string ALERT { get; set; }
        }

        /// <summary>
        /// Serialized as is into the download request, so the property names become the JSON keys.
        /// </summary>
        public class GetHIVDRInfoAPI
        {
            public string HOS_ID { get; set; }
            public string FUNC_DATE { get; set; }
            public string PRSN_ID { get; set; }
            public string PTNT_ID { get; set; }
            public string GET_TYPE { get; set; }
            public string Signature { get; set; }
            public int EncodeData { get; set; }
        }
    }
}
