/*
 * Talks to a remote web service in two ways. pubPOST_jason sends the contents of a JSON file and
 * returns the reply, also saving a successful reply to a local file. Post_NHIIMI01 sends a SOAP
 * XML envelope to the fixed NHIIMI01_URL and returns the raw response. Both encode the body as
 * UTF-8 and set the process-wide protocol to TLS 1.2 before connecting. EncodeTo64 is a standalone
 * Base64 helper, and the methods share no state beyond the URL field and the ServicePointManager
 * settings.
 */
using System;
using System.IO;
using System.Text;
using System.Net;
using System.Xml;
using System.Security.Cryptography.X509Certificates;
using System.Net.Security;

namespace miscCDC
{
    public class miscNHIMI
    {
        public string NHIIMI01_URL = "https://medcloudws.nhi.gov.tw:7008/imie0000/NHIIMI01.asmx";

        public class VNHI_Download_Jason
        {
            public string RtnCode { get; set; }
            public string Tx_result_txt { get; set; }
            public string Tx_result_json { get; set; }
        }

        /// <summary>
        /// Converts the string's UTF-8 bytes to Base64; for example, "ab" (bytes 0x61 0x62) becomes
        /// "YWI=". A null argument throws from GetBytes.
        /// </summary>
        public string EncodeTo64(string toEncode)
        {
            var toEncodeAsBytes = System.Text.Encoding.UTF8.GetBytes(toEncode);
            var returnValue = System.Convert.ToBase64String(toEncodeAsBytes);
            return returnValue;
        }

        /// <summary>
        /// jFile is a file path, not JSON text; the whole file is read and re-encoded as UTF-8.
        /// Returns the reply body on success, the error body on an HTTP error, or the exception
        /// message when no reply arrived, so callers can't tell these apart by type.
        /// </summary>
        public string pubPOST_jason(string vURL, string jFile)
        {
            StreamReader srData = new StreamReader(jFile);
            string sTmp = srData.ReadToEnd();
            srData.Close();
            byte[] buffer = Encoding.UTF8.GetBytes(sTmp);

            // SSL/TLS for HTTPS
            ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;
            ServicePointManager.ServerCertificateValidationCallback =
                new RemoteCertificateValidationCallback(
                    delegate (object s, X509Certificate cert,
                               X509Chain chain, SslPolicyErrors err)
                    {
                        return err == SslPolicyErrors.None;
                    });

            HttpWebRequest httpRequest = (HttpWebRequest)WebRequest.Create(vURL);
            httpRequest.Method = "POST";
            httpRequest.ContentType = "application/json";
            // The length must be the byte count, not the string length: "é" is one char but two
            // UTF-8 bytes.
            httpRequest.ContentLength = buffer.Length;

            // This write happens outside the try, so a connection failure here propagates to the
            // caller instead of returning a message.
            using (Stream stream = httpRequest.GetRequestStream())
            {
                stream.Write(buffer, 0, buffer.Length);
            }

            try
            {
                HttpWebResponse response = (HttpWebResponse)httpRequest.GetResponse();
                StreamReader sr = new StreamReader(response.GetResponseStream());

                String Tx_result_json = sr.ReadToEnd();
                sr.Close();
                // Overwrites this file in the current working directory on every successful call.
                File.WriteAllText("pubPOSTResponse.jason", Tx_result_json);

                return Tx_result_json;
            }
            catch (WebException e)
            {
                // A missing Response means the failure came before any HTTP reply, such as a name
                // lookup or TLS error.
                if (e.Response == null) return e.Message;
                StreamReader sr = new StreamReader(e.Response.GetResponseStream());
                String sErr = sr.ReadToEnd();
                sr.Close();
                return sErr;
            }
        }

        /// <summary>
        /// SOAPxml must be a well-formed XML document, or LoadXml throws XmlException. Unlike
        /// pubPOST_jason, this method lets WebException from an HTTP error status reach the caller.
        /// </summary>
        public string Post_NHIIMI01(string vFunc, string SOAPxml)
        {
            // Create a soap-envelope and load xml data into there from
            // some third party.
            XmlDocument SOAPReqBody = new XmlDocument();
            SOAPReqBody.LoadXml(SOAPxml);
            // The body is the document as re-serialized by XmlDocument, not the caller's exact
            // text.
            string soapstr = SOAPReqBody.OuterXml;
            byte[] buffer = Encoding.UTF8.GetBytes(soapstr);

            // SSL/TLS for HTTPS
            ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;

            // Create HttpWebRequest.
            HttpWebRequest httpRequest =
              (HttpWebRequest)WebRequest.Create(NHIIMI01_URL);
            // No certificate callback is set here, so whichever callback was last installed for
            // the process, such as by pubPOST_jason, applies.
            httpRequest.Method = "POST";
            httpRequest.ContentType = "text/xml; charset=utf-8";
            httpRequest.ContentLength = buffer.Length;
            // The SOAPaction header is a fixed prefix followed by vFunc, so vFunc must be the bare
            // operation name.
            httpRequest.Headers.Add("SOAPaction", "http://localhost/" + vFunc);

            using (Stream stream = httpRequest.GetRequestStream())
            {
                stream.Write(buffer, 0, buffer.Length);
            }

            // Get HttpWebResponse
            HttpWebResponse httpResponse =
                (HttpWebResponse)httpRequest.GetResponse();

            StreamReader responseStream =
                new StreamReader(httpResponse.GetResponseStream());

            String sResult = responseStream.ReadToEnd();
            responseStream.Close();
            return sResult;
        }
    }
}
