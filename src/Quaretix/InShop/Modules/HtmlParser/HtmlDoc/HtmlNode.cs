namespace Quaretix.InShop.Modules.HtmlParser.HtmlDoc
{
    /// <summary>
    /// Uzel dokumentu: tag, text nebo komentar
    /// </summary>
    public abstract class HtmlNode
    {
        private bool _wasInSource = true;
        private bool _isValid = true;

        protected HtmlNode(HtmlDocument document, HtmlTag parent)
        {
            this.document = document;
            this.parent = parent;
        }

        public HtmlDocument document { get; internal set; }

        public HtmlTag parent { get; internal set; }

        /// <summary>
        /// false = uzel ve zdroji nebyl (doplneny obal); vypisuje se jen jeho obsah
        /// </summary>
        public bool wasInSource
        {
            get { return _wasInSource; }
            set { _wasInSource = value; }
        }

        /// <summary>
        /// false = chyba ve zdroji (napr. koncovy tag bez pocatecniho)
        /// </summary>
        public bool isValid
        {
            get { return _isValid; }
            internal set { _isValid = value; }
        }

        public abstract string outerHtml { get; }

        /// <summary>
        /// Pocet predku uzlu (root = 0)
        /// </summary>
        public int getNesting()
        {
            int nesting = 0;
            for (HtmlTag p = parent; p != null; p = p.parent) nesting++;
            return nesting;
        }

        public HtmlNode SelectSingleNode(string xPath)
        {
            return getNodeByXPath(new XPath(xPath));
        }

        /// <summary>
        /// Prida uzly, ktere odpovidaji ceste; prvni krok musi odpovidat tomuto uzlu
        /// </summary>
        internal virtual void addNodesByXPath(XPath xPath, HtmlNodeList nodes)
        {
        }

        /// <summary>
        /// Prvni potomek podle cesty; prazdna cesta vraci tento uzel
        /// </summary>
        internal virtual HtmlNode getNodeByXPath(XPath xPath)
        {
            return xPath.Count == 0 ? this : null;
        }

        internal virtual string getXPath(HtmlNode htmlNode, string path)
        {
            return null;
        }

        internal virtual void RemoveInvalidTags()
        {
        }

        internal abstract HtmlNode Clone(bool asXhtmlStrict, HtmlDocument document, HtmlTag parent);

        internal abstract HtmlNode CloneSimple(HtmlDocument document, HtmlTag parent, SimpleHtmlOptions options);

        internal abstract HtmlNode CopyFirst(HtmlDocument document, HtmlTag parent, CopyFirstContext context);
    }
}
