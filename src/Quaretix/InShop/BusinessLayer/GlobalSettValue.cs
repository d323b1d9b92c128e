/*
 * Holds one setting key of a settings subsection as a persisted business object.
 * GlobalSettValueAttributes carries the row's fields, and GlobalSettValue exposes them through
 * properties that go through the base object's attribute checks and change tracking. A value is
 * kept as text together with a type name: SetValue turns an object into that text with
 * XmlFormatter, and GetSettValue turns the text back using the type name. An object is read by its
 * primary key, built from object data, created new under a subsection, or looked up by section,
 * subsection and key names through the VALUE procedure of the GlobalSettings module.
 */
using System;
using System.Data.SqlClient;
using Quaretix.InShop.MicroCore;
using Quaretix.InShop.Misc.Xml;

namespace Quaretix.InShop.BusinessLayer
{
	[Serializable]
	public class GlobalSettValueAttributes : BaseAttributes
	{
		/// <summary>
		/// int.MinValue stands for no key, and the subsection setter stores that same value when it
		/// is given null.
		/// </summary>
		public int IDGlobalSettValue = int.MinValue;
		public int IDGlobalSettSubSection = int.MinValue;
		public string KeyName = string.Empty;
		public string Value = string.Empty;
		public string ValueType = string.Empty;
		public string DefaultValue = string.Empty;

		public override int GetPrimaryKey()
		{
			return IDGlobalSettValue;
		}

		public override void SetPrimaryKey(int Value)
		{
			IDGlobalSettValue = Value;
		}
	}

	/// <summary>
	/// One key of a settings subsection; the value is stored as text with the name of its type.
	/// </summary>
	public class GlobalSettValue : BaseBusinessObject
	{
		private GlobalSettValueAttributes _Attributes = new GlobalSettValueAttributes();
		private GlobalSettSubSection _GlobalSettSubSection;

		public int IDGlobalSettValue
		{
			get { return _Attributes.IDGlobalSettValue; }
		}

		public int IDGlobalSettSubSection
		{
			get
			{
				CheckAttributes("IDGlobalSettSubSection");
				return _Attributes.IDGlobalSettSubSection;
			}
		}

		public GlobalSettSubSection GlobalSettSubSection
		{
			get { return _GlobalSettSubSection = GetPropertyValue("GlobalSettSubSection", _GlobalSettSubSection, IDGlobalSettSubSection); }
			// The setter keeps the object and copies its key into the attributes at the moment of
			// assignment; null stores int.MinValue.
			set { _GlobalSettSubSection = SetProperty(_GlobalSettSubSection, value, ref _Attributes.IDGlobalSettSubSection, value != null ? value.IDGlobalSettSubSection : int.MinValue); }
		}

		[ExchangeAttrs(true)]
		public string KeyName
		{
			get
			{
				CheckAttributes("KeyName");
				return _Attributes.KeyName;
			}
			set { _Attributes.KeyName = SetAttrribute(ref _Attributes.KeyName, value); }
		}

		[ExchangeAttrs(true)]
		public string Value
		{
			get
			{
				CheckAttributes("Value");
				return _Attributes.Value;
			}
			set { _Attributes.Value = SetAttrribute(ref _Attributes.Value, value); }
		}

		[ExchangeAttrs(true)]
		public string ValueType
		{
			get
			{
				CheckAttributes("ValueType");
				return _Attributes.ValueType;
			}
			set { _Attributes.ValueType = SetAttrribute(ref _Attributes.ValueType, value); }
		}

		[ExchangeAttrs(true)]
		public string DefaultValue
		{
			get
			{
				CheckAttributes("DefaultValue");
				return _Attributes.DefaultValue;
			}
			set { _Attributes.DefaultValue = SetAttrribute(ref _Attributes.DefaultValue, value); }
		}

		/// <summary>
		/// The stored text of a value (XmlFormatter); null gives an empty string.
		/// </summary>
		public string SetValue(object value)
		{
			// Returns the formatted text only; Value is not assigned here.
			if (value == null) return string.Empty;
			return XmlFormatter.Format(value);
		}

		/// <summary>
		/// The value converted to its stored type; the text when the type is unknown.
		/// </summary>
		public object GetSettValue()
		{
			// Type.GetType gives null for a name it cannot resolve, so an unknown ValueType falls
			// to the text branch instead of throwing. For example, ValueType "System.Int32"
			// resolves to typeof(int), and Value is handed to XmlFormatter.Parse with that type.
			Type type = string.IsNullOrEmpty(ValueType) ? null : Type.GetType(ValueType);
			if (type == null || type == typeof(string)) return Value;
			return XmlFormatter.Parse(Value, type);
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
			// This is the module the VALUE constructor reads through.
			return _BusinessCore.MicroCore.GlobalSettings;
		}

		/// <summary>
		/// A new value takes the key of its subsection, which is saved first.
		/// </summary>
		protected override void SaveAttrs(bool CheckVersion)
		{
			// The key is read again here because the setter captured it at assignment, and a
			// subsection saved after that may only have its key now.
			if (_SaveState == EnumSaveState.INSERTED && _GlobalSettSubSection != null)
				_Attributes.IDGlobalSettSubSection = _GlobalSettSubSection.IDGlobalSettSubSection;
			base.SaveAttrs(CheckVersion);
		}
		#endregion

		#region Constructors
		public GlobalSettValue(BusinessCore inBusinessCore, int PrimaryKey) : base(inBusinessCore, PrimaryKey) { }

		public GlobalSettValue(BusinessCore inBusinessCore, ObjectData Data, string Property) : base(inBusinessCore, Data, Property) { }

		/// <summary>
		/// A new key of the subsection.
		/// </summary>
		public GlobalSettValue(BusinessCore inBusinessCore, GlobalSettSubSection inSubSection, string Key) : base(inBusinessCore)
		{
			GlobalSettSubSection = inSubSection;
			KeyName = Key;
		}

		/// <summary>
		/// Reads the value of the key in the subsection of the section (procedure VALUE).
		/// </summary>
		public GlobalSettValue(BusinessCore inBusinessCore, string Section, string SubSection, string Key) : base(inBusinessCore)
		{
			// The object starts as UNREAD, and the row returned by the procedure supplies its key
			// through SetPrimaryKey at the end.
			_SaveState = EnumSaveState.UNREAD;
			BaseData data = AssignDataToMicroCore();
			BusinessConfig.SimpleProcedure sp = GetProcedure("VALUE");
			SqlParameter[] sqlParams = new SqlParameter[] {
				new SqlParameter("@strSection", Section),
				new SqlParameter("@strSubSection", SubSection),
				new SqlParameter("@strKey", Key) };
			RESULT_STATE result = Get_Module().ReadObjectByParams(ref data, sp.SqlName, sqlParams);
			if (result != RESULT_STATE._S_OK) throw _BusinessCore.GetExceptionByResult(result);
			// The procedure's mapped tables are put on the read data before the prefix and the
			// primary key are taken from it.
			data.Data.Tables = sp.MappedTables;
			_Prefix = GetDataPrefix(data);
			SetPrimaryKey(data.Data);
		}
		#endregion
	}
}
