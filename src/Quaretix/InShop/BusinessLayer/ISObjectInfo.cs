/*
 * Persists an information record attached to an ISObject. The nested attributes class holds the
 * row's fields, with IDISObjectInfo as the primary key, and the properties read and write those
 * fields through the base object's attribute checks and change tracking. The owning ISObject is
 * read lazily from its key and, when set, stores that key in the attributes. The constructors only
 * pass through to the base, reading by primary key, from object data, or by key properties with
 * objects or values.
 */
using System;
using System.Reflection;

using Quaretix.InShop.DatabaseLayer;
using Quaretix.InShop.MicroCore;

namespace Quaretix.InShop.BusinessLayer
{
	/// <summary>
	/// Information record of an ISObject of a given InfoType (see ISObject.GetInfos), with its
	/// texts per language in ISObjectInfoLangAttrs.
	/// </summary>
	public class ISObjectInfo : BaseBusinessObject
	{
		[Serializable]
		class ISObjectInfoAttributes : BaseAttributes
		{
			public override int GetPrimaryKey()
			{
				return IDISObjectInfo;
			}

			public override void SetPrimaryKey(int Value)
			{
				IDISObjectInfo = Value;
			}

			/// <summary>
			/// int.MinValue stands for no key; the ISObject setter writes it when given null.
			/// </summary>
			public int IDISObjectInfo = int.MinValue;
			public int IDISObject = int.MinValue;
			public int InfoType = int.MinValue;
			public string Code = string.Empty;
			public string Name = string.Empty;
		}

		private ISObjectInfoAttributes _Attributes = new ISObjectInfoAttributes();
		private ISObject _ISObject = null;

		protected override BaseAttributes Attributes
		{
			get { return _Attributes; }
		}

		public int IDISObjectInfo
		{
			get { return _Attributes.IDISObjectInfo; }
		}

		public int IDISObject
		{
			get { CheckAttributes("IDISObject"); return _Attributes.IDISObject; }
		}

		public int InfoType
		{
			get { CheckAttributes("InfoType"); return _Attributes.InfoType; }
			set { _Attributes.InfoType = SetAttrribute(ref _Attributes.InfoType, value); }
		}

		public string Code
		{
			get { CheckAttributes("Code"); return _Attributes.Code; }
			set { _Attributes.Code = SetAttrribute(ref _Attributes.Code, value); }
		}

		public string Name
		{
			get { CheckAttributes("Name"); return _Attributes.Name; }
			set { _Attributes.Name = SetAttrribute(ref _Attributes.Name, value); }
		}

		public ISObject ISObject
		{
			// Reads the ISObject from IDISObject through GetPropertyValue and keeps the result in
			// _ISObject, which is passed back in on the next call.
			get { return _ISObject = GetPropertyValue("ISObject", _ISObject, IDISObject); }
			// IDISObject has no setter of its own, so assigning an ISObject here is how the link
			// is changed.
			set { _ISObject = SetProperty(_ISObject, value, ref _Attributes.IDISObject, value != null ? value.IDISObject : int.MinValue); }
		}

		public ISObjectInfo(BusinessCore core, int PrimaryKey) : base(core, PrimaryKey) { }
		public ISObjectInfo(BusinessCore core, ObjectData objectData, string Property) : base(core, objectData, Property) { }
		public ISObjectInfo(BusinessCore core, PropertyInfo[] props, BaseBusinessObject[] keyObjects) : base(core, props, keyObjects) { }
		public ISObjectInfo(BusinessCore core, PropertyInfo[] props, object[] keyValues) : base(core, props, keyValues) { }
	}
}
