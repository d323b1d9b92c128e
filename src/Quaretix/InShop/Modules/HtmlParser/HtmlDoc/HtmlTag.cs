/*
 * An element node that keeps its name, its attributes in source order with case-insensitive names,
 * and its child nodes. Its kind and whether it is void come from the owning document's tag
 * definitions on each access. These drive serialization: void tags get no end tag, XHTML-strict
 * documents close them with " />" and write valueless attributes as name="name", and a tag with
 * wasInSource false writes only its content. Lookups by name and by a simple path walk the
 * children depth-first. Clone, CloneSimple and CopyFirst build a new tree through copyTag and
 * addAttribute, which registers ids with the target document.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace Quaretix.InShop.Modules.HtmlParser.HtmlDoc
{
    /// <summary>
    /// Tag s atributy (v poradi ze zdroje) a potomky
    /// </summary>
    public class HtmlTag : HtmlNode
    {
        /// <summary>
        /// Case is kept as given; only Clone with asXhtmlStrict lowercases it.
        /// </summary>
        public string name;
        /// <summary>
        /// A list rather than a dictionary keeps source order and allows duplicates; lookups return
        /// the first match.
        /// </summary>
        private List<KeyValuePair<string, string>> _attributes = new List<KeyValuePair<string, string>>();
        private HtmlNodeList _childNodes = new HtmlNodeList();

        public HtmlTag(string name, HtmlDocument document, HtmlTag parent)
            : base(document, parent)
        {
            this.name = name;
        }

        public HtmlNodeList ChildNodes
        {
            get { return _childNodes; }
        }

        public HtmlTagTypeEnum type
        {
            get
            {
                // With no document or no definition for the name, the type is UNKNOWN.
                TagDef td = document != null ? document.getTagDefByName(name) : null;
                return td != null ? td.type : HtmlTagTypeEnum.UNKNOWN;
            }
        }

        private bool isEmpty
        {
            get
            {
                TagDef td = document != null ? document.getTagDefByName(name) : null;
                return td != null && td.isEmpty;
            }
        }

        /// <summary>
        /// Hodnota atributu, null pokud atribut neni; atribut bez hodnoty vraci prazdny retezec
        /// </summary>
        public string getAttribute(string attrName)
        {
            foreach (KeyValuePair<string, string> attr in _attributes)
                if (string.Equals(attr.Key, attrName, StringComparison.OrdinalIgnoreCase)) return attr.Value ?? string.Empty;
            return null;
        }

        public void setAttribute(string attrName, string value)
        {
            // An existing attribute keeps its original key casing and takes the new value;
            // otherwise the attribute is appended. Unlike addAttribute, this does not call
            // document.AddId.
            for (int i = 0; i < _attributes.Count; i++)
            {
                if (string.Equals(_attributes[i].Key, attrName, StringComparison.OrdinalIgnoreCase))
                {
                    _attributes[i] = new KeyValuePair<string, string>(_attributes[i].Key, value);
                    return;
                }
            }
            _attributes.Add(new KeyValuePair<string, string>(attrName, value));
        }

        internal string getStartTag()
        {
            bool xhtml = document != null && document.XhtmlStrict;
            StringBuilder sb = new StringBuilder("<").Append(name);
            foreach (KeyValuePair<string, string> attr in _attributes)
            {
                sb.Append(' ').Append(attr.Key);
                // Only double quotes in the value are escaped. A valueless attribute is written
                // bare in HTML, as in <input disabled>, and in XHTML-strict as
                // disabled="disabled".
                if (attr.Value != null) sb.Append("=\"").Append(attr.Value.Replace("\"", "&quot;")).Append('"');
                else if (xhtml) sb.Append("=\"").Append(attr.Key).Append('"');
            }
            // For a void tag such as br, this gives <br /> in XHTML-strict and <br> otherwise, and
            // getEndTag returns an empty string.
            if (isEmpty) sb.Append(xhtml ? " />" : ">");
            else sb.Append('>');
            return sb.ToString();
        }

        internal string getEndTag()
        {
            return isEmpty ? string.Empty : "</" + name + ">";
        }

        public string innerHtml
        {
            get
            {
                StringBuilder sb = new StringBuilder();
                foreach (HtmlNode node in _childNodes) sb.Append(node.outerHtml);
                return sb.ToString();
            }
        }

        public override string outerHtml
        {
            get { return getOuterHtml(true); }
        }

        /// <summary>
        /// Html tagu vcetne potomku; onlyIfInSource = tag, ktery ve zdroji nebyl, vypise jen obsah
        /// </summary>
        public string getOuterHtml(bool onlyIfInSource)
        {
            // With onlyIfInSource true, a tag marked as not in the source disappears from the
            // output while its children still appear.
            if (onlyIfInSource && !wasInSource) return innerHtml;
            return getStartTag() + innerHtml + getEndTag();
        }

        /// <summary>
        /// Obsah s upravenymi mezerami podle typu okolnich tagu (Functions.clearWhiteSpace)
        /// </summary>
        public string GetFormatedText()
        {
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < _childNodes.Count; i++)
            {
                HtmlNode node = _childNodes[i];
                if (node is HtmlText)
                {
                    // Neighbours are passed only when they are tags; a text next to a comment or
                    // at either end gets null for that side.
                    HtmlTag prev = i > 0 ? _childNodes[i - 1] as HtmlTag : null;
                    HtmlTag next = i < _childNodes.Count - 1 ? _childNodes[i + 1] as HtmlTag : null;
                    sb.Append(Functions.clearWhiteSpace(((HtmlText)node).value, type,
                        prev != null ? prev.type : (HtmlTagTypeEnum?)null, next != null ? next.type : (HtmlTagTypeEnum?)null));
                }
                else if (node is HtmlTag)
                {
                    HtmlTag tag = (HtmlTag)node;
                    // The recursion uses GetFormatedText at every level, so whitespace handling
                    // applies throughout; comment nodes match neither branch and are left out of
                    // this output.
                    if (tag.wasInSource) sb.Append(tag.getStartTag()).Append(tag.GetFormatedText()).Append(tag.getEndTag());
                    else sb.Append(tag.GetFormatedText());
                }
            }
            return sb.ToString();
        }

        /// <summary>
        /// true, pokud jsou vsechny vnorene tagy radkove (INLINE)
        /// </summary>
        public bool ExistOnlySimpleTags()
        {
            foreach (HtmlNode node in _childNodes)
            {
                HtmlTag tag = node as HtmlTag;
                // Text and comments are ignored, so a tag with no child tags returns true; a child
                // of type UNKNOWN or BLOCK-like makes the result false, as does any non-INLINE tag
                // deeper down.
                if (tag != null && (tag.type != HtmlTagTypeEnum.INLINE || !tag.ExistOnlySimpleTags())) return false;
            }
            return true;
        }

        public HtmlNodeList SelectTags(string tagName)
        {
            HtmlNodeList list = new HtmlNodeList();
            addTags(tagName, list, false);
            return list;
        }

        public HtmlNode SelectFirstTag(string tagName)
        {
            HtmlNodeList list = new HtmlNodeList();
            addTags(tagName, list, true);
            return list.Count > 0 ? list[0] : null;
        }

        /// <summary>
        /// A pre-order, depth-first walk over descendants only, never this tag itself. A matching
        /// tag is added before its own descendants are searched, so firstOnly stops at the first
        /// match in document order.
        /// </summary>
        private void addTags(string tagName, HtmlNodeList list, bool firstOnly)
        {
            foreach (HtmlNode node in _childNodes)
            {
                HtmlTag tag = node as HtmlTag;
                if (tag == null) continue;
                if (string.Equals(tag.name, tagName, StringComparison.OrdinalIgnoreCase)) list.Add(tag);
                if (firstOnly && list.Count > 0) return;
                tag.addTags(tagName, list, firstOnly);
                if (firstOnly && list.Count > 0) return;
            }
        }

        internal override void addNodesByXPath(XPath xPath, HtmlNodeList nodes)
        {
            // The first step must match this tag itself; a path of one step therefore yields just
            // this tag.
            if (xPath.Count == 0 || !xPath[0].match(this)) return;
            if (xPath.Count == 1)
            {
                nodes.Add(this);
                return;
            }
            // The remaining steps go to every child, and text and comment children add nothing
            // through the base no-op.
            XPath tail = xPath.getTail(1);
            foreach (HtmlNode node in _childNodes) node.addNodesByXPath(tail, nodes);
        }

        /// <summary>
        /// Unlike addNodesByXPath, the first step here is tested against the children, not this
        /// tag, and the rest continue from the matching child. Non-tag children reach match as
        /// null. The first hit in child order wins.
        /// </summary>
        internal override HtmlNode getNodeByXPath(XPath xPath)
        {
            if (xPath.Count == 0) return this;
            XPath tail = xPath.getTail(1);
            foreach (HtmlNode node in _childNodes)
            {
                if (!xPath[0].match(node as HtmlTag)) continue;
                HtmlNode found = node.getNodeByXPath(tail);
                if (found != null) return found;
            }
            return null;
        }

        internal override string getXPath(HtmlNode htmlNode, string path)
        {
            string id = getAttribute("id");
            path += "/" + name + (string.IsNullOrEmpty(id) ? string.Empty : "[@id='" + id + "']");
            if (htmlNode == this) return path;
            foreach (HtmlNode node in _childNodes)
            {
                string found = node.getXPath(htmlNode, path);
                if (found != null) return found;
            }
            return null;
        }

        internal override void RemoveInvalidTags()
        {
            _childNodes.RemoveInvalidTags();
        }

        private HtmlTag copyTag(string newName, HtmlDocument document, HtmlTag parent)
        {
            // Only the flags are copied; callers add attributes and children afterwards.
            HtmlTag copy = new HtmlTag(newName, document, parent);
            copy.wasInSource = wasInSource;
            copy.isValid = isValid;
            return copy;
        }

        internal void addAttribute(string attrName, string value)
        {
            _attributes.Add(new KeyValuePair<string, string>(attrName, value));
            // Only a non-empty id on a tag that has a document is registered.
            if (string.Equals(attrName, "id", StringComparison.OrdinalIgnoreCase) && !string.IsNullOrEmpty(value) && document != null)
                document.AddId(value, this);
        }

        internal override HtmlNode Clone(bool asXhtmlStrict, HtmlDocument document, HtmlTag parent)
        {
            // asXhtmlStrict lowercases tag and attribute names but not values; invalid tags are
            // still copied with their isValid flag.
            HtmlTag copy = copyTag(asXhtmlStrict ? name.ToLower() : name, document, parent);
            foreach (KeyValuePair<string, string> attr in _attributes)
                copy.addAttribute(asXhtmlStrict ? attr.Key.ToLower() : attr.Key, attr.Value);
            copy._childNodes = _childNodes.Clone(asXhtmlStrict, document, copy);
            return copy;
        }

        /// <summary>
        /// Kopie podle SimpleHtmlOptions: zakazany tag i s obsahem vypadne, nepovoleny tag se
        /// nevypisuje (zustane jeho obsah), atributy se filtruji
        /// </summary>
        internal override HtmlNode CloneSimple(HtmlDocument document, HtmlTag parent, SimpleHtmlOptions options)
        {
            // Returning null makes the list copy drop the tag together with its whole subtree.
            if (options.IsTagForbidden(name)) return null;
            string lname = name.ToLower();
            string newName = name;
            if (options.ReplaceOldFormattingTags)
            {
                if (lname == "b") newName = "strong";
                else if (lname == "i") newName = "em";
            }
            HtmlTag copy = copyTag(newName, document, parent);
            // A tag that is not forbidden but also not allowed is kept as a wrapper that writes
            // only its content, so <font>x</font> comes out as x. The check uses the original
            // name, not the replacement.
            copy.wasInSource = wasInSource && options.IsTagAllowed(name);
            foreach (KeyValuePair<string, string> attr in _attributes)
            {
                string lattr = attr.Key.ToLower();
                // The attribute filter also uses the original tag name, so for a b that became
                // strong, the rules for b apply.
                if (!options.IsAttributeAllowed(name, attr.Key)) continue;
                if (lname == "img" && ((options.RemoveImgBorder && lattr == "border") || (options.RemoveImgName && lattr == "name"))) continue;
                copy.addAttribute(attr.Key, attr.Value);
            }
            copy._childNodes = _childNodes.CloneSimple(document, copy, options);
            return copy;
        }

        internal override HtmlNode CopyFirst(HtmlDocument document, HtmlTag parent, CopyFirstContext context)
        {
            // A tag met after the budget ran out is dropped with its content, and Etc goes after
            // the last copied text.
            if (context.Exhausted)
            {
                context.MarkShortened();
                return null;
            }
            HtmlTag copy = copyTag(name, document, parent);
            foreach (KeyValuePair<string, string> attr in _attributes) copy.addAttribute(attr.Key, attr.Value);
            // Children spend the shared budget, so a copied tag may end up with fewer or no
            // children; an empty copy is still returned.
            copy._childNodes = _childNodes.CopyFirst(document, copy, context);
            // With ListItemAsSentence, an li closes the open sentence after its content even
            // without closing punctuation; when nothing is pending, EndSentence does nothing.
            if (context.Options.ListItemAsSentence && name.ToLower() == "li") context.EndSentence();
            return copy;
        }
    }
}
