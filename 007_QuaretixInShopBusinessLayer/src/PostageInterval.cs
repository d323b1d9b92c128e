using System;
using Quaretix.InShop.MicroCore;

namespace Quaretix.InShop.BusinessLayer
{
	[Serializable]
	public class PostageIntervalAttributes : BaseAttributes
	{
		public int IDPostageInterval = int.MinValue;

		public override int GetPrimaryKey()
		{
			return IDPostageInterval;
		}

		public override void SetPrimaryKey(int Value)
		{
			IDPostageInterval = Value;
		}
	}

	public class PostageInterval : BaseBusinessObject
	{
		private PostageIntervalAttributes _Attributes = new PostageIntervalAttributes();

		public int IDPostageInterval
		{
			get { return _Attributes.IDPostageInterval; }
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
		public PostageInterval(BusinessCore inBusinessCore) : base(inBusinessCore) { }

		public PostageInterval(BusinessCore inBusinessCore, int PrimaryKey) : base(inBusinessCore, PrimaryKey) { }

		public PostageInterval(BusinessCore inBusinessCore, ObjectData Data, string Property) : base(inBusinessCore, Data, Property) { }
		#endregion
	}
}
