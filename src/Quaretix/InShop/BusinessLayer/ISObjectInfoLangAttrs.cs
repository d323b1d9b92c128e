/*
 * Holds the per-language texts of one ISObjectInfo: a name and five text fields. It can be loaded
 * by primary key, by reflected key properties, or by the owner and language ID pair, and a missing
 * record can fall back to a new unsaved one. Getters run CheckAttributes before reading, and
 * setters route through SetAttrribute.
 */
using System.Reflection;
using Quaretix.InShop.Misc.Exceptions;
using Quaretix.InShop.MicroCore;

namespace Quaretix.InShop.BusinessLayer
{
	/// <summary>Summary description for ISObjectInfoLangAttrs.</summary>
	public class ISObjectInfoLangAttrs : BaseBusinessObject
	{
		private ISObjectInfoLangAttrsAttributes _Attributes;
		private ISObjectInfo _ISObjectInfo = null;
		private Language _Language = null;

		protected override void CreateAttributes()
		{
			// Creates the attributes holder here instead of in a field initializer, so _Attributes
			// stays null until this runs.
			_Attributes = new ISObjectInfoLangAttrsAttributes();
		}

		protected override BaseAttributes Attributes
		{
			get { return _Attributes; }
		}

		public ISObjectInfoLangAttrs(BusinessCore core, ISObjectInfo inOwner, Language inLanguage, bool CreateNewIfNotExists) : base(core)
		{
			// Both arguments are dereferenced below, so a missing owner or language is rejected up
			// front with ENullObject.
			if (inOwner == null || inLanguage == null) throw new ENullObject();
			// int.MinValue marks an unset ID, and a foreign-key lookup is attempted only when both
			// the owner and the language have real IDs.
			if (inOwner.IDISObjectInfo != int.MinValue && inLanguage.IDLanguage != int.MinValue)
			{
				string[] ForeignKeyProps = new string[] {"intIDISObjectInfo","intIDLanguage" };
				object[] ForeignKeyValues = new object[] { inOwner.IDISObjectInfo, inLanguage.IDLanguage };
				try 
				{
					// Looks up the row whose intIDISObjectInfo and intIDLanguage match, for
					// example owner 12 with language 3.
					LoadByForeignKeys(ForeignKeyProps, ForeignKeyValues);
				}
				catch (EdbItmNotExists)
				{
					// A missing row becomes a new record when allowed; otherwise the exception is
					// swallowed and the object stays unloaded.
					if (CreateNewIfNotExists) CreateNew(inOwner,inLanguage);
				}
			}
			else
			{
				// With an unsaved owner or language nothing can be looked up, so the caller either
				// accepts a new record or gets EObjectNotInserted.
				if (CreateNewIfNotExists) CreateNew(inOwner,inLanguage);
				else throw new EObjectNotInserted();
			}
		}

		private void CreateNew(ISObjectInfo inOwner, Language inLanguage)
		{
			_Language = inLanguage;
			_ISObjectInfo = inOwner;
			// The IDs are copied now, so they are still int.MinValue when the owner or language
			// has not been saved.
			_Attributes.IDISObjectInfo = inOwner.IDISObjectInfo;
			_Attributes.IDLanguage = inLanguage.IDLanguage;
			_SaveState = EnumSaveState.INSERTED;
		}

		public ISObjectInfoLangAttrs(BusinessCore core, int PrimaryKey) : base(core, PrimaryKey) {}
		public ISObjectInfoLangAttrs(BusinessCore core, ObjectData objectData, string Property) : base(core, objectData, Property) {}

		public ISObjectInfoLangAttrs(BusinessCore core, PropertyInfo[] props, BaseBusinessObject[] keyObjects) : base(core, props, keyObjects) {}

		public ISObjectInfoLangAttrs(BusinessCore core, PropertyInfo[] props, object[] keyValues) : base(core, props, keyValues) {}

		new public int IDISObjectInfo
		{
			get 
			{ 
				CheckAttributes("IDISObjectInfo");
				return _Attributes.IDISObjectInfo; 
			}
			set 
			{  
				_Attributes.IDISObjectInfo = SetAttrribute(ref _Attributes.IDISObjectInfo, value); 
			}
		}

		new public int IDLanguage
		{
			get 
			{ 
				CheckAttributes("IDLanguage");
				return _Attributes.IDLanguage; 
			}
			set 
			{  
				_Attributes.IDLanguage = SetAttrribute(ref _Attributes.IDLanguage, value); 
			}
		}

		new public int IDRow
		{
			get 
			{ 
				CheckAttributes("IDRow");
				return _Attributes.IDRow; 
			}
		}

		new public string Name
		{
			get 
			{ 
				CheckAttributes("Name");
				return _Attributes.Name; 
			}
			set 
			{  
				_Attributes.Name = SetAttrribute(ref _Attributes.Name, value); 
			}
		}

		new public string Text1
		{
			get 
			{ 
				CheckAttributes("Text1");
				return _Attributes.Text1; 
			}
			set 
			{  
				_Attributes.Text1 = SetAttrribute(ref _Attributes.Text1, value); 
			}
		}

		new public string Text2
		{
			get 
			{ 
				CheckAttributes("Text2");
				return _Attributes.Text2; 
			}
			set 
			{  
				_Attributes.Text2 = SetAttrribute(ref _Attributes.Text2, value); 
			}
		}

		new public string Text3
		{
			get 
			{ 
				CheckAttributes("Text3");
				return _Attributes.Text3; 
			}
			set 
			{  
				_Attributes.Text3 = SetAttrribute(ref _Attributes.Text3, value); 
			}
		}

		new public string Text4
		{
			get 
			{ 
				CheckAttributes("Text4");
				return _Attributes.Text4; 
			}
			set 
			{  
				_Attributes.Text4 = SetAttrribute(ref _Attributes.Text4, value); 
			}
		}

		new public string Text5
		{
			get 
			{ 
				CheckAttributes("Text5");
				return _Attributes.Text5; 
			}
			set 
			{  
				_Attributes.Text5 = SetAttrribute(ref _Attributes.Text5, value); 
			}
		}

		new public ISObjectInfo ISObjectInfo
		{
			get 
			{ 
				// Unlike the setter, this does not write the result back to _ISObjectInfo; it
				// passes the current field and the stored IDISObjectInfo.
				return GetPropertyValue("ISObjectInfo", _ISObjectInfo, IDISObjectInfo); 
			}
			set 
			{ 
				// value.IDISObjectInfo is read before SetProperty runs, so assigning null throws
				// NullReferenceException.
				_ISObjectInfo = SetProperty(_ISObjectInfo, value, ref _Attributes.IDISObjectInfo, value.IDISObjectInfo); 
			}
		}

		new public Language Language
		{
			get 
			{ 
				return GetPropertyValue("Language", _Language, IDLanguage); 
			}
			set 
			{ 
				_Language = SetProperty(_Language, value, ref _Attributes.IDLanguage, value.IDLanguage); 
			}
		}

		private class ISObjectInfoLangAttrsAttributes : BaseAttributes
		{
			public override int GetPrimaryKey()
			{
				return IDRow;
			}

			public override void SetPrimaryKey(int Value)
			{
				IDRow = Value;
			}

			public int	IDRow = int.MinValue;
			public int	IDISObjectInfo = int.MinValue;
			public int	IDLanguage = int.MinValue;
			public string Name = string.Empty;
			public string Text1 = string.Empty;
			public string Text2 = string.Empty;
			public string Text3 = string.Empty;
			public string Text4 = string.Empty;
			public string Text5 = string.Empty;
		}
	}
}
