using System.Xml;

namespace ExchangeXML_DLL
{
    public class mkXMLClass
    {
        // One exchange document: HEADER (hospital, data type, memo) and BODY (the rows' inner XML).
        // Inner XML that is not well-formed throws XmlException.
        public string mkXMLStr(string HOS_ID, string DATA_TYPE, string innerXml, string MEMO)
        {
            XmlDocument xmlDoc = new XmlDocument();
            XmlElement root = xmlDoc.CreateElement("EXCHANGE");
            xmlDoc.AppendChild(root);

            XmlElement header = xmlDoc.CreateElement("HEADER");
            root.AppendChild(header);
            header.AppendChild(xmlDoc.CreateElement("HOS_ID")).InnerText = HOS_ID;
            header.AppendChild(xmlDoc.CreateElement("DATA_TYPE")).InnerText = DATA_TYPE;
            header.AppendChild(xmlDoc.CreateElement("MEMO")).InnerText = MEMO;

            root.AppendChild(xmlDoc.CreateElement("BODY")).InnerXml = innerXml;
            return xmlDoc.OuterXml;
        }
    }
}
