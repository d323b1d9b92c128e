/*
 * Represents a persisted business object whose column values live in one ISObjectAttributes
 * record: getters call CheckAttributes before reading a field, and setters write back what
 * SetAttrribute returns. Around that record it lazily builds filtered URL-reference collections
 * and info collections; SaveAttrs and GetPropertiesState visit only the ones already created. For
 * XML exchange, bound child collections are first registered in _CollList through
 * CreateCollectionObject or AddCollectionObject. LoadFromXml then fills them, bumps the version
 * and saves everything in one transaction when anything changed, while ToXml writes identifying
 * attributes and every registered collection. CheckVersionObject compares versions or timestamps
 * to classify an incoming import.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Xml;
using System.Data;
using Quaretix.InShop.BusinessLayer.BusinessConfig;
using Quaretix.InShop.BusinessLayer.DataExchangeConfig;
using Quaretix.InShop.MicroCore.Bases;
using Quaretix.InShop.BusinessLayer.DynSql;

namespace Quaretix.InShop.BusinessLayer
{
    public class ISObject : BaseBusinessObject
    {
        /// <summary>
        /// Result of CheckVersionObject: OK lets the import proceed, OLDVERSION marks an incoming
        /// server-side version older than one stored from another nest, and ACTUALIZEDBYCLIENT
        /// marks a client object edited locally after its last server update.
        /// </summary>
        public enum EnumObjectImportState { OK, OLDVERSION, ACTUALIZEDBYCLIENT }

        /// <summary>
        /// Holds every persisted column; all properties read and write this record directly, so it
        /// must exist before any property is used. CreateAttributes builds it only when it is still
        /// null.
        /// </summary>
        private ISObjectAttributes _Attributes = null;
        /// <summary>
        /// Cached related objects: the SourceNest and OwnerAccount getters pass the current value
        /// to GetPropertyValue and store whatever it returns back here.
        /// </summary>
        private Nest _SourceNest = null;
        private Account _OwnerAccount = null;
        private Rights _related_RightsToISObjects = null;
        /// <summary>
        /// Bound child collections for XML exchange, keyed by the lowercased property name, with
        /// BasicCollection values. It stays null until CreateCollectionObject or
        /// AddCollectionObject runs, and while it is null LoadFromXml does nothing and ToXml writes
        /// no child elements.
        /// </summary>
        private System.Collections.Hashtable _CollList = null;
        /// <summary>
        /// Plain back-reference with no attribute check behind it; nothing in this class persists
        /// it.
        /// </summary>
        private ISObjectBase _Owner;

        #region properties
        //***** propertes ***** 
        public int IDISObject
        {
            get
            {
                // Unlike the other getters, this one skips CheckAttributes and reads the key
                // straight from the attribute record.
                return _Attributes.GetPrimaryKey();
            }
        }


        public int IDISObjectType
        {
            get
            {
                // Most getters pass the attribute name to CheckAttributes before reading.
                // VersionID, ServerUpdating and ChangedByNest call the parameterless overload
                // instead.
                CheckAttributes("IDISObjectType");
                return _Attributes.IDISObjectType;
            }
        }

        public int VersionID
        {
            get
            {
                CheckAttributes();
                return _Attributes.VersionID;
            }
            set
            {
                // The field is passed by ref to SetAttrribute and is then also assigned its return
                // value; every attribute setter in this class follows this pattern.
                _Attributes.VersionID = SetAttrribute(ref _Attributes.VersionID, value);
            }
        }

        public DateTime ServerUpdating
        {
            get
            {
                CheckAttributes();
                return _Attributes.ServerUpdating;
            }
            set
            {
                _Attributes.ServerUpdating = SetAttrribute(ref _Attributes.ServerUpdating, value);
            }
        }

        public int ChangedByNest
        {
            get
            {
                CheckAttributes();
                return _Attributes.ChangedByNest;
            }
            set
            {
                _Attributes.ChangedByNest = SetAttrribute(ref _Attributes.ChangedByNest, value);
            }
        }

        public bool IsDeleted
        {
            get
            {
                CheckAttributes("IsDeleted");
                return _Attributes.IsDeleted;
            }
        }

        public bool BuiltIn
        {
            get
            {
                CheckAttributes("BuiltIn");
                return _Attributes.BuiltIn;
            }
            // Private, so the flag can only be raised through AssignAsBultIn or
            // AssignAsBultInAndSave.
            private set
            {
                _Attributes.BuiltIn = SetAttrribute(ref _Attributes.BuiltIn, value);
            }
        }

        public DateTime CreatedOn
        {
            get
            {
                CheckAttributes("CreatedOn");
                return _Attributes.CreatedOn;
            }
            set
            {
                _Attributes.CreatedOn = SetAttrribute(ref _Attributes.CreatedOn, value);
            }
        }
        public string TextID
        {
            get
            {
                CheckAttributes("TextID");
                return _Attributes.TextID;
            }
            set
            {
                _Attributes.TextID = SetAttrribute(ref _Attributes.TextID, value);
            }
        }

        public int IDNest
        {
            get
            {
                CheckAttributes("IDNest");
                return _Attributes.IDNest;
            }
        }

        public int IDOwnerAccount
        {
            get
            {
                // The owner account is stored in the IDAccount column, which the new-object
                // constructor fills from the current user session.
                CheckAttributes("IDAccount");
                return _Attributes.IDAccount;
            }
        }

        public string ExternalID
        {
            get
            {
                CheckAttributes("ExternalID");
                return _Attributes.ExternalID;
            }
            set
            {
                // ExternalID may only be assigned while the object is still INSERTED, that is, new
                // and not yet written. In any other save state it throws EExternalIDAlreadySet.
                // The import constructor writes the field directly and does not pass through this
                // check.
                if (SaveState == EnumSaveState.INSERTED)
                    _Attributes.ExternalID = value;
                else
                    throw new Quaretix.InShop.Misc.Exceptions.EExternalIDAlreadySet("ExternalID can be changed before inserting to db");
            }
        }

        public DateTime ChangedOn
        {
            get
            {
                CheckAttributes("ChangedOn");
                return _Attributes.ChangedOn;
            }
            // Internal setter; LoadFromXml sets it to DateTime.Now when a bound collection has
            // changes.
            internal set
            {
                _Attributes.ChangedOn = SetAttrribute(ref _Attributes.ChangedOn, value);
            }
        }
        public int ChangedBy
        {
            get
            {
                CheckAttributes("ChangedBy");
                return _Attributes.ChangedBy;
            }
            internal set
            {
                _Attributes.ChangedBy = SetAttrribute(ref _Attributes.ChangedBy, value);
            }
        }

        public int ServerVersionID
        {
            get
            {
                // In server mode the local VersionID is the server version, so that is what gets
                // returned; on a client the separately stored ServerVersionID column is returned.
                // The setter always writes the ServerVersionID field, so in server mode a value
                // assigned here is not what the getter reports.
                if (_BusinessCore.ServerMode)
                {
                    CheckAttributes("VersionID");
                    return _Attributes.VersionID;
                }
                else
                {
                    CheckAttributes("ServerVersionID");
                    return _Attributes.ServerVersionID;
                }
            }
            set
            {
                _Attributes.ServerVersionID = SetAttrribute(ref _Attributes.ServerVersionID, value);
            }
        }

        public int ServerPrimaryKey
        {
            get
            {
                CheckAttributes("ServerPrimaryKey");
                return _Attributes.ServerPrimaryKey;
            }
            set
            {
                _Attributes.ServerPrimaryKey = SetAttrribute(ref _Attributes.ServerPrimaryKey, value);
            }
        }

        public bool ExchangeDisabled
        {
            get
            {
                CheckAttributes("ExchangeDisabled");
                return _Attributes.ExchangeDisabled;
            }
            set
            {
                _Attributes.ExchangeDisabled = SetAttrribute(ref _Attributes.ExchangeDisabled, value);
            }
        }
        public Nest SourceNest
        {
            get
            {
                // The result is assigned back to the field, so later calls hand the cached
                // instance to GetPropertyValue together with the current IDNest.
                return _SourceNest = GetPropertyValue("SourceNest", _SourceNest, IDNest);
            }
        }

        public Account OwnerAccount
        {
            get
            {
                return _OwnerAccount = GetPropertyValue("OwnerAccount", _OwnerAccount, IDOwnerAccount);
            }
        }

        //inverse relation
        private Rights related_RightsToISObjects
        {
            get
            {
                return _related_RightsToISObjects;
            }
            set
            {
                _related_RightsToISObjects = value;
            }
        }

        public ISObjectBase Owner 
        {
            get { return _Owner;}
            set { _Owner = value;}
        }

        //***** END propertes ***** 
        #endregion

        #region BaseBusinessObject abstract members override

        protected override void CreateAttributes()
        {
            // Idempotent: an existing record is kept, so calling this again never discards loaded
            // or assigned values.
            if (_Attributes == null)
                _Attributes = new ISObjectAttributes();
        }

        protected override Quaretix.InShop.MicroCore.BaseAttributes Attributes
        {
            get
            {
                return _Attributes;
            }
        }
        #endregion

        #region file properties
        /// <summary>
        /// Lazily built by the public properties below. A null field means the collection was never
        /// accessed, and saving, state collection and most path updates skip it.
        /// </summary>
        private URLReferenceCollection _UrlReferences = null;
        private URLReferenceCollection _DescriptionFiles = null;
        private URLReferenceCollection _OtherUrlReferences = null;
        private URLReferenceCollection _OtherUrlReferencesWithoutGallery = null;
        private URLReferenceCollection _GalleryPictures = null;
        private URLReferenceCollection _ProtectedUrlReferences = null;

        #endregion

        #region Info properties
        /// <summary>
        /// Info collections, also lazy. _InfosByType keeps one collection per info type, filled
        /// through GetInfos or SetInfos.
        /// </summary>
        private ISObjectInfoCollection _AllInfos = null;
        private Dictionary<int, ISObjectInfoCollection> _InfosByType = null;
        private ISObjectToISObjectInfoCollection _InfosToISObject = null;
        private ISObjectToProductInfoCollection _InfosToProduct = null;




        #endregion


        /// <summary>
        /// Used for a brand-new object. The owner account and nest come from the current
        /// UserSession, so a session with a UserNest must exist before construction.
        /// </summary>
        internal ISObject(int ISObjectType, BusinessCore inBussinessCore)
            : base(inBussinessCore)
        {
            //***** Constructor ***** 
            //intialize attributes of object
            CreateAttributes();
            _Attributes.IDAccount = _BusinessCore.UserSession.IDAccount;
            _Attributes.IDNest = _BusinessCore.UserSession.UserNest.IDNest;

            _Attributes.IDISObjectType = ISObjectType;
            //***** END Constructor ***** 
        }

        //constructor that is used during importu of xml
        internal ISObject(int ISObjectType, BusinessCore inBusinessCore, string ExternalID, int NestID)
            : this(ISObjectType, inBusinessCore)
        {
            //***** Constructor ***** 
            //je to chapane za atribut (chybi mu taky setter)
            _Attributes.IDNest = NestID;
            _Attributes.ExternalID = ExternalID;

            //***** END Constructor ***** 
        }

        /// <summary>
        /// Loads the object through the base by primary key, then also stores that key in the
        /// attribute record.
        /// </summary>
        public ISObject(BusinessCore inBussinessCore, int PrimaryKey)
            : base(inBussinessCore, PrimaryKey)
        {
            //***** Constructor ***** 
            //pouze pro testovani vazby na MicroCore, jinak na nic
            _Attributes.SetPrimaryKey(PrimaryKey);
            //***** END Constructor ***** 
        }

        /// <summary>
        /// Built from MicroCore object data for the given property name; no state of its own is
        /// added.
        /// </summary>
        public ISObject(BusinessCore inBusinessCore, Quaretix.InShop.MicroCore.ObjectData Data, string PropertyName)
            : base(inBusinessCore, Data, PropertyName)
        {
        }

        /// <summary>
        /// Built from already loaded MicroCore attributes; no state of its own is added.
        /// </summary>
        public ISObject(BusinessCore inBusinessCore, Quaretix.InShop.MicroCore.ObjectAttributes objAttrs)
            : base(inBusinessCore, objAttrs)
        {
            
        }
        /// <summary>
        /// Internal entry point that lets other classes force CheckAttributes on this object
        /// without reading a property.
        /// </summary>
        internal void LoadISObjectAttribute()
        {
            CheckAttributes();
        }

        #region database methods

        /// <summary>
        /// The MicroCore ISObject module; Update also calls that module directly for its update
        /// request.
        /// </summary>
        protected override Quaretix.InShop.MicroCore.BaseModule Get_Module()
        {
            //***** Get_Module ***** 
            return _BusinessCore.MicroCore.Bases.ISObject;
            ///***** END Get_Module ***** 
        }

        /// <summary>
        /// Sends the changed columns with the update procedure name. Any result other than
        /// UPDATE_SUCCESS throws the core's exception for that result, so the save state and
        /// version stay untouched. On success the object becomes UNCHANGED, takes the version
        /// number returned by the database and is removed from the cache.
        /// </summary>
        protected override void Update()
        {
            Quaretix.InShop.MicroCore.BaseData oData = this.AssignDataToMicroCore();
            Quaretix.InShop.MicroCore.BaseModule oBaseModule = this.Get_Module();
            List<MappedColumn> mColumns = CreateUpdateMappedList();
            var procedureName = GetProcedureName(Quaretix.InShop.MicroCore.EnumProcedureTypes.UPDATE.ToString()); //jmeno procedury k update v DB, pokud je E.PROCEDURE.NOT.UTIL tak bere z configu

            int newVersionID;
            // newVersionID is filled by the request and is the only source of the object's new
            // VersionID after a successful update.
            var resultState = _BusinessCore.MicroCore.Bases.ISObject.UpdateISObjectRequest(oData, mColumns, procedureName, false, false, string.Empty, out newVersionID);
            if (resultState != Quaretix.InShop.MicroCore.RESULT_STATE.UPDATE_SUCCESS)
                throw _BusinessCore.GetExceptionByResult(resultState);
            this._SaveState = EnumSaveState.UNCHANGED;
            //nastavit verzi
            this._Attributes.VersionID = newVersionID;

            RemoveFromCache();
        }

        protected override void SaveAttrs(bool CheckVersion)
        {
            // While importing from the server, a changed object gets ServerUpdating copied from
            // ChangedOn before the base save. With both timestamps equal, a later client-side
            // CheckVersionObject finds ChangedOn not greater than ServerUpdating and answers OK.
            if (GetTotalSaveState() != EnumSaveState.UNCHANGED && _BusinessCore.ImportFromServer)
                _Attributes.ServerUpdating = ChangedOn;

            // The object's own attributes are saved before any child collection.
            base.SaveAttrs(CheckVersion);

            //save files
            if (_UrlReferences != null) UrlReferences.SaveCollection(CheckVersion);
            if (_DescriptionFiles != null) DescriptionFiles.SaveCollection(CheckVersion);
            if (_OtherUrlReferences != null) OtherUrlReferences.SaveCollection(CheckVersion);
            if (_OtherUrlReferencesWithoutGallery != null) OtherUrlReferencesWithoutGallery.SaveCollection(CheckVersion);
            if (_GalleryPictures != null) _GalleryPictures.SaveCollection(CheckVersion);
            if (_ProtectedUrlReferences != null) ProtectedUrlReferences.SaveCollection(CheckVersion);

            //save infos
            if (_AllInfos != null) _AllInfos.SaveCollection(CheckVersion);
            // Every per-type info collection obtained through GetInfos or SetInfos is saved as
            // well.
            if (_InfosByType != null)
                foreach (int id in _InfosByType.Keys)
                {
                    _InfosByType[id].SaveCollection(CheckVersion);
                }
            if (_InfosToISObject != null) _InfosToISObject.SaveCollection(CheckVersion);
            if (_InfosToProduct != null) _InfosToProduct.SaveCollection(CheckVersion);
        }

        /// <summary>
        /// Starts from the base state and switches to CHANGED as soon as any created collection
        /// reports a state other than UNCHANGED; it never switches back. Example: base UNCHANGED,
        /// UrlReferences CHANGED, the rest UNCHANGED gives CHANGED. A base INSERTED also turns into
        /// CHANGED once a collection has changes. WriteCollectionToSaveInfos runs for every created
        /// collection even after the result is already CHANGED.
        /// </summary>
        protected override EnumSaveState GetPropertiesState()
        {
            EnumSaveState FinalState = base.GetPropertiesState();

            if (_UrlReferences != null)
                FinalState = WriteCollectionToSaveInfos(_UrlReferences, "URLReferences") == EnumSaveState.UNCHANGED ? FinalState : EnumSaveState.CHANGED;
            if (_OtherUrlReferences != null)
                FinalState = WriteCollectionToSaveInfos(_OtherUrlReferences, "OtherUrlReferences") == EnumSaveState.UNCHANGED ? FinalState : EnumSaveState.CHANGED;
            if (_OtherUrlReferencesWithoutGallery != null)
                FinalState = WriteCollectionToSaveInfos(_OtherUrlReferencesWithoutGallery, "OtherUrlReferencesWithoutGallery") == EnumSaveState.UNCHANGED ? FinalState : EnumSaveState.CHANGED;
            if (_GalleryPictures != null)
                FinalState = WriteCollectionToSaveInfos(_GalleryPictures, "GalleryPictures") == EnumSaveState.UNCHANGED ? FinalState : EnumSaveState.CHANGED;
            if (_ProtectedUrlReferences != null)
                FinalState = WriteCollectionToSaveInfos(_ProtectedUrlReferences, "ProtectedUrlReferences") == EnumSaveState.UNCHANGED ? FinalState : EnumSaveState.CHANGED;
            if (_DescriptionFiles != null)
                FinalState = WriteCollectionToSaveInfos(_DescriptionFiles, "DescriptionFiles") == EnumSaveState.UNCHANGED ? FinalState : EnumSaveState.CHANGED;

            if (_AllInfos != null)
                FinalState = WriteCollectionToSaveInfos(_AllInfos, "Infos") == EnumSaveState.UNCHANGED ? FinalState : EnumSaveState.CHANGED;
            if (_InfosByType != null)
                foreach (int id in _InfosByType.Keys)
                {
                    // Each per-type collection is reported under the same name, "Infos", as the
                    // general info collection.
                    FinalState = WriteCollectionToSaveInfos(_InfosByType[id], "Infos") == EnumSaveState.UNCHANGED ? FinalState : EnumSaveState.CHANGED;
                }
            if (_InfosToISObject != null)
                FinalState = WriteCollectionToSaveInfos(_InfosToISObject, "InfosToISObject") == EnumSaveState.UNCHANGED ? FinalState : EnumSaveState.CHANGED;
            if (_InfosToProduct != null)
                FinalState = WriteCollectionToSaveInfos(_InfosToProduct, "InfosToProduct") == EnumSaveState.UNCHANGED ? FinalState : EnumSaveState.CHANGED;

            return FinalState;
        }

        /// <summary>
        /// True when any child config item names a non-empty BindCollection; false for an item with
        /// no children.
        /// </summary>
        private bool IsBindColls(ExchConfigItem cfgItem)
        {
            foreach (ExchConfigItem subItem in cfgItem.ChildItems)
            {
                if (subItem.BindCollection != String.Empty)
                    return true;
            }
            return false;
        }

        //this function is called when object with same externalid was already been in collection
        public EnumObjectImportState CheckVersionObject(int Version)
        {
            // A new (INSERTED) object is always OK. On the server, OLDVERSION is returned only
            // when another nest made the last change and its stored version is higher. Example:
            // ServerVersionID 7, incoming Version 5, ChangedByNest 3, user nest 1 gives
            // OLDVERSION, while an incoming 7 gives OK. On a client, a ChangedOn later than
            // ServerUpdating gives ACTUALIZEDBYCLIENT.
            EnumObjectImportState res = EnumObjectImportState.OK;

            //novy objekt
            if (_SaveState != EnumSaveState.INSERTED)
            {
                //objekt k editaci je na serveru
                if (_BusinessCore.ServerMode)
                {
                    //tuto editaci provedl nakej jinej klient
                    if (ChangedByNest != _BusinessCore.UserSession.UserNest.IDNest)
                    {
                        if (ServerVersionID > Version)
                            res = EnumObjectImportState.OLDVERSION;
                    }
                }
                else //objekt k editaci je na klientovi
                {
                    //objekt editoval klient
                    //jestli to hodilo chybu, znamena to, ze to editoval uzivatel u sebe
                    if (ChangedOn > ServerUpdating)
                        res = EnumObjectImportState.ACTUALIZEDBYCLIENT;
                }
            }

            return res;
        }

        //******* import/export helpers *******

        public void LoadFromXml(XmlElement element, ExchConfigItem cfgItem)
        {

            // Without registered collections, nothing is read from the element, no version changes
            // and nothing is reported to ChangeObjects.
            if (_CollList != null)
            {
                foreach (XmlNode Node in element.ChildNodes)
                {
                    // The sub-item is looked up with the node's original name, while the
                    // collection key uses the lowercased name. Every node that matches a
                    // registered collection needs a config sub-item, because SubItem is
                    // dereferenced below.
                    ExchConfigItem SubItem = cfgItem.FindSubItem(Node.Name);
                    if (_CollList.ContainsKey(Node.Name.ToLower()))
                    {
                        String PropertyName = Node.Name.ToLower();

                        // Collections are registered under lowercased keys, so a node named PRICES
                        // or Prices finds the collection registered as "prices".
                        BasicCollection Coll = _CollList[PropertyName] as BasicCollection;
                        //doplneni kolekce vazanych prvku, pokud je definovano BindSubItem
                        if (SubItem.BindSubitem != null)
                        {
                            fillCollectionItemsWithBindSubCollection(Coll.ParentObject, Coll, SubItem.BindSubitem);
                        }
                        try
                        {
                            // For ProductBaseLangAttrsCollection an empty ItemOwnerProperty is
                            // defaulted to "ProductBase". This writes into the shared config item,
                            // so later loads see the value already set.
                            if (Coll is ProductBaseLangAttrsCollection)
                            {
                                if (String.IsNullOrEmpty(SubItem.ItemOwnerProperty))
                                    SubItem.ItemOwnerProperty = "ProductBase";
                            }

                            // The owner property is ItemOwnerProperty when given, otherwise
                            // ObjectAsProperty.
                            var property = SubItem.ItemOwnerProperty;
                            if (String.IsNullOrEmpty(property))
                                property = SubItem.ObjectAsProperty;

                            Coll.LoadFromXml(Node as XmlElement, property, ExternalID, SubItem.OwnerProperty, SubItem, false, null);
                        }
                        catch (Exception e)
                        {
                            // Any load failure is rethrown with the ExternalID and the parent
                            // node's XML appended to the message, keeping the original exception
                            // as the inner one.
                            throw new Exception(e.Message + " Error loading bind collection from xml. ExternalID=" + this.ExternalID + ", XmlNode=" + Node.ParentNode.OuterXml, e);
                        }

                        //pokud je to inlevel kolekce
                        if (Coll is Quaretix.InShop.BusinessLayer.InlevelsCollection)
                        {
                            //abychom nenacitali parenty a parenty parentu atd, zavolame tuto funkci, ktera je nastavi na IsRootLevel = true
                            //POZOR! toto se musi volat azaz po LoadFromXml
                            (Coll as Quaretix.InShop.BusinessLayer.InlevelsCollection).AddRootLevel(this.ExternalID);
                        }
                    }
                }
                //Pokud je nejake v ukladani, updatujeme verzi
                bool FindEditSaveState = false;
                // Checks every registered collection, not only those present in this XML, and
                // stops at the first one whose state is not UNCHANGED.
                foreach (object pKey in _CollList.Keys)
                {
                    if ((_CollList[pKey] as BasicCollection).GetTotalSaveState() != EnumSaveState.UNCHANGED)
                    {
                        FindEditSaveState = true;
                        break;
                    }
                }
                //pokud neco k editaci bylo, 
                if (FindEditSaveState)
                {
                    // One bump per load, however many collections changed; for example VersionID 4
                    // becomes 5. On a client with an export mode that imports from the server,
                    // ServerUpdating then gets the same timestamp as ChangedOn, so the client-edit
                    // check stays quiet.
                    this.VersionID += 1;
                    this.ChangedOn = DateTime.Now;
                    if (!_BusinessCore.ServerMode && _BusinessCore.ExportMode != Quaretix.InShop.BusinessLayer.BusinessConfig.EnumExportMode.None && _BusinessCore.ImportFromServer)
                    {
                        this.ServerUpdating = this.ChangedOn;
                    }
                    //pokud je ukladani na projektu, musi se to dat do transakce, jinak by se objekt vytvoril stale dokola, protoze by se vzdycky rocnil verze
                    _BusinessCore.DBEngineMod.BeginTransaction();
                    // Every collection is saved with version checking and then the object itself
                    // with Save(true). The transaction is committed only when all saves succeed;
                    // any exception rolls it back and is rethrown unchanged by the bare throw.
                    try
                    {
                        foreach (object pKey in _CollList.Keys)
                        {
                            (_CollList[pKey] as BasicCollection).SaveCollection(true);
                        }
                        Save(true);
                        _BusinessCore.DBEngineMod.CommitTransaction();
                    }
                    catch (Exception)
                    {
                        _BusinessCore.DBEngineMod.RollbackTransaction();
                        throw;
                    }
                }
                // Reported even when nothing changed, because this sits outside the change block.
                // It carries the type, the possibly bumped version, the primary key and the
                // ExternalID, marked as confirmed.
                if (_BusinessCore.ChangeObjects != null)
                {
                    BusinessCore.ChangeObjectInfo co = new BusinessCore.ChangeObjectInfo();
                    co.ISObjectType = this.IDISObjectType;
                    co.VersionID = this.VersionID;
                    co.PrimaryKey = this.PrimaryKey;
                    co.ExternalID = this.ExternalID;
                    co.IsConfirmed = true;
                    _BusinessCore.ChangeObjects.Add(co);
                }
            }
        }

        /// <summary>
        /// Re-groups the related items by owner. The type named in the bind collection config's
        /// ItemType is instantiated with (core, empty name, mainObject) and indexed by
        /// cfgItem.OwnerProperty. Each item in coll then gets a fresh collection of its
        /// cfgItem.Property type, filled with the entries matching its primary key. Example: items
        /// with keys 10 and 11, where 10 matches three entries and 11 matches none, get a
        /// collection of three and an empty one. Nothing happens when coll is empty or the config
        /// lacks the collection.
        /// </summary>
        private void fillCollectionItemsWithBindSubCollection(BaseBusinessObject mainObject, BasicCollection coll, ExchConfigItem cfgItem)
        {
            //najdem zaznam v _Config.Collection ktery me zajima
            if (_BusinessCore.Config.Collections.ContainsKey(cfgItem.BindCollection.ToUpper()) && coll.Count > 0)
            {
                // Config collection keys are compared in upper case, so the BindCollection name
                // may be given in any case.
                BusinessCollectionConfig collConfig = _BusinessCore.Config.Collections[cfgItem.BindCollection.ToUpper()] as BusinessCollectionConfig;
                //nactem si assembly s touto collekci
                Assembly customerAssembly = Assembly.Load(collConfig.Assembly);
                //a z nej si vytahnem typ ulozeny v collection
                Type itemType = customerAssembly.GetType(collConfig.ItemType);
                Type collType = itemType;
                BasicCollection subColl = Activator.CreateInstance(collType, new object[] { _BusinessCore, string.Empty, mainObject }) as BasicCollection;
                //preskladani kolekce ze "strany" item na "strany" main objekt
                var ownerProperty = cfgItem.OwnerProperty;
                HashedCollection hashedSubObjects = new HashedCollection(subColl, ownerProperty);
                for (int i = 0; i < coll.Count; i++)
                {
                    BaseBusinessObject obj = coll[i] as BaseBusinessObject;
                    // The item type must have a property named cfgItem.Property, and that
                    // property's type must offer a constructor taking (BusinessCore, string, owner
                    // object).
                    PropertyInfo prop = obj.GetType().GetProperty(cfgItem.Property);
                    Type subCollType = prop.PropertyType;
                    BasicCollection subCollection = Activator.CreateInstance(subCollType, new object[] { _BusinessCore, string.Empty, obj }) as BasicCollection;
                    subCollection.ManuallyFilled = true;
                    subCollection.ParentObject = obj;
                    //v hashovych kolekci subobjektu najdu collekci odkazujici se na obj a naplnim do ni
                    //bacha tady musi byt inicializovany collekce
                    List<BaseBusinessObject> filteredObjects = hashedSubObjects.GetCollectionForPrimaryKey(obj.PrimaryKey);
                    if (filteredObjects != null)
                    {
                        for (int j = 0; j < filteredObjects.Count; j++)
                            subCollection.Add(filteredObjects[j]);
                    }
                    //a prrirazeni teto collekce jako property objektu
                    if (prop.CanWrite)
                        prop.SetValue(obj, subCollection, null);
                }
            }
        }

        public override void ToXml(XmlElement element, ExchConfigItem cfgItem, Int32 level)
        {
            // The single-argument-set override always writes the ISObjectType attribute.
            ToXml(element, cfgItem, level, true);
        }
        /// <summary>
        /// Writes the identifying attributes and then one child element per registered collection,
        /// named by the upper-cased Property of its config sub-item. Each registered key needs a
        /// sub-item, because SubItem is dereferenced.
        /// </summary>
        public void ToXml(XmlElement element, ExchConfigItem cfgItem, Int32 level, Boolean includeISObjectType)
        {
            //narvem atributy
            XmlAttribute att = element.OwnerDocument.CreateAttribute("UniqueID");
            att.Value = this.ExternalID;
            element.Attributes.Append(att);
            //narvu verzi
            att = element.OwnerDocument.CreateAttribute("VersionID");
            // An int.MinValue version leaves the VersionID attribute present but empty. In server
            // mode ServerVersionID returns the local VersionID.
            if (this.ServerVersionID != int.MinValue)
                att.Value = this.ServerVersionID.ToString();
            element.Attributes.Append(att);
            if (includeISObjectType)
            {
                att = element.OwnerDocument.CreateAttribute("ISObjectType");
                // Enum ToString gives the member name, or the plain number when IDISObjectType has
                // no matching member.
                att.Value = ((Quaretix.InShop.BusinessLayer.ISObjectTypeEnum)IDISObjectType).ToString();
                element.Attributes.Append(att);
            }
            //narvu deleted atribut
            att = element.OwnerDocument.CreateAttribute("Deleted");
            if (IsDeleted)
                att.Value = true.ToString();
            element.Attributes.Append(att);

            if (_CollList != null)
            {
                foreach (object pKey in _CollList.Keys)
                {
                    ExchConfigItem SubItem = cfgItem.FindSubItem(pKey.ToString());
                    BasicCollection Coll = _CollList[pKey] as BasicCollection;
                    XmlElement NewElem = (XmlElement)element.AppendChild(element.OwnerDocument.CreateElement(SubItem.Property.ToUpper()));
                    //doplneni kolekce vazanych prvku, pokud je definovano BindSubItem
                    if (SubItem.BindSubitem != null)
                    {
                        fillCollectionItemsWithBindSubCollection(this, Coll, SubItem.BindSubitem);
                    }
                    Coll.ToXml(NewElem, SubItem, level);
                }
            }
        }

        /// <summary>
        /// Registers an empty, manually filled collection owned by this object under the lowercased
        /// property name. A collection already registered under that name in any letter case is
        /// kept as it is.
        /// </summary>
        internal void CreateCollectionObject(Type CollectionType, String Property)
        {
            if (_CollList == null)
                _CollList = new Hashtable();

            BasicCollection Coll;
            if (_CollList.Contains(Property.ToLower()) == false)
            {
                // The collection type needs a constructor taking (BusinessCore, string).
                Coll = Activator.CreateInstance(CollectionType, new object[] { _BusinessCore, "" }) as BasicCollection;
                Coll.ManuallyFilled = true;
                Coll.ParentObject = this;
                _CollList.Add(Property.ToLower(), Coll);
            }
            else
                Coll = _CollList[Property.ToLower()] as BasicCollection;
        }

        /// <summary>
        /// Vyrobi novou collekci typu CollectionType a vloží do ní objekt bindObject. Pokud collekce pro danou property
        /// již existuje, tak se do ní vloží bindObject.
        /// </summary>
        /// <param name="bindObject"></param>
        /// <param name="CollectionType"></param>
        /// <param name="Property"></param>
        internal void AddCollectionObject(BaseBusinessObject bindObject, Type CollectionType, String Property)
        {
            if (_CollList == null)
                _CollList = new Hashtable();

            BasicCollection Coll;
            if (_CollList.Contains(Property.ToLower()) == false)
            {
                Coll = Activator.CreateInstance(CollectionType, new object[] { _BusinessCore, "" }) as BasicCollection;
                Coll.ManuallyFilled = true;
                Coll.ParentObject = this;
                _CollList.Add(Property.ToLower(), Coll);
            }
            else
                Coll = _CollList[Property.ToLower()] as BasicCollection;

            Coll.Add(bindObject);
        }
        #endregion
        #region helper methods

        #region _BultIn

        /// <summary>
        /// Changes only the in-memory attribute; it reaches the database on the next save.
        /// </summary>
        public void AssignAsBultIn()
        {
            BuiltIn = true;
        }

        /// <summary>
        /// somewhat expensive way how to set buitl-in attribute
        /// </summary>
        public void AssignAsBultInAndSave()
        {
            // Besides the in-memory flag, writes bitBuiltIn=1 straight to the ISObject table. This
            // happens only when IDISObject is greater than zero, so an object without a positive
            // key gets just the in-memory change.
            BuiltIn = true;

            string sqlUpdate = "Update ISObject Set bitBuiltIn=1 WHERE intIDISObject = {0}";
            if (IDISObject > 0)
            {
                _BusinessCore.DBEngineMod.ExecuteNonQuery("ISObject.AssignAsBultInAndSave", CommandType.Text, String.Format(sqlUpdate, IDISObject));
            }
        }

        #endregion

        #region _Files

        public URLReferenceCollection UrlReferences
        {
            get
            {
                // The plain URL collection carries no filters, unlike the collections below.
                if (_UrlReferences == null)
                    _UrlReferences = new URLReferenceCollection(this._BusinessCore, "URLs", this);
                return _UrlReferences;
            }
        }

        public URLReferenceCollection DescriptionFiles
        {
            get
            {
                if (_DescriptionFiles == null)
                {
                    _DescriptionFiles = new URLReferenceCollection(this._BusinessCore, "DescriptionURLs", this);
                    // The same condition goes into the DynamicSql filter and the ViewFilter:
                    // ReferenceType equal to DESCRIPTIONFILES or ENHDESCRIPTIONFILES, grouped
                    // under an OR operator. Both filters have to be changed together.
                    FilterBindOperator filterOper = _DescriptionFiles.DynamicSql.FilterRoot.AddFilterOperator(EnumBindOperator.OR);
                    WhereFilterValue filter = filterOper.AddFilterValue(_BusinessCore.Config.GetConstraint("ReferenceType"));
                    filter.CompareOperator = EnumCompareOperator.ISEQUAL;
                    filter.Value = (int)URLReference.EnumUrlReferenceType.DESCRIPTIONFILES;
                    WhereFilterValue filter2 = filterOper.AddFilterValue(_BusinessCore.Config.GetConstraint("ReferenceType"));
                    filter2.CompareOperator = EnumCompareOperator.ISEQUAL;
                    filter2.Value = (int)URLReference.EnumUrlReferenceType.ENHDESCRIPTIONFILES;

                    filterOper = _DescriptionFiles.ViewFilter.FilterRoot.AddFilterOperator(EnumBindOperator.OR);
                    filter = filterOper.AddFilterValue(_BusinessCore.Config.GetConstraint("ReferenceType"));
                    filter.CompareOperator = EnumCompareOperator.ISEQUAL;
                    filter.Value = (int)URLReference.EnumUrlReferenceType.DESCRIPTIONFILES;
                    filter2 = filterOper.AddFilterValue(_BusinessCore.Config.GetConstraint("ReferenceType"));
                    filter2.CompareOperator = EnumCompareOperator.ISEQUAL;
                    filter2.Value = (int)URLReference.EnumUrlReferenceType.ENHDESCRIPTIONFILES;
                }
                return _DescriptionFiles;
            }
        }

        public URLReferenceCollection OtherUrlReferences
        {
            get
            {
                if (_OtherUrlReferences == null)
                {
                    _OtherUrlReferences = new URLReferenceCollection(this._BusinessCore, "OtherUrlReferences", this);
                    //vyfiltrujem vsechny file linky k tomuto ISObjektu (jen Default page)

                    // filtr ReferenceType <> uIS_URL_LINK_ITEM_REFTYPE
                    WhereFilterValue filter = _OtherUrlReferences.DynamicSql.FilterRoot.AddFilterValue(_BusinessCore.Config.GetConstraint("ReferenceType"));
                    filter.CompareOperator = EnumCompareOperator.NONEQUAL;
                    filter.Value = (int)URLReference.EnumUrlReferenceType.DESCRIPTIONFILES;
                    WhereFilterValue filter2 = _OtherUrlReferences.DynamicSql.FilterRoot.AddFilterValue(_BusinessCore.Config.GetConstraint("ReferenceType"));
                    filter2.CompareOperator = EnumCompareOperator.NONEQUAL;
                    filter2.Value = (int)URLReference.EnumUrlReferenceType.ENHDESCRIPTIONFILES;
                    //filter Protected
                    filter2 = _OtherUrlReferences.DynamicSql.FilterRoot.AddFilterValue(_BusinessCore.Config.GetConstraint("Protected"));
                    filter2.CompareOperator = EnumCompareOperator.NONEQUAL;
                    filter2.Value = 1;

                    //stejny filter defaultni metoda v klici
                    // filtr ReferenceType <> uIS_URL_LINK_ITEM_REFTYPE
                    filter = _OtherUrlReferences.ViewFilter.FilterRoot.AddFilterValue(_BusinessCore.Config.GetConstraint("ReferenceType"));
                    filter.CompareOperator = EnumCompareOperator.NONEQUAL;
                    filter.Value = (int)URLReference.EnumUrlReferenceType.DESCRIPTIONFILES;
                    filter2 = _OtherUrlReferences.ViewFilter.FilterRoot.AddFilterValue(_BusinessCore.Config.GetConstraint("ReferenceType"));
                    filter2.CompareOperator = EnumCompareOperator.NONEQUAL;
                    filter2.Value = (int)URLReference.EnumUrlReferenceType.ENHDESCRIPTIONFILES;
                    //filter Protected
                    filter2 = _OtherUrlReferences.ViewFilter.FilterRoot.AddFilterValue(_BusinessCore.Config.GetConstraint("Protected"));
                    filter2.CompareOperator = EnumCompareOperator.NONEQUAL;
                    filter2.Value = 1;
                }
                return _OtherUrlReferences;
            }
            // An assigned collection replaces the filtered one as it is; assigning null makes the
            // next get rebuild it with filters.
            set { _OtherUrlReferences = value; }
        }

        public URLReferenceCollection OtherUrlReferencesWithoutGallery
        {
            get
            {
                if (_OtherUrlReferencesWithoutGallery == null)
                {
                    // Shares the name "OtherUrlReferences" and the conditions of
                    // OtherUrlReferences, plus Usage not equal to GALLERY. Usage is compared as a
                    // short, while ReferenceType is compared as an int.
                    _OtherUrlReferencesWithoutGallery = new URLReferenceCollection(this._BusinessCore, "OtherUrlReferences", this);
                    //vyfiltrujem vsechny file linky k tomuto ISObjektu (jen Default page)

                    // filtr ReferenceType <> uIS_URL_LINK_ITEM_REFTYPE
                    WhereFilterValue filter = _OtherUrlReferencesWithoutGallery.DynamicSql.FilterRoot.AddFilterValue(_BusinessCore.Config.GetConstraint("ReferenceType"));
                    filter.CompareOperator = EnumCompareOperator.NONEQUAL;
                    filter.Value = (int)URLReference.EnumUrlReferenceType.DESCRIPTIONFILES;
                    WhereFilterValue filter2 = _OtherUrlReferencesWithoutGallery.DynamicSql.FilterRoot.AddFilterValue(_BusinessCore.Config.GetConstraint("ReferenceType"));
                    filter2.CompareOperator = EnumCompareOperator.NONEQUAL;
                    filter2.Value = (int)URLReference.EnumUrlReferenceType.ENHDESCRIPTIONFILES;
                    //filter Usage
                    filter2 = _OtherUrlReferencesWithoutGallery.DynamicSql.FilterRoot.AddFilterValue(_BusinessCore.Config.GetConstraint("Usage"));
                    filter2.CompareOperator = EnumCompareOperator.NONEQUAL;
                    filter2.Value = (short)URLReference.EnumUrlReferenceUsage.GALLERY;

                    filter2 = _OtherUrlReferencesWithoutGallery.DynamicSql.FilterRoot.AddFilterValue(_BusinessCore.Config.GetConstraint("Protected"));
                    filter2.CompareOperator = EnumCompareOperator.NONEQUAL;
                    filter2.Value = 1;

                    //stejny filter defaultni metoda v klici
                    // filtr ReferenceType <> uIS_URL_LINK_ITEM_REFTYPE
                    filter = _OtherUrlReferencesWithoutGallery.ViewFilter.FilterRoot.AddFilterValue(_BusinessCore.Config.GetConstraint("ReferenceType"));
                    filter.CompareOperator = EnumCompareOperator.NONEQUAL;
                    filter.Value = (int)URLReference.EnumUrlReferenceType.DESCRIPTIONFILES;
                    filter2 = _OtherUrlReferencesWithoutGallery.ViewFilter.FilterRoot.AddFilterValue(_BusinessCore.Config.GetConstraint("ReferenceType"));
                    filter2.CompareOperator = EnumCompareOperator.NONEQUAL;
                    filter2.Value = (int)URLReference.EnumUrlReferenceType.ENHDESCRIPTIONFILES;
                    //filter Protected
                    filter2 = _OtherUrlReferencesWithoutGallery.ViewFilter.FilterRoot.AddFilterValue(_BusinessCore.Config.GetConstraint("Protected"));
                    filter2.CompareOperator = EnumCompareOperator.NONEQUAL;
                    filter2.Value = 1;

                    filter2 = _OtherUrlReferencesWithoutGallery.ViewFilter.FilterRoot.AddFilterValue(_BusinessCore.Config.GetConstraint("Usage"));
                    filter2.CompareOperator = EnumCompareOperator.NONEQUAL;
                    filter2.Value = (short)URLReference.EnumUrlReferenceUsage.GALLERY;

                }
                return _OtherUrlReferencesWithoutGallery;
            }
            set { _OtherUrlReferencesWithoutGallery = value; }
        }

        public URLReferenceCollection GalleryPictures
        {
            get
            {
                if (_GalleryPictures == null)
                {
                    // Matches OtherUrlReferences except that Usage must equal GALLERY, so the
                    // gallery and without-gallery collections split the same non-protected
                    // references.
                    _GalleryPictures = new URLReferenceCollection(this._BusinessCore, "OtherPictures", this);
                    //vyfiltrujem vsechny file linky k tomuto ISObjektu (jen Default page)

                    // filtr ReferenceType <> uIS_URL_LINK_ITEM_REFTYPE
                    WhereFilterValue filter = _GalleryPictures.DynamicSql.FilterRoot.AddFilterValue(_BusinessCore.Config.GetConstraint("ReferenceType"));
                    filter.CompareOperator = EnumCompareOperator.NONEQUAL;
                    filter.Value = (int)URLReference.EnumUrlReferenceType.DESCRIPTIONFILES;
                    WhereFilterValue filter2 = _GalleryPictures.DynamicSql.FilterRoot.AddFilterValue(_BusinessCore.Config.GetConstraint("ReferenceType"));
                    filter2.CompareOperator = EnumCompareOperator.NONEQUAL;
                    filter2.Value = (int)URLReference.EnumUrlReferenceType.ENHDESCRIPTIONFILES;
                    //filter Protected
                    filter2 = _GalleryPictures.DynamicSql.FilterRoot.AddFilterValue(_BusinessCore.Config.GetConstraint("Protected"));
                    filter2.CompareOperator = EnumCompareOperator.NONEQUAL;
                    filter2.Value = 1;
                    filter2 = _GalleryPictures.DynamicSql.FilterRoot.AddFilterValue(_BusinessCore.Config.GetConstraint("Usage"));
                    filter2.CompareOperator = EnumCompareOperator.ISEQUAL;
                    filter2.Value = (short)URLReference.EnumUrlReferenceUsage.GALLERY;

                    //stejny filter defaultni metoda v klici
                    // filtr ReferenceType <> uIS_URL_LINK_ITEM_REFTYPE
                    filter = _GalleryPictures.ViewFilter.FilterRoot.AddFilterValue(_BusinessCore.Config.GetConstraint("ReferenceType"));
                    filter.CompareOperator = EnumCompareOperator.NONEQUAL;
                    filter.Value = (int)URLReference.EnumUrlReferenceType.DESCRIPTIONFILES;
                    filter2 = _GalleryPictures.ViewFilter.FilterRoot.AddFilterValue(_BusinessCore.Config.GetConstraint("ReferenceType"));
                    filter2.CompareOperator = EnumCompareOperator.NONEQUAL;
                    filter2.Value = (int)URLReference.EnumUrlReferenceType.ENHDESCRIPTIONFILES;
                    //filter Protected
                    filter2 = _GalleryPictures.ViewFilter.FilterRoot.AddFilterValue(_BusinessCore.Config.GetConstraint("Protected"));
                    filter2.CompareOperator = EnumCompareOperator.NONEQUAL;
                    filter2.Value = 1;
                    filter2 = _GalleryPictures.ViewFilter.FilterRoot.AddFilterValue(_BusinessCore.Config.GetConstraint("Usage"));
                    filter2.CompareOperator = EnumCompareOperator.ISEQUAL;
                    filter2.Value = (short)URLReference.EnumUrlReferenceUsage.GALLERY;

                }
                return _GalleryPictures;
            }
            set { _GalleryPictures = value; }
        }

        public URLReferenceCollection ProtectedUrlReferences
        {
            get
            {
                if (_ProtectedUrlReferences == null)
                {
                    // Mirrors OtherUrlReferences with Protected equal to 1, so the two collections
                    // split the non-description references by the Protected flag.
                    _ProtectedUrlReferences = new URLReferenceCollection(this._BusinessCore, "ProtectedUrlReferences", this);
                    //vyfiltrujem vsechny file linky k tomuto ISObjektu (jen Default page)

                    // filtr ReferenceType <> uIS_URL_LINK_ITEM_REFTYPE
                    WhereFilterValue filter = _ProtectedUrlReferences.DynamicSql.FilterRoot.AddFilterValue(_BusinessCore.Config.GetConstraint("ReferenceType"));
                    filter.CompareOperator = EnumCompareOperator.NONEQUAL;
                    filter.Value = (int)URLReference.EnumUrlReferenceType.DESCRIPTIONFILES;
                    WhereFilterValue filter2 = _ProtectedUrlReferences.DynamicSql.FilterRoot.AddFilterValue(_BusinessCore.Config.GetConstraint("ReferenceType"));
                    filter2.CompareOperator = EnumCompareOperator.NONEQUAL;
                    filter2.Value = (int)URLReference.EnumUrlReferenceType.ENHDESCRIPTIONFILES;
                    //filter Protected
                    filter2 = _ProtectedUrlReferences.DynamicSql.FilterRoot.AddFilterValue(_BusinessCore.Config.GetConstraint("Protected"));
                    filter2.CompareOperator = EnumCompareOperator.ISEQUAL;
                    filter2.Value = 1;

                    //stejny filter defaultni metoda v klici
                    // filtr ReferenceType <> uIS_URL_LINK_ITEM_REFTYPE
                    filter = _ProtectedUrlReferences.ViewFilter.FilterRoot.AddFilterValue(_BusinessCore.Config.GetConstraint("ReferenceType"));
                    filter.CompareOperator = EnumCompareOperator.NONEQUAL;
                    filter.Value = (int)URLReference.EnumUrlReferenceType.DESCRIPTIONFILES;
                    filter2 = _ProtectedUrlReferences.ViewFilter.FilterRoot.AddFilterValue(_BusinessCore.Config.GetConstraint("ReferenceType"));
                    filter2.CompareOperator = EnumCompareOperator.NONEQUAL;
                    filter2.Value = (int)URLReference.EnumUrlReferenceType.ENHDESCRIPTIONFILES;
                    //filter Protected
                    filter2 = _ProtectedUrlReferences.ViewFilter.FilterRoot.AddFilterValue(_BusinessCore.Config.GetConstraint("Protected"));
                    filter2.CompareOperator = EnumCompareOperator.ISEQUAL;
                    filter2.Value = 1;
                }
                return _ProtectedUrlReferences;
            }
            set { _ProtectedUrlReferences = value; }
        }

        /// <summary>
        /// tato metoda aktualizuje absolutni cestu pro zobrazení v InShopu
        /// !!! ru: ATTN!!! это надо вызвать для каждой porcessing operation 
        /// </summary>
        /// <param name="AbsolutePath"></param>
        public override void ReUpdateFilePaths(String AbsolutePath)
        {
            // UrlReferences is read through its property, so every call creates that collection if
            // needed; the other collections are updated only if they already exist.
            for (int i = 0; i < UrlReferences.Count; i++)
            {
                UrlReferences[i].ReUpdateFilePaths(AbsolutePath);
            }
            if (_OtherUrlReferences != null)
            {
                for (int i = 0; i < _OtherUrlReferences.Count; i++)
                {
                    _OtherUrlReferences[i].ReUpdateFilePaths(AbsolutePath);
                }
            }
            if (_GalleryPictures != null)
            {
                for (int i = 0; i < _GalleryPictures.Count; i++)
                {
                    _GalleryPictures[i].ReUpdateFilePaths(AbsolutePath);
                }
            }
            if (_ProtectedUrlReferences != null)
            {
                for (int i = 0; i < _ProtectedUrlReferences.Count; i++)
                {
                    _ProtectedUrlReferences[i].ReUpdateFilePaths(AbsolutePath);
                }
            }
            if (_DescriptionFiles != null)
            {
                for (int i = 0; i < _DescriptionFiles.Count; i++)
                {
                    _DescriptionFiles[i].ReUpdateFilePaths(AbsolutePath);
                }
            }
        }

        /// <summary>
        /// Addnew UrlReference
        /// </summary>
        /// <returns></returns>
        public URLReference AddNewUrlReference()
        {
            // The new reference is linked to this object and gets a fresh GUID in "N" format, 32
            // hex digits without hyphens. Going through the property creates the collection on
            // first use.
            URLReference Coll_Item = new URLReference(_BusinessCore);
            Coll_Item.ISObject = this;
            Coll_Item.Guid = Guid.NewGuid().ToString("N");
            UrlReferences.Add(Coll_Item);
            return Coll_Item;
        }

        /// <summary>
        /// Addnew UrlReference
        /// </summary>
        /// <returns></returns>
        public URLReference AddNewOtherUrlReference()
        {
            URLReference Coll_Item = new URLReference(_BusinessCore);
            Coll_Item.ISObject = this;
            Coll_Item.Guid = Guid.NewGuid().ToString("N");
            OtherUrlReferences.Add(Coll_Item);
            return Coll_Item;
        }

        /// <summary>
        /// Addnew UrlReference
        /// </summary>
        /// <returns></returns>
        public URLReference AddNewProtectedUrlReference()
        {
            URLReference Coll_Item = new URLReference(_BusinessCore);
            // Protected is set before the item is added, so the item matches the Protected equal
            // to 1 condition of ProtectedUrlReferences.
            Coll_Item.Protected = true;
            Coll_Item.ISObject = this;
            Coll_Item.Guid = Guid.NewGuid().ToString("N");
            ProtectedUrlReferences.Add(Coll_Item);
            return Coll_Item;
        }

        public URLReference AddNewDescriptionFile()
        {
            URLReference Coll_Item = new URLReference(_BusinessCore);
            Coll_Item.ISObject = this;
            Coll_Item.Guid = Guid.NewGuid().ToString("N");
            DescriptionFiles.Add(Coll_Item);
            return Coll_Item;
        }

        /// <summary>
        /// vraci defaultni page. Pokud není, vraci null
        /// </summary>
        /// <returns></returns>
        public URLReference GetDefaultPage()
        {
            try
            {
                // Only EdbItmNotExists is turned into null; any other exception propagates.
                return UrlReferences.FindFirstUrlReference(URLReference.EnumUrlReferenceType.DEFAULTPAGE);
            }
            catch (Misc.Exceptions.EdbItmNotExists)
            {
                return null;
            }
        }
        #endregion

        #region Infos
        /// <summary>
        /// kolekce obecnych informaci - nic o dany objektu ISObject 
        /// </summary>
        public ISObjectInfoCollection Infos
        {
            get
            {
                // Built lazily; the setter can replace it, and whatever is stored here is saved
                // and checked by SaveAttrs and GetPropertiesState.
                if (_AllInfos == null)
                    _AllInfos = new ISObjectInfoCollectionForISObject(this._BusinessCore, "Infos", this);
                return _AllInfos;
            }
            set { _AllInfos = value; }
        }

        /// <summary>
        /// kolekce informaci, ktere odkazuji jen na objekty ISObject
        /// </summary>
        public ISObjectToISObjectInfoCollection InfosToISObject
        {
            get
            {
                if (_InfosToISObject == null)
                    _InfosToISObject = new ISObjectToISObjectInfoCollectionForISObject(this._BusinessCore, "InfosToISObject", this);
                return _InfosToISObject;
            }
            set { _InfosToISObject = value; }
        }

        /// <summary>
        /// kolekce informaci, ktere odkazuji jen na objekty Product
        /// </summary>
        public ISObjectToProductInfoCollection InfosToProduct
        {
            get
            {
                if (_InfosToProduct == null)
                    _InfosToProduct = new ISObjectToProductInfoCollectionForISObject(this._BusinessCore, "InfosToProduct", this);
                return _InfosToProduct;
            }
            set { _InfosToProduct = value; }
        }

        /// <summary>
        /// Keeps one collection per info type, filtered on InfoType equal to infoType, and returns
        /// the same instance on repeated calls. Example: GetInfos(3) twice yields one object, which
        /// SaveAttrs also saves.
        /// </summary>
        public ISObjectInfoCollection GetInfos(Int32 infoType)
        {
            if (_InfosByType == null)
                _InfosByType = new Dictionary<int, ISObjectInfoCollection>();
            if (!_InfosByType.ContainsKey(infoType))
            {
                ISObjectInfoCollection newInfos = new ISObjectInfoCollectionForISObject(_BusinessCore, "InfoToISObject", this);
                newInfos.setFilterCondition("InfoType", infoType);
                _InfosByType.Add(infoType, newInfos);
                return newInfos;
            }
            else
                return _InfosByType[infoType];
        }

        /// <summary>
        /// Stores the given collection as it is, with no InfoType filter applied, and replaces any
        /// earlier one for that type. A later GetInfos returns it.
        /// </summary>
        public void SetInfos(Int32 infoType, ISObjectInfoCollection value)
        {
            if (_InfosByType == null)
                _InfosByType = new Dictionary<int, ISObjectInfoCollection>();
            if (_InfosByType.ContainsKey(infoType))
                _InfosByType[infoType] = value;
            else
                _InfosByType.Add(infoType, value);
        }

        #endregion

        //***** methodes ***** 
        #endregion
    }
}
