/*
 * Carries the character, word and sentence limits, two strings and a list-item flag that CopyFirst
 * passes into CopyFirstContext.
 */
namespace Quaretix.InShop.Modules.HtmlParser.HtmlDoc
{
    public class CopyFirstOptions
    {
        public int MaxChars;
        public int MaxWords;
        public int MaxSentences;
        public string Etc;
        public string EtcLink;

        public bool ListItemAsSentence=true;
    }
}
