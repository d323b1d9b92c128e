/*
 * Holds a parsed HTML document as a root node plus the top-level nodes outside it, together with
 * an id-to-tag index and shared tag definitions, and offers XPath-style lookup, serialization and
 * copying. SelectNodes and SelectSingleTag jump straight to the tag carrying the last id in the
 * path through the index, unless AddId has met a duplicate id, and otherwise match the path from
 * rootNode down. getSource chooses between simplified body text, body inner HTML and full outer
 * HTML; its simplified branch depends on IsSimpleHtml, which only CheckSimpleHtmlDocument sets, so
 * that call must come first. Clone, CloneSimple and CopyFirst each build a new document sharing
 * the same TagDefs and recursively clone nodes with the new document passed as owner.
 */
using System;
using System.Collections.Generic;
using System.Text;
using static Quaretix.InShop.Modules.HtmlParser.Functions;

namespace Quaretix.InShop.Modules.HtmlParser.HtmlDoc
{
    public class HtmlDocument
    {
        private HtmlNode _rootNode;
        private HtmlNodeList _topLevelNodes;
        /// <summary>
        /// Filled by AddId; for a repeated id the first tag registered stays in the map.
        /// </summary>
        private Dictionary<string, HtmlTag> _tagsById;
        private TagDefsTable _tagDefs;

        private System.Text.Encoding _encoding;

        /// <summary>
        /// Set once a repeated id is registered and never cleared; from then on the id shortcut in
        /// SelectNodes and SelectSingleTag is skipped.
        /// </summary>
        private bool _areDuplicatesId = false;

        private bool _XhtmlStrict = false;

        private XhtmlOptions _xhtmlOptions =new XhtmlOptions();

        private SimpleHtmlOptions _simpleOptions = new SimpleHtmlOptions();

        /// <summary>
        /// Only the id index is created here; rootNode, TopLevelNodes and TagDefs stay null until
        /// assigned.
        /// </summary>
        public HtmlDocument()
        {
            _tagsById = new Dictionary<string, HtmlTag>();
        }

        /// <summary>
        /// Obsah v inShopu musí byt uzavřen v tagu,
        /// tento tag se nastaví do této proměnné
        /// </summary>
        public HtmlNode rootNode
        {
            get
            {
                return _rootNode;
            }
            set
            {
                _rootNode = value;
            }
        }

        /// <summary>
        /// Obsah, který je mimo rootNode
        /// (před i za tím)
        /// </summary>
        public HtmlNodeList TopLevelNodes
        {
            get
            {
                return _topLevelNodes;
            }
            set
            {
                _topLevelNodes = value;
            }
        }

        public bool XhtmlStrict
        {
            get
            {
                return _XhtmlStrict;
            }
            set
            {
                _XhtmlStrict = value;
            }
        }

        public XhtmlOptions XhtmlOptions
        {
            get
            {
                return _xhtmlOptions;
            }
            set
            {
                _xhtmlOptions = value;
            }
        }

        public SimpleHtmlOptions SimpleOptions
        {
            get
            {
                return _simpleOptions;
            }
            set
            {
                _simpleOptions = value;
            }
        }

        public System.Text.Encoding encoding
        {
            get
            {
                return _encoding;
            }
            set
            {
                _encoding = value;
            }
        }

        internal bool areDuplicatesId
        {
            get
            {
                return _areDuplicatesId;
            }
        }

        /// <summary>
        /// Vrátí kolekci tagů, které splnili daný xpath
        /// </summary>
        /// <param name="xpath">Omezující XPath</param>
        /// <returns>Nalezené tagy</returns>
        public HtmlNodeList SelectNodes(string xpath)
        {
            // Returns an empty list, never null, when nothing matches or the id is unknown.
            HtmlNodeList nodes = new HtmlNodeList();
            XPath xp = new XPath(xpath);

            // The id shortcut is usable only while every registered id is unique, otherwise the
            // index could point at the wrong tag.
            if (!string.IsNullOrEmpty(xp.lastId) && !_areDuplicatesId)
            {
                XPath restUrl;
                //máme hodnotu ID ve vyrazu, mělo by se dohledat najít a od něj se dál hledat
                HtmlNode node = getTagById(xp.lastId);
                if (node == null)
                    return nodes;
                // The found tag's nesting depth is handed to getTail, and the remaining path is
                // matched downward from that tag.
                int nesting = node.getNesting();
                restUrl = xp.getTail(nesting);

                node.addNodesByXPath(restUrl, nodes);
            }
            else
            {
                //běžne se hleda od rootu (rootNode by v inshopu měl reprezentovat nějaké háčko div
                // - to by mělo brát jako kdyby hledal v ostatních html tagech
                if (xp[0].match(rootNode as HtmlTag))
                {
                    // Reached only when the path's first step matches rootNode; otherwise the list
                    // stays empty.
                    rootNode.addNodesByXPath(xp, nodes);
                }
            }

            return nodes;
        }

