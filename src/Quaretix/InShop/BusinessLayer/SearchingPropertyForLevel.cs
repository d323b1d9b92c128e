namespace Quaretix.InShop.BusinessLayer
{
    using System;
    using System.Reflection;
    using Quaretix.InShop.Misc.Exceptions;
    using Quaretix.InShop.MicroCore;
    using Quaretix.InShop.MicroCore.Catalogue.Levels;

    // ==========================================================================
    public class SearchingPropertyForLevel :
        BaseBusinessObject
    {
        /// <summary>
        /// Lazy-loaded related objects; GetPropertyValue fills them from the stored IDs on first
        /// access.
        /// </summary>
        private Level _Level;
        public int IDRow
        {
            get
            {
                return _Attributes.IDRow;
            }
        }
        public int IDLevel
        {
            get
            {
                CheckAttributes("IDLevel");
                return _Attributes.IDLevel;
            }
        }
        public int IDProperty
        {
            get
            {
                CheckAttributes("IDProperty");
                return _Attributes.IDProperty;
            }
        }

        public bool Inherited
        {
            get
            {
                CheckAttributes("Inherited");
                return _Attributes.Inherited;
            }
            set
            {
                _Attributes.Inherited = SetAttrribute(ref _Attributes.Inherited, value);
            }
        }

        public Level Level
        {
            get
            {
                return _Level = GetPropertyValue("Level", _Level, IDLevel);
            }

            #region Internal set
            // The link can be set only while the ID is still int.MinValue, that is, unset; once
            // set, later assignments are ignored.
            internal set
            {
                if (_Attributes.IDLevel == int.MinValue)
                {
                    _Level = SetProperty(_Level, value, ref _Attributes.IDLevel, (value != null) ?
                        value.IDLevel : int.MinValue);
                }
            }
            #endregion
        }

        private Property _Property;
        public Property Property
        {
            get
            {
                return _Property = GetPropertyValue("Property", _Property, IDProperty);
            }

            #region Internal set
            internal set
            {
                if (_Attributes.IDProperty == int.MinValue)
                {
                    _Property = SetProperty(_Property, value, ref _Attributes.IDProperty, (value != null) ?
                        value.IDProperty : int.MinValue);
                }
            }
            #endregion
        }

        private SearchingPropertyForLevelAttributes _Attributes = new SearchingPropertyForLevelAttributes();
        protected override Quaretix.InShop.MicroCore.BaseAttributes Attributes
        {
            get { return _Attributes; }
        }

        #region Constructors

        #region SearchingPropertyForLevel(BusinessCore inBussinessCore, int PrimaryKey)
        /// <summary>
        /// Konstruktor, který načítá hodnotu atributu z datové souboru 
        /// podle primárního klíče
        /// </summary>
        /// <param name="inBussinessCore">Objekt pro správu aplikační logiky aplikace
        ///                               Quaretix InShop</param>
        /// <param name="PrimaryKey">Primární klíč</param>
        public SearchingPropertyForLevel(BusinessCore inBusinessCore,
                                         int PrimaryKey
            )
            : base(inBusinessCore, PrimaryKey)
        { }
        #endregion

        #region SearchingPropertyForLevel(BusinessCore inBussinessCore,
        //                                  ZoData Data, string Property)
        /// <summary>
        /// Konstruktor, který načítá hodnotu atributu z datové souboru
        /// Podle hodnoty předaného atributu a nezávisle na primárním klíči
        /// </summary>
        /// <param name="inBussinessCore">Objekt pro správu aplikační logiky aplikace
        ///                               Quaretix InShop</param>
        /// <param name="Data">Datový soubor</param>
        /// <param name="Property">Hodnota atributu</param>
        public SearchingPropertyForLevel(BusinessCore inBusinessCore,
                                         ObjectData Data,
                                         String Property)
            : base(inBusinessCore, Data, Property)
        { }
        #endregion

        #region SearchingPropertyForLevel(BusinessCore inBussinessCore,
        //                                  PropertyInfo[] propertyInfos,
        //                                  BaseBusinessObject[] KeyObjects)
        /// <summary>
        /// Konstruktor, který načítá hodnotu atributu z datové souboru 
        /// podle pole objektů.
        /// </summary>
        /// <param name="inBussinessCore">Objekt pro správu aplikační logiky aplikace
        ///                               Quaretix InShop</param>
        /// <param name="propertyInfos">Data objektu</param>
        /// <param name="KeyObjects">Pole objektů</param>
        public SearchingPropertyForLevel(BusinessCore inBusinessCore,
                                         PropertyInfo[] propertyInfos,
                                         BaseBusinessObject[] KeyObjects)
            : base(inBusinessCore, propertyInfos, KeyObjects)
        { }
        #endregion

        #region SearchingPropertyForLevel(BusinessCore inBussinessCore,
        //                                  Property inProperty, Level inLevel,
        //                                  bool CreateNewIfNotExists)
        /// <summary>
        /// Konstruktor, který načítá hodnotu atributu z datové souboru
        /// Podle hodnoty předaného atributu a nezávisle na primárním klíči
        /// </summary>
        /// <param name="inBussinessCore">Objekt pro správu aplikační logiky aplikace
        ///                               Quaretix InShop</param>
        /// <param name="inProperty">Hodnota atributu</param>
        /// <param name="inLevel">Vnořený atribut pro ViewFilteringProperty</param>
        internal SearchingPropertyForLevel(BusinessCore inBusinessCore,
                                           Property inProperty,
                                           Level inLevel,
                                           bool CreateNewIfNotExists)
            :
            base(inBusinessCore)
        {
            // Both objects are required; either being null throws ENullObject.
            if (inProperty == null || inLevel == null)
                throw new ENullObject();

            if (inProperty.IDProperty != int.MinValue && inLevel.IDLevel != int.MinValue)
            {
                string[] propertyNames = new string[] { "intIDLevel", "intIDProperty" };
                object[] propertyValues = new object[] { inLevel.IDLevel, inProperty.IDProperty };

                try
                {
                    // A missing row leaves an empty object unless CreateNewIfNotExists is set, in
                    // which case it is marked for insert.
                    LoadByForeignKeys(propertyNames, propertyValues);
                }
                catch (EdbItmNotExists)
                {
                    if (CreateNewIfNotExists) CreateNew(inProperty, inLevel);
                }
            }
            else
            {
                // Without IDs and without permission to create, the object cannot exist, so
                // EObjectNotInserted is thrown.
                if (CreateNewIfNotExists) CreateNew(inProperty, inLevel); else throw new EObjectNotInserted();
            }
        }
        #endregion

        #region private void CreateNew(Property inProperty, Level inLevel)
        /// <summary>
        /// Marks the object as INSERTED so the next save inserts the new link row.
        /// </summary>
        private void CreateNew(Property inProperty, Level inLevel)
        {
            _Level = inLevel;
            _Property = inProperty;

            _Attributes.IDLevel = inLevel.IDLevel;
            _Attributes.IDProperty = _Property.IDProperty;

            _SaveState = EnumSaveState.INSERTED;
        }
        #endregion

        #endregion
    }
}
