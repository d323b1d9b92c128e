using System;
using Quaretix.InShop.MicroCore;

namespace Quaretix.InShop.BusinessLayer
{
	[Serializable]
	public class CountryVATRateAttributes : BaseAttributes
	{
		public int IDCountryVATRate = int.MinValue;

		public override int GetPrimaryKey()
		{
			return IDCountryVATRate;
		}

		public override void SetPrimaryKey(int Value)
		{
			IDCountryVATRate = Value;
		}
	}

	public class CountryVATRate : BaseBusinessObject
	{
		private CountryVATRateAttributes _Attributes = new CountryVATRateAttributes();

		public int IDCountryVATRate
		{
			get { return _Attributes.IDCountryVATRate; }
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
		public CountryVATRate(BusinessCore inBusinessCore) : base(inBusinessCore) { }

		public CountryVATRate(BusinessCore inBusinessCore, int PrimaryKey) : base(inBusinessCore, PrimaryKey) { }

		public CountryVATRate(BusinessCore inBusinessCore, ObjectData Data, string Property) : base(inBusinessCore, Data, Property) { }
		#endregion
	}
}
