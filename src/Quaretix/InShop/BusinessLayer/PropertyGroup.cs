/*
 * A catalogue object built on ISObjectBase with the PROPERTYGROUP type, whose only own data is its
 * key, held in a PropertyGroupAttributes instance that the Attributes override hands to the base.
 * Loading by key, by ObjectData or by external ID within a nest, as well as saving, is done by the
 * base, and the module is the core's base module.
 */
using System;
using Quaretix.InShop.MicroCore;
using Quaretix.InShop.MicroCore.Catalogue.Properties;

namespace Quaretix.InShop.BusinessLayer
{
	public class PropertyGroup : ISObjectBase
	{
		private PropertyGroupAttributes _Attributes = new PropertyGroupAttributes();

		public int IDPropertyGroup
		{
			get { return _Attributes.IDPropertyGroup; }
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
		public PropertyGroup(BusinessCore inBusinessCore) : base((int)ISObjectTypeEnum.PROPERTYGROUP, inBusinessCore) { }

		public PropertyGroup(BusinessCore inBusinessCore, int PrimaryKey) : base(inBusinessCore, PrimaryKey) { }

		public PropertyGroup(BusinessCore inBusinessCore, ObjectData Data, string Property) : base(inBusinessCore, Data, Property) { }

		public PropertyGroup(BusinessCore inBusinessCore, string inExternalID, int NestID, bool InvokeErrorOnMissing)
			: base((int)ISObjectTypeEnum.PROPERTYGROUP, inBusinessCore, inExternalID, NestID, InvokeErrorOnMissing) { }
		#endregion
	}
}
