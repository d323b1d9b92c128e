/*
 * Leaf nodes for text kept as written in the source and for comments or declarations; outerHtml
 * returns the stored value unchanged. Text CopyFirst is where the CopyFirstContext budgets are
 * spent. It splits the text into sentences and words through Functions, copies whole words while
 * the budgets allow, and records its copy as LastText so Etc lands right after the last copied
 * words. Comments survive Clone, are always dropped by CloneSimple, and are kept by CopyFirst only
 * while budget remains.
 */
using System.Text;

namespace Quaretix.InShop.Modules.HtmlParser.HtmlDoc
{
    /// <summary>
    /// Text mezi tagy, tak jak byl ve zdroji (entity zustavaji)
    /// </summary>
    public class HtmlText : HtmlNode
    {
        public string value;

        public HtmlText(string value, HtmlDocument document, HtmlTag parent)
            : base(document, parent)
        {
            this.value = value;
        }

        public override string outerHtml
        {
            get { return value; }
        }

        internal override HtmlNode Clone(bool asXhtmlStrict, HtmlDocument document, HtmlTag parent)
        {
            // Invalid text is dropped only by an XHTML-strict clone; otherwise it is kept with its
            // flag.
            if (asXhtmlStrict && !isValid) return null;
            HtmlText copy = new HtmlText(value, document, parent);
            copy.isValid = isValid;
            return copy;
        }

        internal override HtmlNode CloneSimple(HtmlDocument document, HtmlTag parent, SimpleHtmlOptions options)
        {
            // CloneSimple drops invalid text in every case.
            if (!isValid) return null;
            return new HtmlText(value, document, parent);
        }

        /// <summary>
        /// Zkopiruje cele vety a slova, dokud staci limity kontextu
        /// </summary>
        internal override HtmlNode CopyFirst(HtmlDocument document, HtmlTag parent, CopyFirstContext context)
        {
            if (!isValid) return null;
            // Whitespace-only text is copied even after exhaustion and costs nothing, which keeps
            // spacing between copied tags.
            if (Functions.isWhiteSpace(value)) return new HtmlText(value, document, parent);
            if (context.Exhausted)
            {
                context.MarkShortened();
                return null;
            }

            bool shortened;
            // The split gets the sentences left and the length of the sentence already open from
            // earlier nodes. The loop below runs only while shortened is false.
            string[] sentences = Functions.SplitSentences(value, context.RemainsSentences, document.SenteceSplitOptions, context.CurrentSentenceLen, out shortened);
            StringBuilder sb = new StringBuilder();
            for (int s = 0; s < sentences.Length && !shortened; s++)
            {
                // From the second sentence on, a spent word or character budget stops copying
                // before the next sentence; the first sentence is always attempted.
                if (s > 0 && (context.RemainsWords <= 0 || context.RemainsChars <= 0))
                {
                    shortened = true;
                    break;
                }
                bool wordsShortened;
                string[] words = Functions.SplitWords(sentences[s], context.RemainsWords, document.WordsSplitOptions, out wordsShortened);
                foreach (string word in words)
                {
                    // Words are never cut. With RemainsChars 8 and two words of 5 characters, the
                    // first is copied and leaves 3, and the second stops the copy.
                    if (word.Length > context.RemainsChars)
                    {
                        shortened = true;
                        break;
                    }
                    sb.Append(word);
                    context.RemainsChars -= word.Length;
                    // Each word costs one word and its length in characters; CurrentSentenceLen
                    // grows so that EndSentence knows the sentence had content.
                    context.RemainsWords--;
                    context.CurrentSentenceLen += word.Length;
                }
                if (wordsShortened) shortened = true;
                string end = Functions.trimSentenceEnd(sentences[s].TrimEnd());
                // A sentence is closed only when another sentence follows in this text or its
                // trimmed end finishes with a separator. Otherwise it stays open and continues in
                // the next text node, for example across a <b> tag.
                if (!shortened && (s < sentences.Length - 1 || (end.Length > 0 && Functions.isSentenceSeparator(end.Substring(end.Length - 1)))))
                    context.EndSentence();
            }

            HtmlText copy = new HtmlText(sb.ToString(), document, parent);
            // LastText is set even when the copy is empty, so a later MarkShortened appends Etc
            // here.
            context.LastText = copy;
            // Called after LastText is set, so Etc is appended to this copy.
            if (shortened) context.MarkShortened();
            return copy;
        }
    }

    /// <summary>
    /// Komentar nebo deklarace (&lt;!-- --&gt;, &lt;!DOCTYPE&gt;, &lt;?xml?&gt;) vcetne znacek
    /// </summary>
    public class HtmlComment : HtmlNode
    {
        public string value;

        public HtmlComment(string value, HtmlDocument document, HtmlTag parent)
            : base(document, parent)
        {
            this.value = value;
        }

        public override string outerHtml
        {
            get { return value; }
        }

        internal override HtmlNode Clone(bool asXhtmlStrict, HtmlDocument document, HtmlTag parent)
        {
            return new HtmlComment(value, document, parent);
        }

        internal override HtmlNode CloneSimple(HtmlDocument document, HtmlTag parent, SimpleHtmlOptions options)
        {
            return null;
        }

        internal override HtmlNode CopyFirst(HtmlDocument document, HtmlTag parent, CopyFirstContext context)
        {
            // A comment after exhaustion is dropped without calling MarkShortened; otherwise it is
            // copied at no cost to the budget.
            if (context.Exhausted) return null;
            return new HtmlComment(value, document, parent);
        }
    }
}
