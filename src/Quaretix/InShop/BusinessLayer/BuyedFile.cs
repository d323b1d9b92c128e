
/*
 * Models a purchased-file record as a business object. Its only stored attribute is the row key.
 * The order, ordered product and URL reference are fetched through GetPropertyValue and cached in
 * private fields, and the two ID properties read their values from those related objects instead
 * of stored columns.
 */
using Quaretix.InShop.MicroCore;


namespace Quaretix.InShop.BusinessLayer
{
	internal class BuyedFileAttributes : BaseAttributes
	{
		/// <summary>
		/// Starts at int.MinValue until SetPrimaryKey assigns a key.
		/// </summary>
		public int IDRow = int.MinValue;

		public BuyedFileAttributes() : base()
		{

		}

		public override int GetPrimaryKey() { return IDRow; }
		public override void SetPrimaryKey(int Value) { IDRow = Value; }
	}

	/// <summary>Summary description for BuyedFile.</summary>
	public class BuyedFile : BaseBusinessObject
	{
		private BuyedFileAttributes _Attributes = new BuyedFileAttributes();
		private Order _Order = null;
		private OrderedProduct _OrderedProduct = null;
		private Quaretix.InShop.BusinessLayer.URLReference _UrlReference = null;

		public BuyedFile(BusinessCore core, ObjectData data, string PropertyName) : base(core, data, PropertyName) {}
		public BuyedFile(BusinessCore core, ObjectAttributes objAttrs) : base(core, objAttrs) { }

		protected override BaseAttributes Attributes
		{
			get { return _Attributes; }
		}

		new public int IDOrderedProduct
		{
			get
			{
				CheckAttributes();
				// Goes through the OrderedProduct property, so reading this ID also loads and
				// caches the related object.
				return OrderedProduct.IDOrderedProduct;
			}
		}

		new public int IDUrlReference
		{
			get
			{
				CheckAttributes();
				return UrlReference.IDURLReference;
			}
		}

		new public Order Order
		{
			// The result is written back to _Order, so later reads pass the cached object to
			// GetPropertyValue.
			get { return _Order = GetPropertyValue("Order", _Order, 0); }
		}

		new public OrderedProduct OrderedProduct
		{
			get { return _OrderedProduct = GetPropertyValue("OrderedProduct", _OrderedProduct, 0); }
		}

		new public Quaretix.InShop.BusinessLayer.URLReference UrlReference
		{
			get { return _UrlReference = GetPropertyValue("UrlReference", _UrlReference, 0); }
		}
	}
}
