/*
 * A node list whose three copy methods call the matching copy on each member in order. They pass
 * the same document and new parent to all members and leave out any member whose copy returns
 * null.
 */
using System.Collections.Generic;

namespace Quaretix.InShop.Modules.HtmlParser.HtmlDoc
{
    public class HtmlNodeList : List<HtmlNode>
    {
        public HtmlNodeList Clone(bool asXhtmlStrict, HtmlDocument document, HtmlTag parent)
        {
            HtmlNodeList list = new HtmlNodeList();
            foreach (HtmlNode node in this)
            {
                HtmlNode copy = node.Clone(asXhtmlStrict, document, parent);
                if (copy != null) list.Add(copy);
            }
            return list;
        }

        public HtmlNodeList CloneSimple(HtmlDocument document, HtmlTag parent, SimpleHtmlOptions options)
        {
            HtmlNodeList list = new HtmlNodeList();
            foreach (HtmlNode node in this)
            {
                HtmlNode copy = node.CloneSimple(document, parent, options);
                if (copy != null) list.Add(copy);
            }
            return list;
        }

        /// <summary>
        /// Kopie uzlu do vycerpani limitu kontextu
        /// </summary>
        public HtmlNodeList CopyFirst(HtmlDocument document, HtmlTag parent, CopyFirstContext context)
        {
            HtmlNodeList list = new HtmlNodeList();
            foreach (HtmlNode node in this)
            {
                // The context is shared, so earlier siblings spend the budget first; the loop
                // still visits every later node, which then returns null or, for whitespace text,
                // a plain copy.
                HtmlNode copy = node.CopyFirst(document, parent, context);
                if (copy != null) list.Add(copy);
            }
            return list;
        }

        public void RemoveInvalidTags()
        {
            // Invalid nodes are removed before recursing, so their subtrees are never walked.
            RemoveAll(node => !node.isValid);
            foreach (HtmlNode node in this) node.RemoveInvalidTags();
        }
    }
}
