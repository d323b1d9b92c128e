/*
 * Row tying one level (IDLevel) to a category string at one outside service (ExternalService). Its
 * attribute record is created in the CreateAttributes override rather than by a field initialiser.
 * The Level property keeps the level object and its key in step. Before a new row is saved,
 * SaveAttrs copies the key from the assigned level.
 */
using System;
using Quaretix.InShop.MicroCore;

namespace Quaretix.InShop.BusinessLayer
{
	/// <summary>
	/// Links one level to its category at one outside service.
	/// </summary>
	public class ExternalCategoryForLevel : BaseBusinessObject
	{
		/// <summary>
		/// Has no initialiser, so it is null until CreateAttributes assigns it.
		/// </summary>
		private ExternalCategoryForLevelAttributes _Attributes;
		private Level _Level;

		protected override void CreateAttributes()
		{
			_Attributes = new ExternalCategoryForLevelAttributes();
		}

		protected override BaseAttributes Attributes
		{
			get { return _Attributes; }
		}

		internal ExternalCategoryForLevel(BusinessCore inBusinessCore)
			: base(inBusinessCore)
		{
		}

		public ExternalCategoryForLevel(BusinessCore inBusinessCore, System.Reflection.PropertyInfo[] propertyInfos, object[] KeyObjects)
			: base(inBusinessCore, propertyInfos, KeyObjects)
		{
		}

		public ExternalCategoryForLevel(BusinessCore inBusinessCore, int PrimaryKey)
			: base(inBusinessCore, PrimaryKey)
		{
		}

		public ExternalCategoryForLevel(BusinessCore inBusinessCore, ObjectData Data, string Property)
			: base(inBusinessCore, Data, Property)
		{
		}

		public ExternalCategoryForLevel(BusinessCore inBusinessCore, ObjectAttributes objAttrs)
			: base(inBusinessCore, objAttrs)
		{
		}

		public int IDRow
		{
			// CheckAttributes is called here without a name, unlike the named calls in the other
			// business objects.
			get { CheckAttributes(); return _Attributes.IDRow; }
		}

		public int IDLevel
		{
			get { CheckAttributes(); return _Attributes.IDLevel; }
		}

		public short ExternalService
		{
			get { CheckAttributes(); return _Attributes.ExternalService; }
			set { _Attributes.ExternalService = SetAttrribute(ref _Attributes.ExternalService, value); }
		}

		public string ExternalCategory
		{
			get { CheckAttributes(); return _Attributes.ExternalCategory; }
			set { _Attributes.ExternalCategory = SetAttrribute(ref _Attributes.ExternalCategory, value); }
		}

		public Level Level
		{
			get { return _Level = GetPropertyValue("Level", _Level, IDLevel); }
			set { _Level = SetProperty(_Level, value, ref _Attributes.IDLevel, value != null ? value.IDLevel : int.MinValue); }
		}

		/// <summary>
		/// A new row takes the key of its level, which is saved first.
		/// </summary>
		protected override void SaveAttrs(bool CheckVersion)
		{
			// Reads the field, not the Level getter, so no level is loaded for this step. For a
			// new row, the key the setter copied at assignment is replaced by the level's current
			// one. Updates keep the stored IDLevel.
			if (_SaveState == EnumSaveState.INSERTED && _Level != null)
				_Attributes.IDLevel = _Level.IDLevel;
			base.SaveAttrs(CheckVersion);
		}
	}
}
