/*
 * Reads the settings of one named object from an exchange configuration XML. Both constructors end
 * in Load, which throws EXmlReadExchangeConfig when the file can't be loaded or the element is
 * missing. Load then wraps the element in an ExchConfigItem and copies its attributes into private
 * fields that are exposed through getters only. Flags fall back to false, and XmlFile is the only
 * string given a computed default. Nothing changes after construction.
 */
using System;
using System.Xml;

using Quaretix.InShop.Misc.General;

namespace Quaretix.InShop.BusinessLayer.DataExchangeConfig
{
    /// <summary>
    /// Exchange configuration of one object (e.g. PRODUCT, LEVEL): the element of that name directly
    /// under the document root. Its attributes drive the exchange of the object, its element
    /// children are the exchanged properties (RootItem).
    /// </summary>
    public class ExchConfig
    {
        /// <summary>
        /// Takes an already loaded document, so there are no load errors to wrap; a missing element
        /// still throws from Load.
        /// </summary>
        public ExchConfig(XmlDocument Document, string Name)
        {
            Load(Document, Name);
        }

        public ExchConfig(string Path, string Name)
        {
            XmlDocument doc = new XmlDocument();
            // Any load failure, such as a missing file or malformed XML, is wrapped so that
            // callers catch one exception type.
            try
            {
                doc.Load(Path);
            }
            catch (Exception ex)
            {
                throw new EXmlReadExchangeConfig(ex);
            }
            Load(doc, Name);
        }

        private void Load(XmlDocument Document, string Name)
        {
            // A document with no root element counts as a missing configuration. The XmlNode
            // indexer returns the first child element with that name, so later duplicates are
            // ignored.
            XmlNode Node = Document.DocumentElement == null ? null : Document.DocumentElement[Name];
            if (Node == null)
                throw new EXmlReadExchangeConfig(new Exception("Konfigurace " + Name + " nebyla nalezena."));

            // The root item is built from the same node; ImportModeEnum reads from it rather than
            // from a field here.
            _RootItem = new ExchConfigItem(Node);

            // Each flag passes false to ConvertToBool as the fallback value.
            _Bind = StaticFunctions.ConvertToBool(StaticFunctions.GetAttributeValue(Node, "Bind"), false);
            _IsDisabled = StaticFunctions.ConvertToBool(StaticFunctions.GetAttributeValue(Node, "IsDisabled"), false);
            _SkipIfSourceFileMissing = StaticFunctions.ConvertToBool(StaticFunctions.GetAttributeValue(Node, "SkipIfSourceFileMissing"), false);
            _ExportFilesDisabled = StaticFunctions.ConvertToBool(StaticFunctions.GetAttributeValue(Node, "ExportFilesDisabled"), false);
            // Without XmlFile the data file is named after the object, as the export writes it.
            _XmlFile = StaticFunctions.GetAttributeValue(Node, "XmlFile", Node.Name + ".xml");

            // The three pre-import strings are stored as read; they are not checked against each
            // other here.
            _PreImportAssembly = StaticFunctions.GetAttributeValue(Node, "PreImportAssembly");
            _PreImportClass = StaticFunctions.GetAttributeValue(Node, "PreImportClass");
            _PreImportMethod = StaticFunctions.GetAttributeValue(Node, "PreImportMethod");

            // The transformation strings are read whether or not Transformation is true.
            _Transformation = StaticFunctions.ConvertToBool(StaticFunctions.GetAttributeValue(Node, "Transformation"), false);
            _TransformationFile = StaticFunctions.GetAttributeValue(Node, "TransformationFile");
            _TransformationSchema = StaticFunctions.GetAttributeValue(Node, "TransformationSchema");
            _TransformationAssembly = StaticFunctions.GetAttributeValue(Node, "TransformationAssembly");
            _TransformationExtensionObjectType = StaticFunctions.GetAttributeValue(Node, "TransformationExtensionObjectType");
            _TransformationExtensionObjectNamespace = StaticFunctions.GetAttributeValue(Node, "TransformationExtensionObjectNamespace");
            _TransformationParameterName = StaticFunctions.GetAttributeValue(Node, "TransformationParameterName");
            _TransformationParameterNamespace = StaticFunctions.GetAttributeValue(Node, "TransformationParameterNamespace");
            _TransformationParameterValue = StaticFunctions.GetAttributeValue(Node, "TransformationParameterValue");
            _TransformationParameterType = StaticFunctions.GetAttributeValue(Node, "TransformationParameterType");
        }

