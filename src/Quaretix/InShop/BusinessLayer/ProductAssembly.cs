/*
 * Holds one product assembly row and reaches the product's component data through it. IDProduct
 * comes from the attribute record, Product is loaded from that ID on read, and the two component
 * collections are taken from that Product on first access and then held here. Setting Product
 * changes IDProduct but does not reset the held collections.
 */
using Quaretix.InShop.MicroCore;
using Quaretix.InShop.MicroCore.Catalogue.Products;


namespace Quaretix.InShop.BusinessLayer
{
	/// <summary>
	/// Product assembly row. Product loads lazily from IDProduct.
	/// </summary>
	public class ProductAssembly : BaseBusinessObject
	{
        private Product _Product;
        private ComponentOfProductCollection _ComponentOfProducts;
        /// <summary>
        /// Both collection fields stay null until their getters first run.
        /// </summary>
        private ComponentGroupForProductCollection _ComponentGroupForProducts;

        #region private fields
        private ProductAssemblyAttributes _Attributes = new ProductAssemblyAttributes();
        #endregion

        #region Properties
        public int IDRow
		{
			get
			{
				return _Attributes.IDRow;
			}
		}

		public bool CanChooseFromAllParts
		{
			get
			{
				CheckAttributes("CanChooseFromAllParts");
				return _Attributes.CanChooseFromAllParts;
			}
			set
			{
                _Attributes.CanChooseFromAllParts = SetAttrribute<bool>(ref _Attributes.CanChooseFromAllParts, value);
			}
		}

		public int IDProduct
		{
			get
			{
				CheckAttributes("IDProduct");
				return _Attributes.IDProduct;
			}
		}

		public Product Product
		{
			get
			{
				// The result is stored back in _Product and handed to GetPropertyValue again on
				// the next read.
				return _Product = GetPropertyValue("Product", _Product, IDProduct);
			}
			internal set
			{
				// Assigning null stores int.MinValue as IDProduct.
				_Product = SetProperty(_Product, value, ref _Attributes.IDProduct, value != null ? value.IDProduct : int.MinValue);
			}
		}

        #region Related objects
        public ComponentOfProductCollection ComponentOfProducts
        {
            get
            {
                // Reading Product here can trigger its load. Once set, this field is returned even
                // if Product is later reassigned.
                if (this._ComponentOfProducts == null) this._ComponentOfProducts = Product.ComponentOfProducts;
                return this._ComponentOfProducts;
            }
        }

        public ComponentGroupForProductCollection ComponentGroupForProducts
        {
            get
            {
                if (this._ComponentGroupForProducts == null) this._ComponentGroupForProducts = Product.ComponentGroupForProducts;
                return this._ComponentGroupForProducts;
            }
        }
        #endregion
        #endregion

    }
}
