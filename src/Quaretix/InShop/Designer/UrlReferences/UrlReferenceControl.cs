using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.CSSParser;
using Quaretix.InShop.Designer.Modules;
using Quaretix.InShop.Designer.SQLFS;
using Quaretix.InShop.LayoutModule;

namespace Quaretix.InShop.Designer.UrlReferences
{
    /// <summary>
    /// Reference types the URL reference controls write.
    /// </summary>
    public static class ISDefs
    {
        public enum URL_TYPE
        {
            /// <summary>The object's start page (URLReference.EnumUrlReferenceType.DEFAULTPAGE).</summary>
            STANDARD_PAGE = (int)URLReference.EnumUrlReferenceType.DEFAULTPAGE
        }
    }

    /// <summary>
    /// Edits the start page of a shop object: none, a standard shop page (WELCOME, CATALOGUE) or
    /// an own page (a file under ~/files). The static part parses HTML pages into their page text
    /// and attached files, and names the SQL records of those files.
    /// </summary>
    public partial class UrlReferenceControl : UserControl
    {
        #region Page parsing

        public enum ElementInfoType { styleSheet, script, image }
        public enum ElementInfoLocation { outLinked, inLined }
        public enum ElementInfoLinkType { linkToAbsolutePath, linkToRelativePath }

        /// <summary>
        /// A style sheet, script or image that a parsed page uses.
        /// </summary>
        public class ElementInfo
        {
            public ElementInfoType ElementInfoType;
            public ElementInfoLocation ElementInfoLocation;
            public ElementInfoLinkType ElementInfoLinkType;
            public string OriginalLocation = string.Empty;
            public string NewLocation = string.Empty;
            public string StyleRel = string.Empty;
            public string StyleType = string.Empty;
            public string ScriptType = string.Empty;
            public string ScriptLanguage = string.Empty;
            public string Value = string.Empty;
        }

        private static readonly Regex charsetRegex = new Regex("<meta[^>]+charset\\s*=\\s*[\"']?([\\w-]+)", RegexOptions.IgnoreCase);

        /// <summary>
        /// The encoding a page names in its meta tag; defaultEncoding when it names none or an
        /// unknown one.
        /// </summary>
        public static Encoding CheckHTMLSourceCharset(string htmlSource, Encoding defaultEncoding)
        {
            Match match = charsetRegex.Match(htmlSource);
            if (!match.Success)
                return defaultEncoding;
            try
            {
                return Encoding.GetEncoding(match.Groups[1].Value);
            }
            catch (ArgumentException)
            {
                return defaultEncoding;
            }
        }

        /// <summary>
        /// The encoding of an HTML file: by its byte order mark, else by its meta tag, else the
        /// system's.
        /// </summary>
        public static Encoding CheckHTMLFileCharset(string filename)
        {
            byte[] bytes = File.ReadAllBytes(filename);
            if (bytes.Length >= 3 && bytes[0] == 0xef && bytes[1] == 0xbb && bytes[2] == 0xbf)
                return Encoding.UTF8;
            if (bytes.Length >= 2 && bytes[0] == 0xff && bytes[1] == 0xfe)
                return Encoding.Unicode;
            if (bytes.Length >= 2 && bytes[0] == 0xfe && bytes[1] == 0xff)
                return Encoding.BigEndianUnicode;
            // Latin-1 keeps every byte, so the ASCII meta tag can be read whatever the encoding.
            return CheckHTMLSourceCharset(Encoding.GetEncoding(28591).GetString(bytes), Encoding.Default);
        }

