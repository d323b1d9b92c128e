using System;
using System.Collections.Generic;
using System.Xml;

using Quaretix.InShop.MicroCore;
using Quaretix.InShop.BusinessLayer.BusinessConfig;
using Quaretix.InShop.BusinessLayer.DataExchangeConfig;

namespace Quaretix.InShop.BusinessLayer
{
	/// <summary>
	/// Attributes of every object that owns an ISObject record (linked by IDISObject).
	/// </summary>
	[Serializable]
	public abstract class ISObjectBaseAttributes : BaseAttributes
	{
		public int IDISObject = int.MinValue;
	}

	/// <summary>
	/// Base of the business objects that have their own ISObject record (external ID, nest,
	/// version, files).
	/// </summary>
	public abstract class ISObjectBase : BaseBusinessObject
	{
		public delegate void AfterSaveHandler(int Key, EnumSaveState actionState, Type objectType, int? ParentID);

		private const string FILES_PROPERTY = "urlreferences/";

		protected ISObject _ISObject = null;
		private bool _ChangeMarkDisabled = false;

		#region Constructors
		protected ISObjectBase() : base() { }

		protected ISObjectBase(BusinessCore inBusinessCore) : base(inBusinessCore) { }

		protected ISObjectBase(int ISObjectType, BusinessCore inBusinessCore) : base(inBusinessCore)
		{
			_ISObject = new ISObject(ISObjectType, inBusinessCore);
			_ISObject.Owner = this;
		}

		protected ISObjectBase(int ISObjectType, BusinessCore inBusinessCore, string code) : base(inBusinessCore)
		{
			LoadByCode(code, (ISObjectTypeEnum)ISObjectType);
		}

		/// <summary>
		/// Loads the object by its external ID in the nest. When none exists a new object with
		/// that external ID is created (INSERTED), or the lookup error is thrown when
		/// InvokeErrorOnMissing is set.
		/// </summary>
		protected ISObjectBase(int ISObjectType, BusinessCore inBusinessCore, string inExternalID, int NestID, bool InvokeErrorOnMissing)
			: base(inBusinessCore)
		{
			if (!LoadByExternalID(inExternalID, NestID))
			{
				if (InvokeErrorOnMissing)
				{
					Exception ex = new Quaretix.InShop.Misc.Exceptions.EdbItmNotExists();
					ex.Data.Add("ExternalID", inExternalID);
					ex.Data.Add("NestID", NestID);
					throw ex;
				}
				_SaveState = EnumSaveState.INSERTED;
				_ISObject = new ISObject(ISObjectType, inBusinessCore, inExternalID, NestID);
				_ISObject.Owner = this;
			}
		}

		protected ISObjectBase(BusinessCore inBusinessCore, int PrimaryKey) : base(inBusinessCore, PrimaryKey) { }

		protected ISObjectBase(BusinessCore inBusinessCore, int PrimaryKey, Language inLanguage) : base(inBusinessCore, PrimaryKey, inLanguage) { }

		protected ISObjectBase(BusinessCore inBusinessCore, ObjectData Data, string Property) : base(inBusinessCore, Data, Property) { }

		protected ISObjectBase(BusinessCore inBusinessCore, ObjectAttributes objAttrs) : base(inBusinessCore, objAttrs) { }
		#endregion

		/// <summary>
		/// Reads the object through the READOBJECTBYEXTERNALID procedure; false when no row exists.
		/// </summary>
		private bool LoadByExternalID(string ExternalID, int NestID)
		{
			_SaveState = EnumSaveState.UNREAD;
			SimpleProcedure proc = GetProcedure(EnumProcedureTypes.READOBJECTBYEXTERNALID.ToString());
			BaseData readData = AssignDataToMicroCore();
			string personalDataKey = "PersonalDataKey";
			BusinessObjectConfig cfg = GetConfig();
			bool encrypt = cfg.UsesDataEncryption || proc.UsesDataEncryption;
			bool closeKey = false;
			if (_BusinessCore.IsDataEncrypted && (encrypt || cfg.IsDataProtection))
			{
				_BusinessCore.OpenKey(personalDataKey, "PersonalDataCert", _BusinessCore.PersonalDataKeyPassword);
				closeKey = true;
			}
			try
			{
				RESULT_STATE result = _BusinessCore.MicroCore.Bases.ISObject.ReadObjectRequestByExternalID(ExternalID, NestID, ref readData, proc.SqlName, encrypt, _BusinessCore.IsDataEncrypted, personalDataKey);
				if (result == RESULT_STATE.DBITEMNOTEXISTS) return false;
				if (result != RESULT_STATE.SUCCESSFUL)
				{
					Exception ex = _BusinessCore.GetExceptionByResult(result, _BusinessCore.MicroCore.Bases.ISObject.LastException);
					ex.Data.Add("procedure", proc.SqlName);
					ex.Data.Add("ExternalID", ExternalID);
					throw ex;
				}
				readData.Data.Tables = proc.MappedTables;
				_Prefix = GetDataPrefix(readData);
				_lPrefix = _Prefix.ToLower();
				SetPrimaryKey(readData.Data);
				SaveDataToCache(_ObjectData);
				return true;
			}
			finally
			{
				if (closeKey) _BusinessCore.CloseKey(personalDataKey);
			}
		}

