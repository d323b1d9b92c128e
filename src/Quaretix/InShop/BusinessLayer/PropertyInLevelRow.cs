/*
 * Maps a property-to-level assignment row: PropertyInLevelAttributes holds the row key and the two
 * foreign keys, and PropertyInLevel wraps it as a business object. The pair constructor loads the
 * existing row by both foreign keys or prepares an INSERTED one. It keeps the Property and Level
 * objects so that SaveAttrs can copy their keys in at save time, when those objects may have just
 * been saved themselves.
 */
using System;
using Quaretix.InShop.MicroCore;
using Quaretix.InShop.Misc.Exceptions;

namespace Quaretix.InShop.BusinessLayer
{
	[Serializable()]
	public class PropertyInLevelAttributes : BaseAttributes
	{
		public int IDRow = int.MinValue;
		public int IDProperty = int.MinValue;
		public int IDLevel = int.MinValue;

		public override int GetPrimaryKey()
		{
			return this.IDRow;
		}

		public override void SetPrimaryKey(int Value)
		{
			this.IDRow = Value;
		}
	}

	/// <summary>
	/// A property assigned to a level.
	/// </summary>
	public class PropertyInLevel : BaseBusinessObject
	{
		private PropertyInLevelAttributes _Attributes = new PropertyInLevelAttributes();
		private Property _Property = null;
		private Level _Level = null;

		public int IDProperty { get { CheckAttributes("IDProperty"); return _Attributes.IDProperty; } }
		public int IDLevel { get { CheckAttributes("IDLevel"); return _Attributes.IDLevel; } }

		public Property Property
		{
			// The result is stored back into _Property and passed in again on the next call,
			// together with IDProperty.
			get { return _Property = GetPropertyValue("Property", _Property, IDProperty); }
		}

		public Level Level
		{
			get { return _Level = GetPropertyValue("Level", _Level, IDLevel); }
		}

		public PropertyInLevel(BusinessCore inBusinessCore, int PrimaryKey) : base(inBusinessCore, PrimaryKey) { }

		public PropertyInLevel(BusinessCore inBusinessCore, ObjectData Data, string Property) : base(inBusinessCore, Data, Property) { }

		/// <summary>
		/// Loads the row of the pair; when it is not stored (or either is unsaved), a new INSERTED
		/// one is made if CreateNewIfNotExists.
		/// </summary>
		public PropertyInLevel(BusinessCore inBusinessCore, Property inProperty, Level inLevel, bool CreateNewIfNotExists)
			: base(inBusinessCore)
		{
			if (inProperty == null || inLevel == null)
				throw new ENullObject();
			// A stored row can only be sought when both keys exist; a pair with an unsaved object
			// goes straight to CreateNew or throws EObjectNotInserted.
			if (inProperty.PrimaryKey != int.MinValue && inLevel.PrimaryKey != int.MinValue)
			{
				string[] keys = { "intIDProperty", "intIDLevel" };
				object[] values = { inProperty.PrimaryKey, inLevel.PrimaryKey };
				try
				{
					LoadByForeignKeys(keys, values);
				}
				catch (EdbItmNotExists)
				{
					// A missing row becomes a new one only on request; otherwise the
					// EdbItmNotExists is rethrown unchanged.
					if (CreateNewIfNotExists)
						CreateNew(inProperty, inLevel);
					else
						throw;
				}
			}
			else if (CreateNewIfNotExists)
				CreateNew(inProperty, inLevel);
			else
				throw new EObjectNotInserted();
		}

		private void CreateNew(Property inProperty, Level inLevel)
		{
			_Property = inProperty;
			_Level = inLevel;
			_Attributes.IDProperty = inProperty.PrimaryKey;
			_Attributes.IDLevel = inLevel.PrimaryKey;
			// Marking the row INSERTED makes the next save insert it. The keys copied here may
			// still be int.MinValue for unsaved objects; SaveAttrs refreshes them.
			_SaveState = EnumSaveState.INSERTED;
		}

		/// <summary>
		/// A new row takes the keys the two objects have by then.
		/// </summary>
		protected override void SaveAttrs(bool CheckVersion)
		{
			if (_SaveState == EnumSaveState.INSERTED)
			{
				if (_Property != null) _Attributes.IDProperty = _Property.PrimaryKey;
				if (_Level != null) _Attributes.IDLevel = _Level.PrimaryKey;
			}
			base.SaveAttrs(CheckVersion);
		}

		protected override BaseAttributes Attributes
		{
			get { return _Attributes; }
		}
	}
}