        /// <summary>
        /// Writes the page text (the body of a whole page, all of a fragment) to newPage and lists
        /// its style sheets and scripts (taken out of the text) and its images on relative paths
        /// (their src is rewritten to NewLocation) in attachedElements. The tag group and language
        /// the page is for do not change how it is parsed.
        /// </summary>
        public static void DoParsePage(HTMLParser htmlPrs, StringBuilder newPage, List<ElementInfo> attachedElements, bool shopHead,
            TagGroups tagGroups, URLReference reference, string languageUniqueID)
        {
            // A fragment without <body> is page text from its start.
            bool inBody = shopHead;
            ElementInfo element = null;
            HTMLChunk chunk;
            while ((chunk = htmlPrs.ParseNext()) != null)
            {
                // The text of a style or script element up to its end tag.
                if (element != null)
                {
                    if (chunk.oType == HTMLChunkType.Text)
                    {
                        element.Value += chunk.oHTML;
                        continue;
                    }
                    if (chunk.oType == HTMLChunkType.EndTag && (chunk.sTag == "style" || chunk.sTag == "script"))
                    {
                        attachedElements.Add(element);
                        element = null;
                        continue;
                    }
                }
                if (chunk.oType == HTMLChunkType.StartTag)
                {
                    if (chunk.sTag == "body" && !shopHead)
                    {
                        inBody = true;
                        continue;
                    }
                    if (chunk.sTag == "link" && string.Equals(getParam(chunk, "rel"), "stylesheet", StringComparison.OrdinalIgnoreCase))
                    {
                        ElementInfo styleSheet = createLinked(ElementInfoType.styleSheet, getParam(chunk, "href"));
                        styleSheet.StyleRel = getParam(chunk, "rel");
                        styleSheet.StyleType = getParam(chunk, "type");
                        attachedElements.Add(styleSheet);
                        continue;
                    }
                    if (chunk.sTag == "style")
                    {
                        element = new ElementInfo();
                        element.ElementInfoType = ElementInfoType.styleSheet;
                        element.ElementInfoLocation = ElementInfoLocation.inLined;
                        element.StyleType = getParam(chunk, "type");
                        continue;
                    }
                    if (chunk.sTag == "script")
                    {
                        string src = getParam(chunk, "src");
                        if (src == string.Empty)
                        {
                            element = new ElementInfo();
                            element.ElementInfoType = ElementInfoType.script;
                            element.ElementInfoLocation = ElementInfoLocation.inLined;
                        }
                        else
                            element = createLinked(ElementInfoType.script, src);
                        element.ScriptType = getParam(chunk, "type");
                        element.ScriptLanguage = getParam(chunk, "language");
                        continue;
                    }
                    if (chunk.sTag == "img" && inBody)
                    {
                        string src = getParam(chunk, "src");
                        if (src != string.Empty && !isAbsolutePath(src))
                        {
                            ElementInfo image = createLinked(ElementInfoType.image, src);
                            attachedElements.Add(image);
                            newPage.Append(chunk.oHTML.Replace(src, image.NewLocation));
                            continue;
                        }
                    }
                }
                else if (chunk.oType == HTMLChunkType.EndTag && (chunk.sTag == "body" || chunk.sTag == "html") && !shopHead)
                {
                    inBody = false;
                    continue;
                }
                if (inBody)
                    newPage.Append(chunk.oHTML);
            }
        }

        private static string getParam(HTMLChunk chunk, string name)
        {
            // Attribute names keep their case when the parser does not hash them.
            foreach (System.Collections.DictionaryEntry param in chunk.oParams)
                if (string.Equals((string)param.Key, name, StringComparison.OrdinalIgnoreCase))
                    return (string)param.Value ?? string.Empty;
            return string.Empty;
        }

        private static bool isAbsolutePath(string location)
        {
            string lower = location.ToLower();
            return lower.StartsWith("http://") || lower.StartsWith("https://") || lower.StartsWith("/");
        }

        /// <summary>
        /// A file the page links to. A file on a relative path is stored with the page: style
        /// sheets and scripts under their file name, images under their path below the page.
        /// </summary>
        private static ElementInfo createLinked(ElementInfoType type, string location)
        {
            ElementInfo element = new ElementInfo();
            element.ElementInfoType = type;
            element.ElementInfoLocation = ElementInfoLocation.outLinked;
            element.OriginalLocation = location;
            if (isAbsolutePath(location))
            {
                element.ElementInfoLinkType = ElementInfoLinkType.linkToAbsolutePath;
                element.NewLocation = location;
                return element;
            }
            element.ElementInfoLinkType = ElementInfoLinkType.linkToRelativePath;
            string path = location.Split('?', '#')[0].Replace('\\', '/');
            List<string> parts = new List<string>();
            foreach (string part in path.Split(new char[] { '/' }, StringSplitOptions.RemoveEmptyEntries))
                if (part != "." && part != "..")
                    parts.Add(part);
            path = string.Join("/", parts.ToArray());
            element.NewLocation = type == ElementInfoType.image ? path : Path.GetFileName(path);
            return element;
        }

