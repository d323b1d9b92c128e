using System;

namespace Quaretix.InShop.BusinessLayer
{
    /// <summary>
    /// Attributes of an EET provider; the fields are the mapped columns of its business object config.
    /// </summary>
    [Serializable]
    public class EetProviderAttributes : ISObjectBaseAttributes
    {
        public override int GetPrimaryKey()
        {
            return this.IDEETProvider;
        }

        public override void SetPrimaryKey(int Value)
        {
            this.IDEETProvider = Value;
        }

        public int IDEETProvider = int.MinValue;
        public bool Active = false;
        public bool ForAllCountries = false;
        public string Code = string.Empty;
        public string Name = string.Empty;
        public DateTime CertChanged = DateTime.MinValue;
    }
}
