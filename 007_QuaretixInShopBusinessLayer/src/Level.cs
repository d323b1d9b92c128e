using System;
using Quaretix.InShop.MicroCore;

namespace Quaretix.InShop.BusinessLayer
{
	[Serializable]
	public class LevelAttributes : ISObjectBaseAttributes
	{
		public int IDLevel = int.MinValue;

		public override int GetPrimaryKey()
		{
			return IDLevel;
		}

		public override void SetPrimaryKey(int Value)
		{
			IDLevel = Value;
		}
	}

	public class Level : ISObjectBase
	{
		private LevelAttributes _Attributes = new LevelAttributes();

		public int IDLevel
		{
			get { return _Attributes.IDLevel; }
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
		public Level(BusinessCore inBusinessCore) : base((int)ISObjectTypeEnum.LEVEL, inBusinessCore) { }

		public Level(BusinessCore inBusinessCore, int PrimaryKey) : base(inBusinessCore, PrimaryKey) { }

		public Level(BusinessCore inBusinessCore, ObjectData Data, string Property) : base(inBusinessCore, Data, Property) { }

		public Level(BusinessCore inBusinessCore, string inExternalID, int NestID, bool InvokeErrorOnMissing)
			: base((int)ISObjectTypeEnum.LEVEL, inBusinessCore, inExternalID, NestID, InvokeErrorOnMissing) { }
		#endregion
	}
}
