/*
 * Holds one level's texts for one language as public fields. The row's own IDRow is the key, while
 * IDLevel and IDLanguage are the pair that LevelModule.ReadLevelLangAttrsByLevelAndLanguage uses
 * to look a row up.
 */
using System;
using Quaretix.InShop.BusinessLayer;

namespace Quaretix.InShop.MicroCore.Catalogue.Levels
{
    /// <summary>
    /// Language-dependent attributes of a level; the fields are the mapped columns of its business object config.
    /// </summary>
    [Serializable]
    public class LevelLangAttributes : BaseAttributes
    {
        /// <summary>
        /// Returns IDRow, not IDLevel or IDLanguage.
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
        public string Name = string.Empty;
        public string Keywords = string.Empty;
        public string Banner = string.Empty;
        public string IDBanner = string.Empty;
        /// <summary>
        /// Disabled is the only flag; every text field starts as an empty string.
        /// </summary>
        public bool Disabled = false;
        public string Description = string.Empty;
        public string EnhancedDescription = string.Empty;
        public string FriendlyName = string.Empty;
        public string AutoFriendlyName = string.Empty;
        public string OldUrl = string.Empty;
        public string Title = string.Empty;
        public string PageDescription = string.Empty;
        public string Text1 = string.Empty;
        public string Text2 = string.Empty;
        public string Text3 = string.Empty;
        public string Text4 = string.Empty;
        public string Text5 = string.Empty;
        /// <summary>
        /// Both links start at int.MinValue until they are filled.
        /// </summary>
        public int IDLevel = int.MinValue;
        public int IDLanguage = int.MinValue;
    }
}
