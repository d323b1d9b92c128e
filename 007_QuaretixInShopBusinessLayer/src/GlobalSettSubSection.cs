using System;
using Quaretix.InShop.MicroCore;

namespace Quaretix.InShop.BusinessLayer
{
	[Serializable]
	public class GlobalSettSubSectionAttributes : BaseAttributes
	{
		public int IDSubSection = int.MinValue;

		public override int GetPrimaryKey()
		{
			return IDSubSection;
		}

		public override void SetPrimaryKey(int Value)
		{
			IDSubSection = Value;
		}
	}

	public class GlobalSettSubSection : BaseBusinessObject
	{
		private GlobalSettSubSectionAttributes _Attributes = new GlobalSettSubSectionAttributes();

		public int IDSubSection
		{
			get { return _Attributes.IDSubSection; }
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
		public GlobalSettSubSection(BusinessCore inBusinessCore) : base(inBusinessCore) { }

		public GlobalSettSubSection(BusinessCore inBusinessCore, int PrimaryKey) : base(inBusinessCore, PrimaryKey) { }

		public GlobalSettSubSection(BusinessCore inBusinessCore, ObjectData Data, string Property) : base(inBusinessCore, Data, Property) { }
		#endregion
	}
}
