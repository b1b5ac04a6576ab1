/*
 * Static helpers for conversions, XML building and cleaning, display formatting and WCF binding
 * setup. Dictionaries and query strings become XML text through XElement. XmlCleaner turns a
 * response into namespace-free text by rebuilding it through RemoveAllNamespaces and then
 * stripping short attributes with a regex.
 */
using System.Xml.Linq;
using System.Linq;
using System;
using System.Collections.Generic;
using ValtaTra.Engage.Portable.Enums;
using System.Text.RegularExpressions;
using System.ServiceModel;
using System.IO;

namespace ValtaTra.Engage.Portable
{
    public class Utilities
    {
        public static int StringToInt(object numberString)
        {
            int number = 0;

            // Unparsable text gives 0, because TryParse sets the out value to 0 on failure; a null
            // argument throws on ToString.
            int.TryParse(numberString.ToString(), out number);

            return number;
        }

        public static string Bool2Text(bool val)
        {
            return (val ? "Y" : "N");
        }

        public static bool Text2Bool(string val)
        {
            // Only an exact upper case "Y" is true; "y" or null gives false.
            return (val == "Y" ? true : false);
        }


        public static string GenerateXML(Dictionary<string, string> d)
        {
            string ret = "";

            foreach (KeyValuePair<string, string> kv in d)
            {
                // Parameters are joined with no root element, in dictionary enumeration order.
                ret += CreateXMLParameter(kv.Key, kv.Value);
            }

            return ret;
        }

        /// <summary>
        /// Generate a standard engage parameter
        /// </summary>
        public static string CreateXMLParameter(string name, string value)
        {
         
            XElement xml = new XElement("parameter",
                                  new XAttribute("name", name),
                                  value);

            return xml.ToString();

        }

        /// <summary>
        /// Convert a querystring into an XML doc
        /// </summary>
        public static string QueryStringToXml(string QueryString, string RootNode)
        {
            Dictionary<string, string> d = new Dictionary<string, string>();

            string[] Q = QueryString.Split('&');
            foreach (string s in Q)
            {
                // Only the text between the first and second = is kept, so "a=b=c" gives the value
                // b. Pairs without = are skipped, nothing is URL-decoded, and a repeated key makes
                // Add throw.
                string[] KV = s.Split('=');
                if (KV.Length > 1)
                {
                    string k = KV[0].Trim();
                    string v = KV[1].Trim();
                    d.Add(k, v);
                }
            }

            // Keys become element names, so each must be a valid XML name; "a=1&b=2" with root r
            // gives <r><a>1</a><b>2</b></r>.
            XDocument oXml = new XDocument(
                           new XElement(RootNode,
                            d
                                .Select(p => new XElement(p.Key, p.Value))
                           )
                        );
            return oXml.ToString();
        }

        /// <summary>
        /// Extract the data from the response xml and skip over the attributes
        /// </summary>
        public static string XmlCleaner(string data)
        {

            XDocument doc = XDocument.Parse(data, LoadOptions.PreserveWhitespace);
            doc
                .Descendants()
                .Attributes().Where(a => a.IsNamespaceDeclaration)
                .Remove();
            XElement root = RemoveAllNamespaces(XElement.Parse(doc.ToString()));

            string xmlCleaner = root.ToString();
            // Removes word="word" or word="x:word" pairs anywhere in the text, element content
            // included; values with spaces or other punctuation stay.
            xmlCleaner = Regex.Replace(xmlCleaner, @"\w+=""\w:\w+""|\w+=""\w+""", "");

            return xmlCleaner;
        }
        //recursive namespace remover
        public static XElement RemoveAllNamespaces(XElement e)
        {
            // Names lose their namespaces, so two attributes with the same local name in different
            // namespaces would make this constructor throw.
            return new XElement(e.Name.LocalName,
              (from n in e.Nodes()
               select ((n is XElement) ? RemoveAllNamespaces(n as XElement) : n)),
                  (e.HasAttributes) ?
                    (from a in e.Attributes()
                     where (!a.IsNamespaceDeclaration)
                     select new XAttribute(a.Name.LocalName, a.Value)) : null);
        }



        public static string StringFormat(FormatType type, string s, string empty, bool throwExc = false)
        {
            if (string.IsNullOrEmpty(s)) return empty;

            try
            {
                switch (type)
                {
                    case FormatType.DATETIME:
                        // Dates print as a two-digit day, an abbreviated month and a four-digit
                        // year; parsing and currency formatting both use the current culture.
                        return string.Format("{0:dd-MMM-yyyy}", DateTime.Parse(s));
                    case FormatType.CURRENCY:
                        return string.Format("{0:c}", decimal.Parse(s));
                    default:
                        return s;
                }
            }
            catch (Exception e)
            {
                // A parse failure returns empty unless throwExc is set, in which case the
                // exception propagates.
                if (throwExc)
                    throw e;

                return empty;
            }
        }

        public static string GetGuid()
        {
            return Guid.NewGuid().ToString();
        }

        public static BasicHttpBinding CreateBasicHttpBinding(int timeSpanSeconds = 30)
        {
            // One timeout, in seconds, covers send, open and receive; 90 gives 1 minute 30
            // seconds.
            return new BasicHttpBinding
            {
                Name = "basicHttpBinding",
                MaxBufferSize = int.MaxValue,
                MaxReceivedMessageSize = int.MaxValue,
                SendTimeout = new System.TimeSpan(0, 0, timeSpanSeconds),
                OpenTimeout = new System.TimeSpan(0, 0, timeSpanSeconds),
                ReceiveTimeout = new System.TimeSpan(0, 0, timeSpanSeconds)
            };
        }

        public static byte[] GetBytesFromStream(Stream input)
        {
            using (MemoryStream ms = new MemoryStream())
            {
                // Copies from the stream's current position to its end; input is not disposed
                // here, so the caller keeps ownership of it.
                input.CopyTo(ms);
                return ms.ToArray();
            }
        }

    }
}
