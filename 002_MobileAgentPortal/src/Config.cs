/*
 * Reads text resources embedded in the assembly, naming each one from Config's namespace, a folder
 * segment and the given name. GetHtml and GetXML search the assembly that holds ResourceLoader,
 * while GetValue searches the one passed in.
 */
using System.IO;
using System.Reflection;
using System.Xml.Linq;

namespace MobileAgentPortal

{
    public class Config
    {
        public string GetValue(string key, Assembly a)
        {
            // A missing key element makes Element return null, so reading Value then throws a
            // NullReferenceException.
            string name = $"{this.GetType().Namespace}.config.xml";

            using (Stream stream = ResourceLoader.GetEmbeddedResourceStream(a, name))
            using (StreamReader reader = new StreamReader(stream))
            {
                return XDocument.Parse(reader.ReadToEnd())
                        .Element("config").Element(key).Value;
            }
        }

        public string GetHtml(string pg)
        {
            Assembly a = typeof(ResourceLoader).GetTypeInfo().Assembly;
            // For example, GetHtml("BankPage") reads the resource
            // "MobileAgentPortal.html.BankPage.html"; the ".html" extension is added here.
            string name = $"{this.GetType().Namespace}.html.{pg}.html";

            using (Stream stream = ResourceLoader.GetEmbeddedResourceStream(a, name))
            using (StreamReader reader = new StreamReader(stream))
            {
                return reader.ReadToEnd().ToString();
            }
        }

        public string GetXML(string file)
        {
            Assembly a = typeof(ResourceLoader).GetTypeInfo().Assembly;
            // Unlike GetHtml, no extension is added, so the file name must include one.
            string name = $"{this.GetType().Namespace}.xml.{file}";

            using (Stream stream = ResourceLoader.GetEmbeddedResourceStream(a, name))
            using (StreamReader reader = new StreamReader(stream))
            {
                return reader.ReadToEnd().ToString();
            }
        }
    }
}
