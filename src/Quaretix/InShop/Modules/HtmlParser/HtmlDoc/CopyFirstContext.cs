/*
 * Holds the budgets left while a node tree is copied up to character, word and sentence limits,
 * and one instance is shared by every node's CopyFirst in a pass. Text copies subtract from the
 * Remains counters, Exhausted tells nodes to stop, and MarkShortened appends Options.Etc once to
 * the last copied text.
 */
namespace Quaretix.InShop.Modules.HtmlParser.HtmlDoc
{
    /// <summary>
    /// Zbyvajici limity pri CopyFirst; limit 0 nebo mene v CopyFirstOptions = bez omezeni
    /// </summary>
    public class CopyFirstContext
    {
        public CopyFirstContext(CopyFirstOptions options)
        {
            Options = options;
            // A limit of 0 or less becomes int.MaxValue, so MaxChars 0 never exhausts the context,
            // while MaxChars 120 starts at 120.
            RemainsChars = options.MaxChars > 0 ? options.MaxChars : int.MaxValue;
            RemainsWords = options.MaxWords > 0 ? options.MaxWords : int.MaxValue;
            RemainsSentences = options.MaxSentences > 0 ? options.MaxSentences : int.MaxValue;
        }

        public CopyFirstOptions Options { get; private set; }
        public int RemainsChars;
        public int RemainsWords;
        public int RemainsSentences;
        public bool Shortened { get; private set; }

        /// <summary>
        /// Delka rozpracovane vety (pokracuje pres hranice tagu)
        /// </summary>
        internal int CurrentSentenceLen;

        /// <summary>
        /// Posledni zkopirovany text, za nej se pripoji Etc
        /// </summary>
        internal HtmlText LastText;

        internal bool Exhausted
        {
            get { return RemainsChars <= 0 || RemainsWords <= 0 || RemainsSentences <= 0; }
        }

        internal void EndSentence()
        {
            // A sentence with no copied words costs nothing, so a second end in a row leaves
            // RemainsSentences unchanged.
            if (CurrentSentenceLen > 0) RemainsSentences--;
            CurrentSentenceLen = 0;
        }

        internal void MarkShortened()
        {
            // Many nodes call this once the budget is gone, but Etc is added only on the first
            // call.
            if (Shortened) return;
            Shortened = true;
            if (LastText != null && !string.IsNullOrEmpty(Options.Etc))
            {
                if (string.IsNullOrEmpty(Options.EtcLink)) LastText.value += Options.Etc;
                else LastText.value += "<a href=\"" + Options.EtcLink + "\">" + Options.Etc + "</a>";
            }
        }
    }
}
