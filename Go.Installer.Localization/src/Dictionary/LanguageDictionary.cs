/*
 * Loads one locale's key-to-text table from an XML resource embedded in the assembly and serves
 * lookups from it. Loading runs once in the constructor, and failures are logged rather than
 * thrown, so an instance may be empty or only partly filled.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Xml;
using log4net;

namespace Go.Installer.Localization.Dictionary
{
    public class LanguageDictionary : ILanguageDictionary
    {
        public string Locale { get; }
        private readonly IDictionary<string, string> dictionary = new Dictionary<string, string>();
        private static readonly ILog Log = LogManager.GetLogger(typeof(LanguageDictionary));

        public LanguageDictionary(string locale)
        {
            Locale = locale;
            SafeLoad();
        }

        public int Count()
        {
            return dictionary.Count();
        }

        // Locale 문자열로 리소스 데이터 로드
        private void SafeLoad()
        {
            try
            {
                dictionary.Clear();
                var assembly = Assembly.GetExecutingAssembly();
                // Picks the first resource whose name contains Locale, ignoring case; if none
                // matches, resource is null and loading ends in the catch.
                var resource = assembly.GetManifestResourceNames().FirstOrDefault(f => f.IndexOf(Locale, StringComparison.OrdinalIgnoreCase) >= 0);
                var doc = new XmlDocument();
                doc.Load(assembly.GetManifestResourceStream(resource));
                // Treats the document's last node as the root; each child gives its Id attribute
                // as key and its inner text as value.
                var localization = doc.LastChild;
                for (var i = 0; i < localization.ChildNodes.Count; i++)
                {
                    var node = localization.ChildNodes[i];
                    // A duplicate or missing Id throws, which stops the load but keeps the entries
                    // already added.
                    dictionary.Add(node.Attributes["Id"].Value, node.InnerText);

                }
            }
            catch (Exception e)
            {
                Log.Warn("Could not load language with '" + Locale + "' locale.", e);
            }
        }

        // 키에 매치되는 메시지 반환
        public string Get(string key)
        {
            return Contains(key) ? dictionary[key] : "Invalid key '"+key+"' for the locale '"+Locale+"'.";
        }

        public bool Contains(string key)
        {
            return dictionary.ContainsKey(key);
        }
    }

}
