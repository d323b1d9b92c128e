/*
 * Describes a price calculation level: its description, rounding type, buying-price check flag,
 * discount settings and enum name, plus a list of external price modules. Each getter calls
 * CheckAttributes with the attribute name before it reads its field, and each setter goes through
 * SetAttrribute. GetInterfaces turns the module list into plugin instances, and
 * IsDefinedExternalModule guards it, so a level with no modules yields an empty array.
 */
using System;
using Quaretix.InShop.MicroCore;

namespace Quaretix.InShop.BusinessLayer
{
	public class PriceCalculationLevel : BaseBusinessObject
	{
		private PriceCalculationLevelAttributes _Attributes = new PriceCalculationLevelAttributes();

		public int IDPriceCalculationLevel
		{
			get { return _Attributes.IDPriceCalculationLevel; }
		}

		[ExchangeAttrs(true)]
		public string Description
		{
			get
			{
				CheckAttributes("Description");
				return _Attributes.Description;
			}
			set { _Attributes.Description = SetAttrribute(ref _Attributes.Description, value); }
		}

		[ExchangeAttrs(true)]
		public short RoundingType
		{
			get
			{
				CheckAttributes("RoundingType");
				return _Attributes.RoundingType;
			}
			set { _Attributes.RoundingType = SetAttrribute(ref _Attributes.RoundingType, value); }
		}

		[ExchangeAttrs(true)]
		public bool CheckBuyingPrice
		{
			get
			{
				CheckAttributes("CheckBuyingPrice");
				return _Attributes.CheckBuyingPrice;
			}
			set { _Attributes.CheckBuyingPrice = SetAttrribute(ref _Attributes.CheckBuyingPrice, value); }
		}

		[ExchangeAttrs(true)]
		public short DiscountApplicationType
		{
			get
			{
				CheckAttributes("DiscountApplicationType");
				return _Attributes.DiscountApplicationType;
			}
			set { _Attributes.DiscountApplicationType = SetAttrribute(ref _Attributes.DiscountApplicationType, value); }
		}

		[ExchangeAttrs(true)]
		public string EnumName
		{
			get
			{
				CheckAttributes("EnumName");
				return _Attributes.EnumName;
			}
			set { _Attributes.EnumName = SetAttrribute(ref _Attributes.EnumName, value); }
		}

		[ExchangeAttrs(true)]
		public short DiscountApplyWayOnPrice
		{
			get
			{
				CheckAttributes("DiscountApplyWayOnPrice");
				return _Attributes.DiscountApplyWayOnPrice;
			}
			set { _Attributes.DiscountApplyWayOnPrice = SetAttrribute(ref _Attributes.DiscountApplyWayOnPrice, value); }
		}

		/// <summary>
		/// External price modules are set for the level.
		/// </summary>
		public bool IsDefinedExternalModule()
		{
			CheckAttributes("strExternalModules");
			return !string.IsNullOrEmpty(_Attributes.strExternalModules);
		}

		/// <summary>
		/// The external price modules of the level: type names (assembly qualified) separated by
		/// ';', each created once per call.
		/// </summary>
		public IInshopPaymentPluginInterface[] GetInterfaces()
		{
			System.Collections.Generic.List<IInshopPaymentPluginInterface> result = new System.Collections.Generic.List<IInshopPaymentPluginInterface>();
			// Returns an empty array, not null, so callers can loop over the result without a
			// check.
			if (!IsDefinedExternalModule()) return result.ToArray();
			// RemoveEmptyEntries drops the empty parts of a list like "A;;B;", which leaves two
			// names. A part made only of spaces is kept, and Trim then turns it into an empty type
			// name.
			foreach (string typeName in _Attributes.strExternalModules.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries))
			{
				// Because throwOnError is true, any name that cannot be resolved throws. One bad
				// entry makes the whole call fail, and none of the modules are returned.
				Type type = Type.GetType(typeName.Trim(), true);
				// CreateInstance needs a public parameterless constructor. The cast throws if the
				// type does not implement IInshopPaymentPluginInterface.
				result.Add((IInshopPaymentPluginInterface)Activator.CreateInstance(type));
			}
			return result.ToArray();
		}

		#region Base object implementation
		protected override BaseAttributes Attributes
		{
			get { return _Attributes; }
		}

		protected override void CreateAttributes()
		{
		}

		protected override BaseModule Get_Module()
		{
			return _BusinessCore.MicroCore.Bases.BaseModule;
		}
		#endregion

		#region Constructors
		public PriceCalculationLevel(BusinessCore inBusinessCore) : base(inBusinessCore) { }

		public PriceCalculationLevel(BusinessCore inBusinessCore, int PrimaryKey) : base(inBusinessCore, PrimaryKey) { }

		public PriceCalculationLevel(BusinessCore inBusinessCore, ObjectData Data, string Property) : base(inBusinessCore, Data, Property) { }
		#endregion
	}
}
