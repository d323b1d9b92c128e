using System;
using Quaretix.InShop.BusinessLayer;

namespace Quaretix.InShop.MicroCore.Catalogue.Products
{
    /// <summary>
    /// Attributes of a text value chosen for a product property; the fields are the mapped columns of its business object config.
    /// </summary>
    [Serializable]
    public class ProductPropertyTextValueRefinementAttributes : BaseAttributes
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
        public int IDPropertyTextValue = int.MinValue;
        public int IDProductPropertyRefinement = int.MinValue;
        public double ExtraCharge = 0;
        public bool IsDefault = false;
        public string Picture = string.Empty;
    }
}
