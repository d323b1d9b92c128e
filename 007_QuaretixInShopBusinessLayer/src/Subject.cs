using System;
using Quaretix.InShop.MicroCore;

namespace Quaretix.InShop.BusinessLayer
{
	[Serializable]
	public class SubjectAttributes : ISObjectBaseAttributes
	{
		public int IDSubject = int.MinValue;

		public override int GetPrimaryKey()
		{
			return IDSubject;
		}

		public override void SetPrimaryKey(int Value)
		{
			IDSubject = Value;
		}
	}

	public class Subject : ISObjectBase
	{
		private SubjectAttributes _Attributes = new SubjectAttributes();

		public int IDSubject
		{
			get { return _Attributes.IDSubject; }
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
		public Subject(BusinessCore inBusinessCore) : base((int)ISObjectTypeEnum.SUBJECT, inBusinessCore) { }

		public Subject(BusinessCore inBusinessCore, int PrimaryKey) : base(inBusinessCore, PrimaryKey) { }

		public Subject(BusinessCore inBusinessCore, ObjectData Data, string Property) : base(inBusinessCore, Data, Property) { }

		public Subject(BusinessCore inBusinessCore, string inExternalID, int NestID, bool InvokeErrorOnMissing)
			: base((int)ISObjectTypeEnum.SUBJECT, inBusinessCore, inExternalID, NestID, InvokeErrorOnMissing) { }
		#endregion
	}
}
