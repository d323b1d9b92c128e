/*
 * Pairs a string with a BracketsType value in a value type whose two public fields are set by the
 * constructor.
 */
using System;

namespace Quaretix.InShop.Misc.General
{
    public struct StringInBrackets
    {
        public StringInBrackets(String Str, BracketsType Brackets) { this.Str = Str; this.Brackets = Brackets; }

        public String Str;
        public BracketsType Brackets;
    }
}