		/// <summary>
		/// Reads the object of the given type by its code through the READBYCODE procedure.
		/// </summary>
		protected void LoadByCode(string code, ISObjectTypeEnum type)
		{
			_SaveState = EnumSaveState.UNREAD;
			BaseData mappedData = AssignDataToMicroCore();
			mappedData.Data = LoadDataFromCacheByCode(code);
			if (mappedData.Data == null)
			{
				SimpleProcedure sp = GetProcedure("READBYCODE");
				System.Data.SqlClient.SqlParameter[] sqlParams = new System.Data.SqlClient.SqlParameter[1];
				sqlParams[0] = new System.Data.SqlClient.SqlParameter("@strCode", code);
				RESULT_STATE hResult = Get_Module().ReadObjectByParams(ref mappedData, sp.SqlName, sqlParams);
				if (hResult != RESULT_STATE._S_OK)
				{
					Exception ex = _BusinessCore.GetExceptionByResult(hResult);
					ex.Data.Add("Code", code);
					ex.Data.Add("ISObjectType", type);
					throw ex;
				}
				mappedData.Data.Tables = sp.MappedTables;
				_Prefix = GetDataPrefix(mappedData);
				_lPrefix = _Prefix.ToLower();
				SetPrimaryKey(mappedData.Data);
				SaveDataToCacheByCode(mappedData.Data, code);
			}
			else
			{
				_ObjectData = mappedData.Data;
				_Prefix = GetDataPrefix(mappedData);
				_lPrefix = _Prefix.ToLower();
				AssignDataFromObjectData(mappedData.Data);
			}
		}

		#region Properties
		public int IDISObject
		{
			get
			{
				CheckAttributes("IDISObject");
				return ((ISObjectBaseAttributes)Attributes).IDISObject;
			}
		}

		public ISObject ISObject
		{
			get
			{
				if (_ISObject == null)
				{
					_ISObject = GetPropertyValue("ISObject", _ISObject, IDISObject);
					if (_ISObject != null) _ISObject.Owner = this;
				}
				return _ISObject;
			}
		}

		/// <summary>
		/// The ISObject is already created or read.
		/// </summary>
		public bool ISObjectAssigned
		{
			get { return _ISObject != null; }
		}

		public DateTime ChangedOn
		{
			get { return ISObject.ChangedOn; }
		}

		/// <summary>
		/// Changed here after the last exchange with the server.
		/// </summary>
		public bool ChangedAndNotSend
		{
			get { return ISObject.ChangedOn > ISObject.ServerUpdating; }
		}

		/// <summary>
		/// Identity of the object across shops: the external ID of its ISObject.
		/// </summary>
		public string UniqueID
		{
			get { return ISObject.ExternalID; }
			set { ISObject.ExternalID = value; }
		}

		/// <summary>
		/// Name of the folder of the object's files (~/files/ReferID).
		/// </summary>
		public string ReferID
		{
			get { return ReferIDValue; }
		}

		protected virtual string ReferIDValue
		{
			get { return UniqueID; }
		}

		/// <summary>
		/// Identity written into the import protocol.
		/// </summary>
		public virtual string ProtocolIdentity
		{
			get { return string.Format("{0}={1}", "uid", UniqueID); }
		}

		/// <summary>
		/// True while the object or its ISObject has changes that are not saved.
		/// </summary>
		public bool ObjectNotSaved
		{
			get
			{
				return GetTotalSaveState() != EnumSaveState.UNCHANGED;
			}
		}
		#endregion

		/// <summary>
		/// Marks the object changed so the next Save writes it (and a new version of its ISObject).
		/// </summary>
		public void MarkAsSend()
		{
			PrepareForUpdate();
			if (_SaveState == EnumSaveState.UNCHANGED || _SaveState == EnumSaveState.UNREAD)
				_SaveState = EnumSaveState.UPDATED;
		}

		/// <summary>
		/// Objects made of several ISObjectBases mark themselves changed when a dependant one is.
		/// </summary>
		public virtual void MarkAsChangedByDependantISObjectBases() { }

		/// <summary>
		/// Later saves leave the change mark (ISObject.ChangedOn) as it is.
		/// </summary>
		public void DisableChangeMark()
		{
			_ChangeMarkDisabled = true;
		}

		/// <summary>
		/// Config name of the ISObject type of a business object class (ConfigAttribute or the
		/// upper-cased class name).
		/// </summary>
		public static string GetISObjectTypeNameByType(Type type)
		{
			object[] configName = type.GetCustomAttributes(typeof(ConfigAttribute), false);
			if (configName.Length > 0) return ((ConfigAttribute)configName[0]).Name;
			return type.Name.ToUpper();
		}