        /// <summary>
        /// The folder the files of a language-independent page are written to.
        /// </summary>
        public static string CreateDestDirForLangInDep(URLReference reference)
        {
            return Path.Combine("layout", Path.Combine("pages", reference.Guid));
        }

        /// <summary>
        /// What the identities of a reference's files start with: the reference, and the language
        /// for a language-dependent one.
        /// </summary>
        public static string CreateIndentityRoot(URLReference reference, Language language)
        {
            if (reference.LangInDependent || language == null)
                return reference.Guid;
            return reference.Guid + "_" + language.UniqueID;
        }

        public static int CreateItemIndentityForLang(URLReference reference, Language language, string itemName)
        {
            return createItemIndentity(CreateIndentityRoot(reference, language), itemName);
        }

        public static int CreateItemIndentityForLangInDep(URLReference reference, string itemName)
        {
            return createItemIndentity(CreateIndentityRoot(reference, null), itemName);
        }

        /// <summary>
        /// The SQL file system sub-level of one file of a page; FNV-1a of root and name, so it is
        /// the same on every run and machine.
        /// </summary>
        private static int createItemIndentity(string root, string itemName)
        {
            unchecked
            {
                int hash = (int)2166136261;
                foreach (char c in (root + "/" + itemName).ToLowerInvariant())
                    hash = (hash ^ c) * 16777619;
                return hash;
            }
        }

        #endregion

        protected DesignerInfrastructure infrastructure;
        private ISObjectBase isObjectBase;
        private SQLFileSystem sqlFileSystem;
        private URLReference urlReference;
        private bool loading;

        public UrlReferenceControl()
        {
            InitializeComponent();
        }

        public UrlReferenceControl(DesignerInfrastructure infrastructure, ISObjectBase isObjectBase)
            : this()
        {
            this.infrastructure = infrastructure;
            this.isObjectBase = isObjectBase;
            sqlFileSystem = new SQLFileSystem(infrastructure.DbEngine);
            foreach (URLReference.EnumUrlWindowPosition position in Enum.GetValues(typeof(URLReference.EnumUrlWindowPosition)))
                cbPagePosition.Items.Add(position);
            infrastructure.LanguageManager.LocalizeControl(this);
            LoadData();
            UpdateVisibleComponents();
        }

        public ISObjectBase ISObjectBase
        {
            get { return isObjectBase; }
        }

        protected bool btnOwnPageSettingVisible
        {
            get { return btnOwnPageSetting.Visible; }
            set { btnOwnPageSetting.Visible = value; }
        }

        protected bool PagePositionVisible
        {
            get { return cbPagePosition.Visible; }
            set { cbPagePosition.Visible = lblPagePosition.Visible = value; }
        }

        /// <summary>
        /// Adds the object's start page reference to a standard shop page.
        /// </summary>
        protected virtual void SetStandardPageMode()
        {
            URLReference reference = isObjectBase.ISObject.AddNewUrlReference();
            reference.LangInDependent = true;
            reference.ReferenceType = (short)ISDefs.URL_TYPE.STANDARD_PAGE;
            reference.URLAddress = URLReference.STANDARDSTARTPAGE;
            SetPageMode(reference.URLAddress);
            SetPageRange(true);
            GetData(reference.FileList, CreateIndentityRoot(reference), false);
        }

        protected virtual void UpdateVisibleComponents()
        {
        }

        protected virtual void OnOwnPageSettingClick()
        {
        }

        protected virtual void ShowSettingWelcomePage()
        {
        }

        protected string CreateIndentityRoot(URLReference reference)
        {
            return CreateIndentityRoot(reference, infrastructure.ActiveLanguage);
        }

        /// <summary>
        /// Shows whether the address is a standard shop page or an own page.
        /// </summary>
        protected void SetPageMode(string urlAddress)
        {
            bool standard = urlAddress == URLReference.STANDARDSTARTPAGE || urlAddress == URLReference.CATALOGUESTARTPAGE;
            loading = true;
            try
            {
                rbStandardPage.Checked = standard;
                rbOwnPage.Checked = !standard;
                tbPageAddress.Text = standard ? string.Empty : urlAddress;
                tbPageAddress.Enabled = !standard;
            }
            finally
            {
                loading = false;
            }
        }

