/*
 * Defines the nest business object over a NestAttributes instance, spread across four partial
 * declarations, two of them empty. Every property except IDNest calls CheckAttributes with its own
 * name before reading. Each setter stores whatever SetAttrribute returns for the field passed by
 * reference. Another partial declaration only adds a related-object collection field.
 */
namespace Quaretix.InShop.BusinessLayer
{
	using Quaretix.InShop.MicroCore;
	using Quaretix.InShop.MicroCore.Catalogue.Prices;
	using Quaretix.InShop.MicroCore.Catalogue.Products;

	using Exceptions = Quaretix.InShop.Misc.Exceptions;
	using Quaretix.InShop.MicroCore.Bases;


	public partial class Nest : Quaretix.InShop.BusinessLayer.BaseBusinessObject
	{
		/// <summary>
		/// Not initialised here; each constructor or CreateAttributes must create it before use.
		/// </summary>
		private Quaretix.InShop.MicroCore.Bases.NestAttributes _Attributes;
		public int IDNest
		{
			get { return _Attributes.IDNest;}
		}
		public string TextID
		{
			get	{ CheckAttributes("TextID");
				return _Attributes.TextID;}
			set	{ _Attributes.TextID = SetAttrribute(ref _Attributes.TextID, value);}
		}
		public string DataProcessingConditions
		{
			get	{ CheckAttributes("DataProcessingConditions");
				return _Attributes.DataProcessingConditions;}
			set	{ _Attributes.DataProcessingConditions = SetAttrribute(ref _Attributes.DataProcessingConditions, value);}
		}
		/// <summary>
		/// Held as a short rather than a bool, so values other than zero and one pass through as
		/// they are.
		/// </summary>
		public short UseBuyingPriceListInPriceCalculations
		{
			get	{ CheckAttributes("UseBuyingPriceListInPriceCalculations");
				return _Attributes.UseBuyingPriceListInPriceCalculations;}
			set	{ _Attributes.UseBuyingPriceListInPriceCalculations = SetAttrribute(ref _Attributes.UseBuyingPriceListInPriceCalculations, value);}
		}
	}

    public partial class Nest : Quaretix.InShop.BusinessLayer.BaseBusinessObject
    {

    }

    public partial class Nest : Quaretix.InShop.BusinessLayer.BaseBusinessObject
    {
        /// <summary>
        /// Has no initialiser, so it stays null until assigned.
        /// </summary>
        private ISObjectCollection _related_ISObjects;						
    }

	public partial class Nest : Quaretix.InShop.BusinessLayer.BaseBusinessObject
	{
	}
}