        private ExchConfigItem _RootItem;
        /// <summary>
        /// Polozka celeho objektu (jmeno uzlu, vlastnosti jako child items)
        /// </summary>
        public ExchConfigItem RootItem
        {
            get { return _RootItem; }
        }

        /// <summary>
        /// Zpusob importu objektu, z atributu ItemImportMode (bez nej ALWAYS).
        /// </summary>
        public ExchConfigItem.EnumItemImportMode ImportModeEnum
        {
            // Delegates to the root item; for example, a node without ItemImportMode yields
            // ALWAYS, as that item parses it.
            get { return _RootItem.ImportMode; }
        }

        /// <summary>
        /// The false initializers are overwritten in Load, which runs in every constructor.
        /// </summary>
        private bool _Bind = false;
        /// <summary>
        /// Priznak z atributu Bind: objekty se vymenuji pres vazby ISObjectu.
        /// </summary>
        public bool Bind
        {
            get { return _Bind; }
        }

        /// <summary>
        /// Set from the IsDisabled attribute; false when it is absent.
        /// </summary>
        private bool _IsDisabled = false;

        public bool IsDisabled
        {
            get { return _IsDisabled; }
        }

        private bool _SkipIfSourceFileMissing = false;
        /// <summary>
        /// Chybi-li zdrojovy soubor, objekt se preskoci.
        /// </summary>
        public bool SkipIfSourceFileMissing
        {
            get { return _SkipIfSourceFileMissing; }
        }

        private bool _ExportFilesDisabled = false;
        /// <summary>
        /// Soubory (obrazky) objektu se neprenaseji.
        /// </summary>
        public bool ExportFilesDisabled
        {
            get { return _ExportFilesDisabled; }
        }

        /// <summary>
        /// Set in Load; a node named PRODUCT without an XmlFile attribute gives "PRODUCT.xml".
        /// </summary>
        private string _XmlFile;
        /// <summary>
        /// Jmeno datoveho souboru objektu (atribut XmlFile, bez nej jmeno uzlu + ".xml").
        /// </summary>
        public string XmlFile
        {
            get { return _XmlFile; }
        }

        /// <summary>
        /// Pred importem se vola metoda PreImportMethod tridy PreImportClass z PreImportAssembly.
        /// </summary>
        public bool PreImport
        {
            // Only the method name is tested, so a missing or empty PreImportMethod turns
            // pre-import off even if the assembly and class are given.
            get { return !string.IsNullOrEmpty(_PreImportMethod); }
        }

        private string _PreImportAssembly;

        public string PreImportAssembly
        {
            get { return _PreImportAssembly; }
        }

        private string _PreImportClass;

        public string PreImportClass
        {
            get { return _PreImportClass; }
        }

        private string _PreImportMethod;

        public string PreImportMethod
        {
            get { return _PreImportMethod; }
        }

        private bool _Transformation = false;
        /// <summary>
        /// Datovy soubor vznika XSL transformaci souboru TransformationFile sablonou TransformationSchema.
        /// </summary>
        public bool Transformation
        {
            get { return _Transformation; }
        }

        /// <summary>
        /// The transformation file, schema, assembly and the strings below are exposed as read;
        /// nothing here checks that they exist.
        /// </summary>
        private string _TransformationFile;

        public string TransformationFile
        {
            get { return _TransformationFile; }
        }

        private string _TransformationSchema;

        public string TransformationSchema
        {
            get { return _TransformationSchema; }
        }

        private string _TransformationAssembly;

        public string TransformationAssembly
        {
            get { return _TransformationAssembly; }
        }

        /// <summary>
        /// One extension object type and namespace, since each comes from a single attribute.
        /// </summary>
        private string _TransformationExtensionObjectType;

        public string TransformationExtensionObjectType
        {
            get { return _TransformationExtensionObjectType; }
        }

        private string _TransformationExtensionObjectNamespace;

        public string TransformationExtensionObjectNamespace
        {
            get { return _TransformationExtensionObjectNamespace; }
        }

        /// <summary>
        /// Name, namespace, value and type describe a single transformation parameter, as each is
        /// one attribute of the node.
        /// </summary>
        private string _TransformationParameterName;

        public string TransformationParameterName
        {
            get { return _TransformationParameterName; }
        }

        private string _TransformationParameterNamespace;

        public string TransformationParameterNamespace
        {
            get { return _TransformationParameterNamespace; }
        }

        private string _TransformationParameterValue;

        public string TransformationParameterValue
        {
            get { return _TransformationParameterValue; }
        }

        private string _TransformationParameterType;

        public string TransformationParameterType
        {
            get { return _TransformationParameterType; }
        }
    }
}
