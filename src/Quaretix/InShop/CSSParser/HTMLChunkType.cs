/*
 * Classifies HTML chunks; StartTag and EndTag are aliases holding the same values as OpenTag and
 * CloseTag.
 */
namespace Quaretix.InShop.CSSParser
{
    public enum HTMLChunkType
    {
        Text,
        OpenTag,
        CloseTag,
        Comment,
        StartTag = OpenTag,
        EndTag = CloseTag
    }
}