        public HtmlTag SelectSingleTag(string xPath)
        {
            XPath xp = new XPath(xPath);

            //hledání rootu
            HtmlNode searchRoot = rootNode;

            // Same id shortcut as in SelectNodes; an id missing from the index yields null without
            // falling back to a search from the root.
            if (!string.IsNullOrEmpty(xp.lastId) && !_areDuplicatesId)
            {
                HtmlNode node = getTagById(xp.lastId);
                if (node == null)
                    return null;
                // For a relative path a single step means the id tag itself is the answer; longer
                // paths continue from the steps after the last id.
                if (xp.isRelative)
                {
                    if (xp.Count == 1)
                        return node as HtmlTag;

                    XPath restUrl = xp.PathAfterLastID;

                    HtmlNode restNode = node.getNodeByXPath(restUrl);
                    return restNode as HtmlTag;
                }
                if (!(xp.isRelative))
                {
                    // For an absolute path the tail below the id tag is found by its nesting
                    // depth; an empty tail means the id tag is the answer, otherwise the first
                    // match is returned.
                    int nesting = node.getNesting();
                    XPath restUrl = xp.getTail(nesting);
                    if (restUrl.Count == 0) return node as HtmlTag;

                    HtmlNodeList nodes = new HtmlNodeList();
                    node.addNodesByXPath(restUrl, nodes);
                    if (nodes.Count > 0)
                        return nodes[0] as HtmlTag;
                    return null;
                }
            }

            // Used when the path has no id or duplicates exist: the first step must match the
            // root, and getTail(1) is then searched beneath it.
            if (xp[0].match(searchRoot as HtmlTag))
                return searchRoot.getNodeByXPath(xp.getTail(1)) as HtmlTag;
            else return null;

        }

        /// <summary>
        /// Must run before getSource for the simplified output to be chosen; with no body tag the
        /// document is treated as not simple.
        /// </summary>
        public void CheckSimpleHtmlDocument()
        {
            HtmlTag tagBody = GetBodyTag();

            if (tagBody != null)
            {
                IsSimpleHtml = tagBody.ExistOnlySimpleTags();
            }
            else
            {
                IsSimpleHtml = false;
            }
        }

        /// <summary>
        /// Returns rootNode itself if it is a body tag (compared case-insensitively), else the body
        /// found under it, or null; rootNode must be set.
        /// </summary>
        public HtmlTag GetBodyTag()
        {
            HtmlTag tagBody = null;

            if (rootNode is HtmlTag && (rootNode as HtmlTag).name.ToLower() == "body")
            {
                tagBody = rootNode as HtmlTag;
            }
            else
            {
                tagBody = rootNode.SelectSingleNode("body") as HtmlTag;
            }

            return tagBody;
        }

        /// <summary>
        /// Vrátí výstupní html data
        /// </summary>
        /// <param name="onlyBody">true, pokud se má zahrnout pouze body (nebo root - pokud nebude body nalezeno)</param>
        /// <returns></returns>
        public string getSource(bool onlyBody)
        {
            // With no root there is nothing to serialize, so null is returned rather than an empty
            // string.
            if (rootNode == null)
                return null;

            // Passed on as withRoot, so top-level nodes and the root's own tag appear only when
            // the root came from the source.
            bool wasInSource = rootNode.wasInSource;//pokud false, rootNode není v výsledném html

            // In simple mode onlyBody is ignored: the body's formatted text is returned, or the
            // root's outer HTML when there is no body.
            if (IsSimpleHtml)
            {
                //pokud máme teď jen jednoduché html
                HtmlTag tagBody = GetBodyTag();
                if (tagBody != null)
                {
                    return tagBody.GetFormatedText();
                }
                else
                    return rootNode.outerHtml;
            }
            else
            {
                if (onlyBody)
                {
                    // Without a body tag this falls back to the whole root including its own tag.
                    HtmlTag tagBody = GetBodyTag();
                    if (tagBody != null)
                    {
                        return tagBody.innerHtml;
                    }
                    else
                        return rootNode.outerHtml;
                }
                else
                {
                    return getOuterHtml(wasInSource);
                }
            }
        }

