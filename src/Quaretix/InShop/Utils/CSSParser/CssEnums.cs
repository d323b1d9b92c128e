/*
 * Defines four enumerations for browser targets, element states, comment-or-style entries and
 * token kinds; each uses default sequential values from zero.
 */
namespace Quaretix.InShop.Utils.CSSParser
{
    public enum BrowserCompatibilityEnum
    {
        IE8,
        Mozilla,
        WebkitOld,
        Webkit,
        Opera,
        IE9,
        IE10,
        standard
    }

    public enum ElementStateEnum
    {
        inherited,
        modified,
        unsaved
    }

    public enum StyleType
    {
        Comment,
        Style
    }

    public enum TokenKind
    {
        /// <summary>
        /// Unknown is zero, the default for an unassigned TokenKind.
        /// </summary>
        Unknown,
        Word,
        Number,
        QuotedString,
        WhiteSpace,
        Remark,
        Symbol,
        EOL,
        EOF
    }
}
