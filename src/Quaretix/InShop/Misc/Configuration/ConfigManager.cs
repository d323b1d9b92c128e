/*
 * Keeps sectioned key/value settings in an in-memory XML document that is loaded from and saved to
 * a file. Lookups go through FindSection and FindValue, which scan child elements in order and
 * return the first match, and every access holds _lock, so threads always see one whole document.
 * LoadConfig parses into a local document and swaps it in only after parsing succeeds, so a failed
 * load leaves the previous settings in place. Writes change only memory until SaveConfig is
 * called.
 */
using System;
using System.Collections;
using System.IO;
using System.Xml;

namespace Quaretix.InShop.Misc.Configuration
{
    /// <summary>
    /// Reads and writes the product's XML configuration file (config.xml). Values are grouped in
    /// named sections:
    /// <code>
    /// &lt;configuration&gt;
    ///   &lt;section name="Shop.DatabaseLayer"&gt;
    ///     &lt;add key="SqlConnectionString" value="..." /&gt;
    ///   &lt;/section&gt;
    /// &lt;/configuration&gt;
    /// </code>
    /// A value or section that does not exist reads as an empty string.
    /// </summary>
    public class ConfigManager
    {
        private const string ROOT_ELEMENT = "configuration";
        private const string SECTION_ELEMENT = "section";
        private const string VALUE_ELEMENT = "add";

        private static ConfigManager _instance;

        private XmlDocument _document;
        private readonly bool _createIfMissing;
        private readonly object _lock = new object();

        public ConfigManager()
            : this(false)
        {
        }

        /// <summary>
        /// createIfMissing lets LoadConfig start an empty configuration when the file does not
        /// exist (SaveConfig then creates it) instead of failing.
        /// </summary>
        public ConfigManager(bool createIfMissing)
        {
            _createIfMissing = createIfMissing;
            // Starting with a root element lets reads and writes work before any LoadConfig, since
            // FindSection reads DocumentElement without a null check.
            _document = CreateEmptyDocument();
        }

        /// <summary>
        /// The first configuration loaded from a file in this application domain, null before any.
        /// </summary>
        public static ConfigManager GetInstance()
        {
            return _instance;
        }

        public void LoadConfig(string fileName)
        {
            XmlDocument doc;
            // With createIfMissing set, a missing file gives an empty document instead of an
            // exception from Load.
            if (_createIfMissing && !File.Exists(fileName))
                doc = CreateEmptyDocument();
            else
            {
                doc = new XmlDocument();
                doc.Load(fileName);
                // FindSection dereferences DocumentElement, so a document without a root is
                // refused here rather than on the first read.
                if (doc.DocumentElement == null)
                    throw new XmlException("Configuration file " + fileName + " has no root element.");
            }
            // Parsing happens outside the lock and only the reference swap is locked, so readers
            // block only briefly and never see a partly loaded document.
            lock (_lock)
                _document = doc;
            // The type lock guards the static field across instances; later loads by other
            // instances do not replace the registered one.
            lock (typeof(ConfigManager))
            {
                if (_instance == null)
                    _instance = this;
            }
        }

        public void SaveConfig(string fileName)
        {
            string dir = Path.GetDirectoryName(fileName);
            // A bare file name gives an empty directory, which means the current folder and needs
            // no creation.
            if (!string.IsNullOrEmpty(dir) && !Directory.Exists(dir))
                Directory.CreateDirectory(dir);
            lock (_lock)
                _document.Save(fileName);
        }

        public bool SectionExists(string section)
        {
            lock (_lock)
                return FindSection(section) != null;
        }

        public bool ValueExists(string section, string key)
        {
            lock (_lock)
                return FindValue(FindSection(section), key) != null;
        }

        public string ReadValue(string section, string key)
        {
            lock (_lock)
            {
                XmlElement value = FindValue(FindSection(section), key);
                // GetAttribute returns an empty string for a missing attribute, so an element
                // without value also reads as empty.
                return value != null ? value.GetAttribute("value") : string.Empty;
            }
        }

        /// <summary>
        /// All values of the section by key; empty when the section does not exist.
        /// </summary>
        public Hashtable ReadValues(string section)
        {
            Hashtable result = new Hashtable();
            lock (_lock)
            {
                XmlElement sectionElement = FindSection(section);
                if (sectionElement != null)
                    foreach (XmlNode node in sectionElement.ChildNodes)
                    {
                        XmlElement value = node as XmlElement;
                        if (value != null && value.Name == VALUE_ELEMENT)
                            result[value.GetAttribute("key")] = value.GetAttribute("value");
                    }
            }
            return result;
        }

        public void WriteValue(string section, string key, string value)
        {
            WriteValue(section, key, value, true);
        }

        /// <summary>
        /// Sets the value; a value (and section) that does not exist yet is added only when
        /// createNew is set.
        /// </summary>
        public void WriteValue(string section, string key, string value, bool createNew)
        {
            lock (_lock)
            {
                XmlElement sectionElement = FindSection(section);
                XmlElement valueElement = FindValue(sectionElement, key);
                if (valueElement == null)
                {
                    // A missing key is skipped silently, but an existing key is still updated
                    // whatever createNew says.
                    if (!createNew) return;
                    if (sectionElement == null)
                    {
                        sectionElement = _document.CreateElement(SECTION_ELEMENT);
                        sectionElement.SetAttribute("name", section);
                        // New sections and values are appended after the existing ones, so the
                        // saved file keeps its order.
                        _document.DocumentElement.AppendChild(sectionElement);
                    }
                    valueElement = _document.CreateElement(VALUE_ELEMENT);
                    valueElement.SetAttribute("key", key);
                    sectionElement.AppendChild(valueElement);
                }
                // Null is stored as an empty string, so a later read cannot tell null from empty.
                valueElement.SetAttribute("value", value ?? string.Empty);
            }
        }

        private static XmlDocument CreateEmptyDocument()
        {
            XmlDocument doc = new XmlDocument();
            doc.AppendChild(doc.CreateXmlDeclaration("1.0", "utf-8", null));
            doc.AppendChild(doc.CreateElement(ROOT_ELEMENT));
            return doc;
        }

        private XmlElement FindSection(string section)
        {
            foreach (XmlNode node in _document.DocumentElement.ChildNodes)
            {
                XmlElement element = node as XmlElement;
                // Element names and section names are compared with ordinal, case-sensitive
                // equality.
                if (element != null && element.Name == SECTION_ELEMENT && element.GetAttribute("name") == section)
                    return element;
            }
            return null;
        }

        private static XmlElement FindValue(XmlElement section, string key)
        {
            // Accepting a null section lets callers pass FindSection's result straight in without
            // checking it first.
            if (section == null) return null;
            foreach (XmlNode node in section.ChildNodes)
            {
                XmlElement element = node as XmlElement;
                if (element != null && element.Name == VALUE_ELEMENT && element.GetAttribute("key") == key)
                    return element;
            }
            return null;
        }
    }
}
