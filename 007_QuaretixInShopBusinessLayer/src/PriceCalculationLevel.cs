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
