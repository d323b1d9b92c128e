using System;
using Quaretix.InShop.MicroCore;

namespace Quaretix.InShop.BusinessLayer
{
	[Serializable]
	public class PropertyTextValueAttributes : ISObjectBaseAttributes
	{
		public int IDPropertyTextValue = int.MinValue;

		public override int GetPrimaryKey()
		{
			return IDPropertyTextValue;
		}

		public override void SetPrimaryKey(int Value)
		{
			IDPropertyTextValue = Value;
		}
	}

	public class PropertyTextValue : ISObjectBase
	{
		private PropertyTextValueAttributes _Attributes = new PropertyTextValueAttributes();

		public int IDPropertyTextValue
		{
			get { return _Attributes.IDPropertyTextValue; }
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
		public PropertyTextValue(BusinessCore inBusinessCore) : base((int)ISObjectTypeEnum.PROPERTYTEXTVALUE, inBusinessCore) { }

		public PropertyTextValue(BusinessCore inBusinessCore, int PrimaryKey) : base(inBusinessCore, PrimaryKey) { }

		public PropertyTextValue(BusinessCore inBusinessCore, ObjectData Data, string Property) : base(inBusinessCore, Data, Property) { }

		public PropertyTextValue(BusinessCore inBusinessCore, string inExternalID, int NestID, bool InvokeErrorOnMissing)
			: base((int)ISObjectTypeEnum.PROPERTYTEXTVALUE, inBusinessCore, inExternalID, NestID, InvokeErrorOnMissing) { }
		#endregion
	}
}
