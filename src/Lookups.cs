/*
 * Declares four shared static string-to-int dictionaries; none is created here, so each stays null
 * until assigned.
 */
using System.Collections.Generic;
using Quaretix.InShop.Utils.CSSParser;



internal class Lookups
{
    internal static Dictionary<string, int> PrimaryLookup;
    internal static Dictionary<string, int> SecondaryLookup;
    internal static Dictionary<string, int> TertiaryLookup;
    internal static Dictionary<string, int> QuaternaryLookup;
}