        /// <summary>
        /// Vrátí html data - pro každý tag volá outerHtml
        /// </summary>
        /// <param name="withRoot">pokud rootNode se má brát v potaz a jeho html umístit tam, kde byl v toploevels</param>
        /// <returns></returns>
        public string getOuterHtml(bool withRoot)
        {
            // Built by appending, in order: XML declaration, doctype, top-level nodes, then the
            // root content.
            string html = string.Empty;

            bool encodingchanged = false;
            // Emitting the declaration also switches the document encoding to UTF-8 as a side
            // effect.
            if (_XhtmlStrict && _xhtmlOptions.IncludeXmlDeclaration && withRoot)
            {
                html = "<?xml version=\"1.0\" encoding=\"utf-8\"?>\r\n";
                encodingchanged = true;
                encoding = System.Text.Encoding.UTF8;
            }

            if (_XhtmlStrict && _xhtmlOptions.IncludeDoctype && withRoot)
            {
                html += "<!DOCTYPE html PUBLIC \"-//W3C//DTD XHTML 1.0 Strict//EN\" \"http://www.w3.org/TR/xhtml1/DTD/xhtml1-strict.dtd\">\r\n";
            }

            // All top-level nodes are written before the root, and only when withRoot is true.
            if (_topLevelNodes != null && _topLevelNodes.Count > 0 && withRoot)
            {
                foreach (HtmlNode node in _topLevelNodes)
                {
                    //node jsou buď html komentáře, nebo chyby
                    html += node.outerHtml;
                }
            }

            //všechny tagy od rootNode
            if (rootNode != null)
            {
                if (withRoot)
                {
                    if (rootNode is HtmlTag)
                        html += ((HtmlTag)rootNode).getOuterHtml(false);
                    else
                        html += rootNode.outerHtml;
                }
                else
                {
                    // Without the root only its children are written, so the root's own tag is
                    // omitted; rootNode must be an HtmlTag here.
                    foreach (HtmlNode node in (rootNode as HtmlTag).ChildNodes)
                    {
                        html += node.outerHtml;
                    }
                }
            }
            return html;
        }

        /// <summary>
        /// vrati klon s upouzduyu source
        /// </summary>
        /// <param name="asXhtmlStrict"></param>
        /// <returns></returns>
        public HtmlDocument Clone(bool asXhtmlStrict)
        {
            // The clone shares TagDefs and the same XhtmlOptions object with this document, so
            // changing options on one affects both.
            HtmlDocument hdoc = new HtmlDocument();
            hdoc.TagDefs = this._tagDefs;
            hdoc._XhtmlStrict = asXhtmlStrict;
            if (this.XhtmlOptions != null)
                hdoc.XhtmlOptions = this.XhtmlOptions;
            if (hdoc.XhtmlOptions == null)
                hdoc.XhtmlOptions = new XhtmlOptions();

            if (this.TopLevelNodes != null)
                hdoc.TopLevelNodes = this.TopLevelNodes.Clone(asXhtmlStrict, hdoc, null);

            // rootNode must be set; top-level nodes are optional.
            hdoc.rootNode = rootNode.Clone(asXhtmlStrict, hdoc, null);

            return hdoc;
        }


        /// <summary>
        /// Vrátí klon s upouzduyu source
        /// </summary>
        /// <returns></returns>
        public HtmlDocument CloneSimple()
        {
            return CloneSimple(null);
        }

        /// <summary>
        /// A non-empty xPath picks the subtree that becomes the clone's root; if nothing matches,
        /// the whole root is cloned instead.
        /// </summary>
        public HtmlDocument CloneSimple(string xPath)
        {

            HtmlDocument hdoc = new HtmlDocument();
            hdoc.TagDefs = this._tagDefs;
            if (this.SimpleOptions != null)
                hdoc.SimpleOptions = this.SimpleOptions;
            if (hdoc.SimpleOptions == null)
                hdoc.SimpleOptions = new SimpleHtmlOptions();

            if (this.TopLevelNodes != null)
                hdoc.TopLevelNodes = this.TopLevelNodes.CloneSimple(hdoc, null, this.SimpleOptions);

            HtmlNode rootNodeClone = null;

            if (string.IsNullOrEmpty(xPath))
            {
                rootNodeClone = rootNode;
            }
            else
            {
                rootNodeClone = this.SelectSingleTag(xPath);
            }

            if (rootNodeClone == null)
                hdoc.rootNode = rootNode.CloneSimple(hdoc, null, this.SimpleOptions);
            else
                hdoc.rootNode = rootNodeClone.CloneSimple(hdoc, null, this.SimpleOptions);

            return hdoc;
        }

