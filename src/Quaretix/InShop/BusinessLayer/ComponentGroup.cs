/*
 * A component group, an ISObjectBase object whose only own attribute is its key IDComponentGroup.
 * Its module is the base module of the micro core. Creating one new or by external ID passes the
 * COMPONENTGROUP type code to the base, while loading by key or from data does not.
 */
using System;
using Quaretix.InShop.MicroCore;

namespace Quaretix.InShop.BusinessLayer
{
	[Serializable]
	public class ComponentGroupAttributes : ISObjectBaseAttributes
	{
		/// <summary>
		/// int.MinValue marks a group that has no key yet, as the NO_VALUE marker of CommonValues
		/// does.
		/// </summary>
		public int IDComponentGroup = int.MinValue;

		public override int GetPrimaryKey()
		{
			return IDComponentGroup;
		}

		public override void SetPrimaryKey(int Value)
		{
			IDComponentGroup = Value;
		}
	}

	public class ComponentGroup : ISObjectBase
	{
		private ComponentGroupAttributes _Attributes = new ComponentGroupAttributes();

		public int IDComponentGroup
		{
			get { return _Attributes.IDComponentGroup; }
		}

		#region Base object implementation
		protected override BaseAttributes Attributes
		{
			get { return _Attributes; }
		}

		/// <summary>
		/// Nothing to create here: _Attributes is already set by its field initializer.
		/// </summary>
		protected override void CreateAttributes()
		{
		}

		protected override BaseModule Get_Module()
		{
			return _BusinessCore.MicroCore.Bases.BaseModule;
		}
		#endregion

		#region Constructors
		/// <summary>
		/// The type code is passed so the base knows which kind of object a new group is.
		/// </summary>
		public ComponentGroup(BusinessCore inBusinessCore) : base((int)ISObjectTypeEnum.COMPONENTGROUP, inBusinessCore) { }

		public ComponentGroup(BusinessCore inBusinessCore, int PrimaryKey) : base(inBusinessCore, PrimaryKey) { }

		public ComponentGroup(BusinessCore inBusinessCore, ObjectData Data, string Property) : base(inBusinessCore, Data, Property) { }

		public ComponentGroup(BusinessCore inBusinessCore, string inExternalID, int NestID, bool InvokeErrorOnMissing)
			: base((int)ISObjectTypeEnum.COMPONENTGROUP, inBusinessCore, inExternalID, NestID, InvokeErrorOnMissing) { }
		#endregion
	}
}
