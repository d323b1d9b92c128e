/*
 * A text value of a property, kept in PropertyTextValueAttributes (key, property key, text) and
 * wrapped by PropertyTextValue on ISObjectBase. Its per-language texts live in a lazily made
 * PropertyTextValueLangAttrsCollection owned by the value. Texts are added through
 * AddNewLangTextValue and read with GetValueForLang. On save the value's row is written first,
 * taking the property's key at that point, and the language collection is saved after it.
 */
using System;
using Quaretix.InShop.MicroCore;

namespace Quaretix.InShop.BusinessLayer
{
	[Serializable]
	public class PropertyTextValueAttributes : ISObjectBaseAttributes
	{
		public int IDPropertyTextValue = int.MinValue;
		public int IDProperty = int.MinValue;
		public string Value = string.Empty;

		public override int GetPrimaryKey()
		{
			return IDPropertyTextValue;
		}

		public override void SetPrimaryKey(int Value)
		{
			IDPropertyTextValue = Value;
		}
	}

	public class PropertyTextValue : ISObjectBase
	{
		private PropertyTextValueAttributes _Attributes = new PropertyTextValueAttributes();
		private Property _Property;
		private PropertyTextValueLangAttrsCollection _PropertyTextValueLangAttrss;

		public int IDPropertyTextValue
		{
			get { return _Attributes.IDPropertyTextValue; }
		}

		public int IDProperty
		{
			get
			{
				CheckAttributes("IDProperty");
				return _Attributes.IDProperty;
			}
		}

		[ExchangeAttrs(true)]
		public string Value
		{
			get
			{
				CheckAttributes("Value");
				return _Attributes.Value;
			}
			// SetAttrribute returns the value to store, and the result goes back into the same
			// field it was given by ref.
			set { _Attributes.Value = SetAttrribute(ref _Attributes.Value, value); }
		}

		public Property Property
		{
			get { return _Property = GetPropertyValue("Property", _Property, IDProperty); }
			// The ID passed is the new property's IDProperty, or int.MinValue when the property is
			// cleared with null.
			set { _Property = SetProperty(_Property, value, ref _Attributes.IDProperty, value != null ? value.IDProperty : int.MinValue); }
		}

		/// <summary>
		/// Texts of the value, one per language.
		/// </summary>
		[ExchangeAttrs(true, "PropertyTextValue")]
		public PropertyTextValueLangAttrsCollection PropertyTextValueLangAttrss
		{
			get
			{
				// The collection is made on first access, so SaveAttrs only has a collection to
				// save when the texts have been touched.
				if (_PropertyTextValueLangAttrss == null)
					_PropertyTextValueLangAttrss = new PropertyTextValueLangAttrsCollection(_BusinessCore, "PropertyTextValueLangAttrss", this);
				return _PropertyTextValueLangAttrss;
			}
		}

		/// <summary>
		/// The text of the value in the language, added when there is none.
		/// </summary>
		public PropertyTextValueLangAttrs AddNewLangTextValue(Language language)
		{
			// A linear search by IDLanguage keeps at most one text per language added here: a
			// second call with the same language returns the first object. A null language throws.
			for (int i = 0; i < PropertyTextValueLangAttrss.Count; i++)
				if (PropertyTextValueLangAttrss[i].IDLanguage == language.IDLanguage) return PropertyTextValueLangAttrss[i];
			PropertyTextValueLangAttrs attrs = new PropertyTextValueLangAttrs(_BusinessCore, this, language, true);
			PropertyTextValueLangAttrss.Add(attrs);
			return attrs;
		}

		/// <summary>
		/// The text of the value in the language, or null when it has none.
		/// </summary>
		public object GetValueForLang(int IDLanguage)
		{
			// The first text with a matching IDLanguage is returned; reading
			// PropertyTextValueLangAttrss here creates the collection if needed.
			for (int i = 0; i < PropertyTextValueLangAttrss.Count; i++)
				if (PropertyTextValueLangAttrss[i].IDLanguage == IDLanguage) return PropertyTextValueLangAttrss[i].Value;
			return null;
		}

		/// <summary>
		/// A new value keeps the key of its property; its texts are saved after it.
		/// </summary>
		protected override void SaveAttrs(bool CheckVersion)
		{
			// A property assigned before its own save still has int.MinValue as its key at that
			// time; copying the key here, after the property may have been saved, gives the row
			// the current key.
			if (_SaveState == EnumSaveState.INSERTED && _Property != null)
				_Attributes.IDProperty = _Property.IDProperty;
			base.SaveAttrs(CheckVersion);
			// The texts are saved after base.SaveAttrs, once the value row is written; a
			// collection that was never accessed is skipped.
			if (_PropertyTextValueLangAttrss != null) _PropertyTextValueLangAttrss.SaveCollection(CheckVersion);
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
		public PropertyTextValue(BusinessCore inBusinessCore) : base((int)ISObjectTypeEnum.PROPERTYTEXTVALUE, inBusinessCore) { }

		public PropertyTextValue(BusinessCore inBusinessCore, int PrimaryKey) : base(inBusinessCore, PrimaryKey) { }

		/// <summary>
		/// A new value of the property.
		/// </summary>
		public PropertyTextValue(BusinessCore inBusinessCore, Property inProperty)
			: base((int)ISObjectTypeEnum.PROPERTYTEXTVALUE, inBusinessCore)
		{
			// Assigning through the setter stores both the object and its key.
			Property = inProperty;
		}

		public PropertyTextValue(BusinessCore inBusinessCore, ObjectData Data, string Property) : base(inBusinessCore, Data, Property) { }

		public PropertyTextValue(BusinessCore inBusinessCore, string inExternalID, int NestID, bool InvokeErrorOnMissing)
			: base((int)ISObjectTypeEnum.PROPERTYTEXTVALUE, inBusinessCore, inExternalID, NestID, InvokeErrorOnMissing) { }
		#endregion
	}
}
