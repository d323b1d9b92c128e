using System;
using Quaretix.InShop.BusinessLayer;

namespace Quaretix.InShop.MicroCore.Catalogue.Properties
{
    /// <summary>
    /// Language-dependent attributes of a property text value; the fields are the mapped columns of its business object config.
    /// </summary>
    [Serializable]
    public class PropertyTextValueLangAttributes : BaseAttributes
    {
        public override int GetPrimaryKey()
        {
            return this.IDRow;
        }

        public override void SetPrimaryKey(int Value)
        {
            this.IDRow = Value;
        }

        public int IDRow = int.MinValue;
        public int IDLanguage = int.MinValue;
        public int IDPropertyTextValue = int.MinValue;
        public string Value = string.Empty;
    }
}
