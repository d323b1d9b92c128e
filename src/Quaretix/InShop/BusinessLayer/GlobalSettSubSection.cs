using System;
using System.Data.SqlClient;
using Quaretix.InShop.MicroCore;

namespace Quaretix.InShop.BusinessLayer
{
	[Serializable]
	public class GlobalSettSubSectionAttributes : BaseAttributes
	{
		public int IDGlobalSettSubSection = int.MinValue;
		public int IDGlobalSettSection = int.MinValue;
		public string SubSectionCode = string.Empty;

		public override int GetPrimaryKey()
		{
			return IDGlobalSettSubSection;
		}

		public override void SetPrimaryKey(int Value)
		{
			IDGlobalSettSubSection = Value;
		}
	}

	/// <summary>
	/// A named group of keys of a settings section.
	/// </summary>
	public class GlobalSettSubSection : BaseBusinessObject
	{
		private GlobalSettSubSectionAttributes _Attributes = new GlobalSettSubSectionAttributes();
		private GlobalSettSection _GlobalSettSection;
		private GlobalSettValueCollection _Values;

		public int IDGlobalSettSubSection
		{
			get { return _Attributes.IDGlobalSettSubSection; }
		}

		public int IDGlobalSettSection
		{
			get
			{
				CheckAttributes("IDGlobalSettSection");
				return _Attributes.IDGlobalSettSection;
			}
		}

		public GlobalSettSection GlobalSettSection
		{
			get { return _GlobalSettSection = GetPropertyValue("GlobalSettSection", _GlobalSettSection, IDGlobalSettSection); }
			set { _GlobalSettSection = SetProperty(_GlobalSettSection, value, ref _Attributes.IDGlobalSettSection, value != null ? value.IDGlobalSettSection : int.MinValue); }
		}

		[ExchangeAttrs(true)]
		public string SubSectionCode
		{
			get
			{
				CheckAttributes("SubSectionCode");
				return _Attributes.SubSectionCode;
			}
			set { _Attributes.SubSectionCode = SetAttrribute(ref _Attributes.SubSectionCode, value); }
		}

		[ExchangeAttrs(true, "GlobalSettSubSection")]
		public GlobalSettValueCollection Values
		{
			get
			{
				if (_Values == null)
					_Values = new GlobalSettValueCollection(_BusinessCore, "Values", this);
				return _Values;
			}
		}

		/// <summary>
		/// The key's value object (key compared without case), or null.
		/// </summary>
		public GlobalSettValue GetSettValueObject(string Key)
		{
			for (int i = 0; i < Values.Count; i++)
				if (string.Compare(Values[i].KeyName, Key, true) == 0)
					return Values[i];
			return null;
		}

		public object GetSettValue(string Key)
		{
			return GetSettValue(Key, null);
		}

		/// <summary>
		/// The key's value, or DefaultValue when the key is missing.
		/// </summary>
		public object GetSettValue(string Key, object DefaultValue)
		{
			GlobalSettValue val = GetSettValueObject(Key);
			return val != null ? val.GetSettValue() : DefaultValue;
		}

		public GlobalSettValue SettGlobalValue(string Key, object Value)
		{
			return SettGlobalValue(Key, Value, true);
		}

		/// <summary>
		/// Sets the key's value; a missing key is added when AddIfMissing is set, otherwise
		/// nothing is set and null is returned.
		/// </summary>
		public GlobalSettValue SettGlobalValue(string Key, object Value, bool AddIfMissing)
		{
			GlobalSettValue val = GetSettValueObject(Key);
			if (val == null)
			{
				if (!AddIfMissing) return null;
				val = AddGlobalSettValue(Key);
			}
			val.Value = val.SetValue(Value);
			if (Value != null) val.ValueType = Value.GetType().ToString();
			if (_GlobalSettSection != null) _GlobalSettSection.ClearTable();
			return val;
		}

		public GlobalSettValue AddGlobalSettValue(string Key)
		{
			GlobalSettValue val = new GlobalSettValue(_BusinessCore, this, Key);
			Values.Add(val);
			return val;
		}

		/// <summary>
		/// Adds the key with its value in text and the name of its type.
		/// </summary>
		public GlobalSettValue AddGlobalSettValue(string Key, string Value, string ValueType)
		{
			GlobalSettValue val = AddGlobalSettValue(Key);
			val.Value = Value;
			val.ValueType = ValueType;
			if (_GlobalSettSection != null) _GlobalSettSection.ClearTable();
			return val;
		}

		/// <summary>
		/// Removes the key from the subsection.
		/// </summary>
		public void ResetGlobalValue(string Key)
		{
			GlobalSettValue val = GetSettValueObject(Key);
			if (val != null) Values.Remove(val);
			if (_GlobalSettSection != null) _GlobalSettSection.ClearTable();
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
			return _BusinessCore.MicroCore.GlobalSettings;
		}

		/// <summary>
		/// The subsection row is saved before its keys, which take its key.
		/// </summary>
		protected override void SaveAttrs(bool CheckVersion)
		{
			if (_SaveState == EnumSaveState.INSERTED && _GlobalSettSection != null)
				_Attributes.IDGlobalSettSection = _GlobalSettSection.IDGlobalSettSection;
			base.SaveAttrs(CheckVersion);
			if (_Values != null) _Values.SaveCollection(CheckVersion);
		}

		protected override EnumSaveState GetPropertiesState()
		{
			EnumSaveState state = base.GetPropertiesState();
			return WriteCollectionToSaveInfos(_Values, "Values") == EnumSaveState.UNCHANGED ? state : EnumSaveState.CHANGED;
		}
		#endregion

		#region Constructors
		public GlobalSettSubSection(BusinessCore inBusinessCore, int PrimaryKey) : base(inBusinessCore, PrimaryKey) { }

		public GlobalSettSubSection(BusinessCore inBusinessCore, ObjectData Data, string Property) : base(inBusinessCore, Data, Property) { }

		/// <summary>
		/// A new subsection of the section.
		/// </summary>
		public GlobalSettSubSection(BusinessCore inBusinessCore, GlobalSettSection inSection) : base(inBusinessCore)
		{
			GlobalSettSection = inSection;
		}

		/// <summary>
		/// Reads the subsection of the section by their codes (procedure SUBSECTION).
		/// </summary>
		public GlobalSettSubSection(BusinessCore inBusinessCore, string Section, string SubSection) : base(inBusinessCore)
		{
			_SaveState = EnumSaveState.UNREAD;
			BaseData data = AssignDataToMicroCore();
			BusinessConfig.SimpleProcedure sp = GetProcedure("SUBSECTION");
			SqlParameter[] sqlParams = new SqlParameter[] {
				new SqlParameter("@strSection", Section),
				new SqlParameter("@strSubSection", SubSection) };
			RESULT_STATE result = Get_Module().ReadObjectByParams(ref data, sp.SqlName, sqlParams);
			if (result != RESULT_STATE._S_OK) throw _BusinessCore.GetExceptionByResult(result);
			data.Data.Tables = sp.MappedTables;
			_Prefix = GetDataPrefix(data);
			SetPrimaryKey(data.Data);
		}
		#endregion
	}
}