        /// <summary>
        /// Removes all inValidNodes
        /// </summary>
        public void RemoveInvalidTags()
        {
            // Top-level nodes are optional, but rootNode must be set.
            if (this.TopLevelNodes != null)
                this.TopLevelNodes.RemoveInvalidTags();
            rootNode.RemoveInvalidTags();
        }

        internal TagDefsTable TagDefs
        {
            get
            {
                return _tagDefs;
            }
            set
            {
                _tagDefs = value;
            }
        }

        internal string getXPath(HtmlNode htmlNode)
        {
            string xPath = rootNode.getXPath(htmlNode, string.Empty);

            return xPath;
        }

        //tohle je zde jen kvůli inshopu, protože pokdu se json  výstup 
        //stledal uz tady, nemusí pak projid cest všemi tagy
        internal HtmlNode getTagById(string id)
        {
            // Returns null for an unknown id or before any id has been registered.
            if (_tagsById != null && _tagsById.ContainsKey(id))
            {
                return _tagsById[id];
            }
            else
                return null;
        }

        /// <summary>
        /// A repeated id keeps the first tag and raises the duplicate flag that switches off the id
        /// shortcut.
        /// </summary>
        internal void AddId(string id, HtmlTag tag)
        {
            if (_tagsById.ContainsKey(id))
            {
                _areDuplicatesId = true;
            }
            else
            {
                _tagsById.Add(id, tag);
            }
        }

        /// <summary>
        /// Lookup is case-insensitive, e.g. "SPAN" finds the "span" entry; an unknown name gets a
        /// fresh UNKNOWN TagDef that is not stored in the table, and with no table null is
        /// returned.
        /// </summary>
        internal TagDef getTagDefByName(string tagName)
        {
            if (_tagDefs == null)
                return null;
            if (_tagDefs.ContainsKey(tagName.ToLower()))
                return _tagDefs[tagName.ToLower()];
            else
            {
                TagDef td = new TagDef();
                td.name = tagName.ToLower();
                td.type = HtmlTagTypeEnum.UNKNOWN;

                return td;
            }
        }

        public HtmlNodeList SelectTags(string tagName)
        {
            // rootNode must be an HtmlTag for this call.
            HtmlNodeList retList = (rootNode as HtmlTag).SelectTags(tagName);

            return retList;
        }

        public HtmlNode SelectFirstTag(string tagName)
        {
            HtmlNode retNode = (rootNode as HtmlTag).SelectFirstTag(tagName);

            return retNode;
        }

        /// <summary>
        /// A single context carries the remaining word, sentence and character budgets from the
        /// top-level nodes into the root, so the top level consumes them first.
        /// </summary>
        public HtmlDocument CopyFirst(CopyFirstOptions options, out bool shortened)
        {
            shortened = false;
            HtmlDocument hdoc = new HtmlDocument();
            hdoc.TagDefs = this.TagDefs;

            CopyFirstContext context = new CopyFirstContext(options);
            //TOP LEVEL
            if (this.TopLevelNodes != null)
                hdoc.TopLevelNodes = this.TopLevelNodes.CopyFirst(hdoc, null, context);
            //ROOT
            if (context.RemainsWords > 0 && context.RemainsSentences > 0 && context.RemainsChars > 0
                && this.rootNode != null)
                hdoc.rootNode = rootNode.CopyFirst(hdoc, null, context);

            // Read from the context after both passes so that cuts made in either part are
            // reported.
            shortened = context.Shortened;
            return hdoc;
        }

        internal SentenceSplitOptions SenteceSplitOptions
        {
            get
            {
                // Created lazily on first read, so the getter never returns null unless null is
                // assigned afterwards and read before being re-created.
                if (_senteceSplitOptions == null) _senteceSplitOptions = new SentenceSplitOptions();
                return _senteceSplitOptions;
            }
            set
            {
                _senteceSplitOptions = value;
            }
        }
        private SentenceSplitOptions _senteceSplitOptions;

        public WordsSplitOptions WordsSplitOptions
        {
            get
            {
                if (_wordsSplitOptions == null) _wordsSplitOptions = new WordsSplitOptions();

                return _wordsSplitOptions;
            }
            set
            {
                _wordsSplitOptions = value;
            }
        }
        private WordsSplitOptions _wordsSplitOptions;

        /// <summary>
        /// Set only by CheckSimpleHtmlDocument; false by default and not copied to clones.
        /// </summary>
        public bool IsSimpleHtml { get; private set; }
    }
}