		/// <summary>
		/// The object has changes to write, so its ISObject gets a new version.
		/// </summary>
		protected virtual bool IsObjectForUpdate()
		{
			return _SaveState == EnumSaveState.UPDATED || _SaveState == EnumSaveState.INSERTED;
		}

		/// <summary>
		/// Files of URL references are listed for objects of this ISObject type.
		/// </summary>
		protected virtual bool UrlReferencesEnabled(int isobjecttype)
		{
			return true;
		}

		internal virtual bool CanSaveInLoadFromXml(BaseBusinessObject parent)
		{
			return true;
		}

		public void LoadFromXml(XmlElement element, bool IsBind, bool CreateNew, ExchConfigItem exchConfigItem)
		{
			base.LoadFromXml(element, IsBind, exchConfigItem);
			if (CreateNew) Save(true);
		}

		#region Save
		/// <summary>
		/// A new object saves its ISObject first, so its key is stored with the object's row.
		/// </summary>
		protected override void SaveAttrs(bool CheckVersion)
		{
			EnumSaveState state = _SaveState;
			if (_ISObject != null)
			{
				if (IsObjectForUpdate() && state != EnumSaveState.INSERTED && !_ChangeMarkDisabled)
				{
					_ISObject.PrepareForUpdate();
					_ISObject.ChangedOn = DateTime.Now;
				}
				if (state != EnumSaveState.DELETED && state != EnumSaveState.FORCEDELETED)
				{
					_ISObject.Save(CheckVersion);
					if (state == EnumSaveState.INSERTED)
						((ISObjectBaseAttributes)Attributes).IDISObject = _ISObject.IDISObject;
				}
			}
			base.SaveAttrs(CheckVersion);
			if (state == EnumSaveState.INSERTED || state == EnumSaveState.UPDATED || state == EnumSaveState.DELETED || state == EnumSaveState.FORCEDELETED)
				_BusinessCore.CallAfterChangeObject(PrimaryKey, state, GetType(), null);
		}

		protected override EnumSaveState GetPropertiesState()
		{
			EnumSaveState res = base.GetPropertiesState();
			return WriteSinglePropertyToSaveInfos(_ISObject, "ISObject") == EnumSaveState.UNCHANGED ? res : EnumSaveState.UPDATED;
		}
		#endregion

		#region Files
		/// <summary>
		/// File properties are the local-file URL references of the ISObject, named
		/// "UrlReferences/ID".
		/// </summary>
		public bool IsFilesProp(string Property)
		{
			return FindFileReference(Property) != null;
		}

		private URLReference FindFileReference(string Property)
		{
			if (string.IsNullOrEmpty(Property) || !Property.ToLower().StartsWith(FILES_PROPERTY)) return null;
			int id;
			if (!int.TryParse(Property.Substring(FILES_PROPERTY.Length), out id)) return null;
			URLReferenceCollection refs = ISObject.UrlReferences;
			for (int i = 0; i < refs.Count; i++)
				if (refs[i].IDURLReference == id) return refs[i];
			return null;
		}

		public override PictureInfo[] GetPictureInfos()
		{
			List<PictureInfo> infos = new List<PictureInfo>();
			if (!UrlReferencesEnabled(ISObject.IDISObjectType)) return infos.ToArray();
			URLReferenceCollection refs = ISObject.UrlReferences;
			for (int i = 0; i < refs.Count; i++)
			{
				// only local files (type 2) are stored with the object
				if (refs[i].ReferenceType != (short)URLReference.EnumUrlReferenceType.LINK) continue;
				PictureInfo info = new PictureInfo();
				info.Path = refs[i].URLAddress;
				info.PictureID = refs[i].Guid;
				info.Property = "UrlReferences/" + refs[i].IDURLReference;
				info.ObjectDef = (refs[i].Protected ? "ProtectedFiles\\" : "Files\\") + ReferID;
				info.ExternalID = ISObject.ExternalID;
				info.IDISObjectType = ISObject.IDISObjectType;
				info.PropertyInPath = false;
				info.ObjectServerUpdating = ISObject.ServerUpdating;
				infos.Add(info);
			}
			return infos.ToArray();
		}

		public virtual string GetPictureGuid(string Property)
		{
			URLReference rf = FindFileReference(Property);
			return rf != null ? rf.Guid : string.Empty;
		}

		public virtual void SetPictureGuid(string Property, string guid)
		{
			URLReference rf = FindFileReference(Property);
			if (rf != null) rf.Guid = guid;
		}

		public virtual int GetPictureType(string Property)
		{
			URLReference rf = FindFileReference(Property);
			return rf != null ? rf.ReferenceType : -1;
		}

		public virtual int GetPictureSubLevel(string Property)
		{
			URLReference rf = FindFileReference(Property);
			return rf != null ? rf.IDURLReference : PrimaryKey;
		}

		public virtual int GetPictureLevel(string Property)
		{
			URLReference rf = FindFileReference(Property);
			return rf != null ? rf.Usage : 0;
		}
		#endregion
	}
}
