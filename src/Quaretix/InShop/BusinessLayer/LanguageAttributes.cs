using System;

namespace Quaretix.InShop.BusinessLayer
{
    /// <summary>
    /// Attributes of a language; the fields are the mapped columns of its business object config.
    /// </summary>
    [Serializable]
    public class LanguageAttributes : ISObjectBaseAttributes
    {
        public override int GetPrimaryKey()
        {
            return this.IDLanguage;
        }

        public override void SetPrimaryKey(int Value)
        {
            this.IDLanguage = Value;
        }

        public Int32 IDLanguage = Int32.MinValue;
        public String Name = String.Empty;
        public Boolean IsDefault = false;
        public Int32 IDCurrency = Int32.MinValue;
    }
}
