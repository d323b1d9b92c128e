/*
 * Classifies HTML tag names for text formatting as inline, paragraph or box, and records which
 * ones are empty, meaning they take no content and no end tag. The Default table is built on first
 * use from fixed name lists and then reused. Its dictionary uses the default case-sensitive string
 * comparer, so the keys are lowercase and a lookup must lowercase the name first. XhtmlOptions
 * holds two output flags, both off by default.
 */
using System.Collections.Generic;

namespace Quaretix.InShop.Modules.HtmlParser.HtmlDoc
{
    /// <summary>
    /// Typ tagu pro formatovani textu: radkovy, odstavec, blok
    /// </summary>
    public enum HtmlTagTypeEnum
    {
        /// <summary>
        /// UNKNOWN is the first member, so it is the value of a TagDef whose type was never set.
        /// </summary>
        UNKNOWN,
        INLINE,
        PARAGRAPH,
        BOX
    }

    /// <summary>
    /// Definice tagu; isEmpty = tag nema obsah ani koncovy tag (br, img, ...)
    /// </summary>
    public class TagDef
    {
        public string name;
        public HtmlTagTypeEnum type;
        public bool isEmpty;
    }

    /// <summary>
    /// Tabulka definic tagu podle jmena (malymi pismeny)
    /// </summary>
    public class TagDefsTable : Dictionary<string, TagDef>
    {
        private static TagDefsTable _default;

        /// <summary>
        /// Vychozi definice tagu HTML
        /// </summary>
        public static TagDefsTable Default
        {
            get
            {
                // The table is built lazily and stored in the static field only after all five
                // groups are added, so the field never holds a partly filled table.
                if (_default == null)
                {
                    TagDefsTable table = new TagDefsTable();
                    table.add(HtmlTagTypeEnum.INLINE, false, "a", "abbr", "acronym", "b", "big", "cite", "code", "del", "dfn", "em", "font", "i", "ins", "kbd", "label", "q", "s", "samp", "select", "option", "small", "span", "strike", "strong", "sub", "sup", "textarea", "tt", "u", "var", "button", "script", "noscript", "iframe", "object");
                    table.add(HtmlTagTypeEnum.INLINE, true, "br", "img", "input", "wbr", "param", "embed", "area");
                    table.add(HtmlTagTypeEnum.PARAGRAPH, false, "p", "h1", "h2", "h3", "h4", "h5", "h6", "li", "dt", "dd", "td", "th", "caption", "pre", "address", "legend", "title");
                    table.add(HtmlTagTypeEnum.BOX, false, "html", "head", "body", "div", "table", "thead", "tbody", "tfoot", "tr", "ul", "ol", "dl", "form", "fieldset", "blockquote", "center", "style", "map", "colgroup");
                    table.add(HtmlTagTypeEnum.BOX, true, "hr", "meta", "link", "base", "col");
                    _default = table;
                }
                return _default;
            }
        }

        private void add(HtmlTagTypeEnum type, bool isEmpty, params string[] names)
        {
            foreach (string name in names)
            {
                TagDef td = new TagDef();
                td.name = name;
                td.type = type;
                td.isEmpty = isEmpty;
                // The indexer replaces an existing entry instead of throwing, so a name given in
                // two groups would keep the definition from the later call.
                this[name] = td;
            }
        }
    }

    /// <summary>
    /// Volby vystupu XHTML
    /// </summary>
    public class XhtmlOptions
    {
        public bool IncludeXmlDeclaration = false;
        public bool IncludeDoctype = false;
    }
}
