/*
 * Holds a product base row and its per-language texts as two attribute classes.
 * ProductBaseAttributes is keyed by IDProductBase. ProductBaseLangAttrsAttributes is keyed by its
 * own IDRow and links to a product base and a language through IDProductBase and IDLanguage.
 * IsEmpty lets a caller tell whether a language row carries any text at all.
 */
using System;
using Quaretix.InShop.DatabaseLayer;

namespace Quaretix.InShop.MicroCore.Catalogue.Products
{
    /// <summary>
    /// Attributes of a product base (table ProductBase).
    /// int.MinValue, string.Empty and DATETIME_NULL_VALUE mark values not set (NULL in the database).
    /// </summary>
    [Serializable]
    public class ProductBaseAttributes : BaseAttributes
    {
        public override int GetPrimaryKey()
        {
            return this.IDProductBase;
        }

        public override void SetPrimaryKey(int Value)
        {
            this.IDProductBase = Value;
        }

        public int IDProductBase = int.MinValue;
        public string CatalogueNumber = string.Empty;
        public short Type = 0;
        public short Kind = 0;
        /// <summary>
        /// These double fields start at int.MinValue, that is -2147483648.0, not double.MinValue,
        /// so a check for an unset value must compare against (double)int.MinValue.
        /// </summary>
        public double Guarantee = int.MinValue;
        public double DeliveryTime = int.MinValue;
        public double PiecesInPackage = int.MinValue;
        public bool AlwaysSeparatePack = false;
        public bool AllInOnePack = false;
        public DateTime Date1 = DBEngine.DATETIME_NULL_VALUE;
        public DateTime Date2 = DBEngine.DATETIME_NULL_VALUE;
        public DateTime Date3 = DBEngine.DATETIME_NULL_VALUE;
        public double Number1 = int.MinValue;
        public double Number2 = int.MinValue;
        public double Number3 = int.MinValue;
        public double Number4 = int.MinValue;
        public double Number5 = int.MinValue;
    }

    /// <summary>
    /// Language dependent attributes of a product base (table ProductBaseLangAttrs).
    /// </summary>
    [Serializable]
    public class ProductBaseLangAttrsAttributes : BaseAttributes
    {
        /// <summary>
        /// Returns IDRow; IDProductBase and IDLanguage are plain fields and not part of the key.
        /// </summary>
        public override int GetPrimaryKey()
        {
            return this.IDRow;
        }

        public override void SetPrimaryKey(int Value)
        {
            this.IDRow = Value;
        }

        public int IDRow = int.MinValue;
        public int IDProductBase = int.MinValue;
        public int IDLanguage = int.MinValue;
        public string Name = string.Empty;
        public string EnhancedName = string.Empty;
        public string FriendlyName = string.Empty;
        public string AutoFriendlyName = string.Empty;
        public string OldUrl = string.Empty;
        public string Title = string.Empty;
        public string PageDescription = string.Empty;
        public string Keywords = string.Empty;
        public string Description = string.Empty;
        public string EnhancedDescription = string.Empty;
        public bool Disabled = false;
        public string Text1 = string.Empty;
        public string Text2 = string.Empty;
        public string Text3 = string.Empty;
        public string Text4 = string.Empty;
        public string Text5 = string.Empty;
        public string Text6 = string.Empty;
        public string Text7 = string.Empty;
        public string Text8 = string.Empty;
        public string Text9 = string.Empty;
        public string Text10 = string.Empty;

        /// <summary>
        /// True when no text of this language is filled.
        /// </summary>
        public bool IsEmpty()
        {
            // Checks the 20 text fields in turn and returns false at the first one that is neither
            // null nor empty; Disabled and the ID fields are ignored. A single space counts as
            // filled, so Text7 = " " with every other field empty gives false.
            foreach (string s in new string[] { Name, EnhancedName, FriendlyName, AutoFriendlyName, OldUrl, Title,
                PageDescription, Keywords, Description, EnhancedDescription,
                Text1, Text2, Text3, Text4, Text5, Text6, Text7, Text8, Text9, Text10 })
                if (!String.IsNullOrEmpty(s)) return false;
            // Reached only when all 20 fields were null or empty, as in a freshly built instance.
            return true;
        }
    }
}
