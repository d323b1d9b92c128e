/*
 * Base for business objects whose stored data depends on a language. It adds a read that first
 * checks a per-type, per-language cache and only calls the module's Read procedure on a miss.
 * SaveDataToCache and LoadDataFromCache build the same key from the upper-cased runtime type name
 * and the primary key, so entries written by one are found by the other. After either path, the
 * primary key is set from the data.
 */
namespace Quaretix.InShop.BusinessLayer
{
	using System;
	using Quaretix.InShop.MicroCore;
	using Quaretix.InShop.BusinessLayer.BusinessConfig;

    using Exceptions = Quaretix.InShop.Misc.Exceptions;

	public class LanguageISObjectBase : ISObjectBase
	{
		internal LanguageISObjectBase(int ISObjectType, BusinessCore inBusinessCore) : base(inBusinessCore) {}
		protected LanguageISObjectBase(BusinessCore inBusinessCore) : base(inBusinessCore) {}

		/// <summary>
		/// Marks the object unread, then loads the language-specific row only when the language ID
		/// is positive. Otherwise it uses the base load by key alone.
		/// </summary>
		protected LanguageISObjectBase(BusinessCore inBusinessCore, int PrimaryKey, Language inLanguage) : base(inBusinessCore)
		{
			_SaveState = EnumSaveState.UNREAD;
			if (inLanguage.IDLanguage > 0)
			{
				LoadByPrimaryKey(PrimaryKey, inLanguage.IDLanguage );
			}
			else
			{
				LoadByPrimaryKey(PrimaryKey);
			}
		}

		internal LanguageISObjectBase(BusinessCore inBusinessCore, int PrimaryKey) : base(inBusinessCore, PrimaryKey){}
		internal LanguageISObjectBase(BusinessCore inBusinessCore, ObjectData Data, string Property) : base(inBusinessCore, Data, Property) {}
		protected LanguageISObjectBase() { }

		public LanguageISObjectBase(
			  BusinessCore inBusinessCore
			, string inExternalID
			, int NestID
			, bool InvokeErrorOnMissing
			, int ISObjectType )
			: base( ISObjectType, inBusinessCore, inExternalID, NestID, InvokeErrorOnMissing){}

		// language specific functions
		protected void LoadByPrimaryKey(int PrimaryKey, int LanguageID)
		{
			RESULT_STATE result;
			BaseData data = AssignDataToMicroCore();
			data.Data = LoadDataFromCache(PrimaryKey, LanguageID);
			if (data.Data == null) // cache miss
			{
				var module = Get_Module();
				var procedure = GetProcedure(EnumProcedureTypes.Read.ToString());
				var primaryKeyLabel = GetPrimaryKeyLabel();
				result = module.ReadObjectRequest(PrimaryKey, ref data, procedure.SqlName, primaryKeyLabel, LanguageID);

				// A non-OK result stops the read before tables are mapped or anything is cached.
				if (result != RESULT_STATE.OK) throw (_BusinessCore.GetExceptionByResult( result));

				data.Data.Tables = procedure.MappedTables;
				_Prefix = GetDataPrefix(data);
			
				SaveDataToCache(_ObjectData, LanguageID);

			}

			SetPrimaryKey(data.Data);
		}

		protected virtual void SaveDataToCache(ObjectData Data, int LanguageID) {
			string objectType = this.GetType().ToString().ToUpper();
			objectType = string.Format("$$__{0}_&_", objectType);

			// The entry is stored under the type key and primary key for the given language and
			// expires 20 minutes after it is added.
			this._BusinessCore.Cache.Add(objectType, this.Attributes.GetPrimaryKey().ToString(), Data, 0, LanguageID, 0, 0, 0, 3, DateTime.Now.AddMinutes(20));
		}

		protected virtual ObjectData LoadDataFromCache(int PrimaryKey, int LanguageID) {
			string objectType = this.GetType().ToString().ToUpper();
			objectType = string.Format("$$__{0}_&_", objectType);

			object objData = this._BusinessCore.Cache.Get(objectType, PrimaryKey.ToString(), 0, LanguageID, 0, 0, 0);

			// Anything cached under this key that is not ObjectData is treated as a miss.
			if (objData != null && objData is ObjectData) return (ObjectData) objData;
			return null;
		}
	}

}