        /// <summary>
        /// Shows whether the page is the same for all languages.
        /// </summary>
        protected void SetPageRange(bool langInDependent)
        {
            loading = true;
            try
            {
                chbLangInDependent.Checked = langInDependent;
            }
            finally
            {
                loading = false;
            }
        }

        /// <summary>
        /// Lists the page's files (names separated by ';'), with the size of those stored.
        /// </summary>
        protected void GetData(string fileList, string identityRoot, bool langDependent)
        {
            lbFiles.Items.Clear();
            if (string.IsNullOrEmpty(fileList))
                return;
            sqlFileSystem.Clear();
            SQLLevels level = langDependent ? SQLLevels.LangDepIdentityLink : SQLLevels.LangNoneIdentityLink;
            foreach (string name in fileList.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries))
            {
                int identity = createItemIndentity(identityRoot, name);
                sqlFileSystem.LoadFilesFromLevel(level, identity, false);
                SQLFile file = sqlFileSystem.GetFileBySubLevel(identity);
                lbFiles.Items.Add(file == null ? name : name + " (" + file.GetFileSizeString() + ")");
            }
        }

        private void LoadData()
        {
            urlReference = isObjectBase.ISObject.UrlReferences.FindFirstUrlReference((int)ISDefs.URL_TYPE.STANDARD_PAGE);
            loading = true;
            try
            {
                rbNoPage.Checked = urlReference == null;
            }
            finally
            {
                loading = false;
            }
            if (urlReference == null)
                return;
            SetPageMode(urlReference.URLAddress);
            SetPageRange(urlReference.LangInDependent);
            GetData(urlReference.FileList, CreateIndentityRoot(urlReference), !urlReference.LangInDependent);
            loading = true;
            try
            {
                if (Enum.IsDefined(typeof(URLReference.EnumUrlWindowPosition), (int)urlReference.WindowType))
                    cbPagePosition.SelectedItem = (URLReference.EnumUrlWindowPosition)urlReference.WindowType;
            }
            finally
            {
                loading = false;
            }
        }

        /// <summary>
        /// Writes the object's references; the object itself is saved by the caller.
        /// </summary>
        public void SaveData()
        {
            isObjectBase.ISObject.Save(false);
        }

        private void removeReference()
        {
            if (urlReference != null)
                isObjectBase.ISObject.UrlReferences.Remove(urlReference);
            urlReference = null;
        }

        private void rbPageMode_CheckedChanged(object sender, EventArgs e)
        {
            if (loading || !((RadioButton)sender).Checked)
                return;
            tbPageAddress.Enabled = rbOwnPage.Checked;
            removeReference();
            if (rbStandardPage.Checked)
            {
                SetStandardPageMode();
                urlReference = isObjectBase.ISObject.UrlReferences.FindFirstUrlReference((int)ISDefs.URL_TYPE.STANDARD_PAGE);
            }
            else if (rbOwnPage.Checked)
                tbPageAddress_TextChanged(tbPageAddress, EventArgs.Empty);
            else
                lbFiles.Items.Clear();
        }

        /// <summary>
        /// An own page is a file under ~/files named by the address.
        /// </summary>
        private void tbPageAddress_TextChanged(object sender, EventArgs e)
        {
            if (loading || !rbOwnPage.Checked)
                return;
            if (urlReference == null)
            {
                urlReference = isObjectBase.ISObject.AddNewUrlReference();
                urlReference.ReferenceType = (short)ISDefs.URL_TYPE.STANDARD_PAGE;
                urlReference.LangInDependent = chbLangInDependent.Checked;
            }
            urlReference.URLAddress = tbPageAddress.Text.Trim();
        }

        private void chbLangInDependent_CheckedChanged(object sender, EventArgs e)
        {
            if (!loading && urlReference != null)
                urlReference.LangInDependent = chbLangInDependent.Checked;
        }

        private void cbPagePosition_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (!loading && urlReference != null && cbPagePosition.SelectedItem != null)
                urlReference.WindowType = (short)(URLReference.EnumUrlWindowPosition)cbPagePosition.SelectedItem;
        }

        private void btnOwnPageSetting_Click(object sender, EventArgs e)
        {
            OnOwnPageSettingClick();
        }

        private void btnSettingWelcomePage_Click(object sender, EventArgs e)
        {
            ShowSettingWelcomePage();
        }
    }
}
