using System;
using Quaretix.InShop.BusinessLayer;

namespace Quaretix.InShop.MicroCore.Catalogue.Products
{
    /// <summary>
    /// Attributes of a product assembly; the fields are the mapped columns of its business object config.
    /// </summary>
    [Serializable]
    public class ProductAssemblyAttributes : BaseAttributes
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
        public bool CanChooseFromAllParts = false;
        public int IDProduct = int.MinValue;
    }
}
