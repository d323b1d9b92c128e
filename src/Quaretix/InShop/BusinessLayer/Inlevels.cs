/*
 * Represents the link between one product and one catalogue level, with flags for inheritance,
 * hiding, sale ban and main placement, stored in an InLevelsAttributes record whose ids use
 * Int32.MinValue as the unset marker. The internal constructor either loads the existing row by
 * its level and product ids or, when allowed, starts a new unsaved row. CreateInheritedInLevels
 * then walks up the parent levels, building one link per ancestor. Saving a link also saves the
 * ancestor link it holds, so one Save call writes the whole chain. Setting IsMain may ask the
 * owning InlevelsCollection to adjust its other members.
 */
using System;
using System.Reflection;
using Quaretix.InShop.MicroCore;
using Quaretix.InShop.MicroCore.Catalogue.Levels;

namespace Quaretix.InShop.BusinessLayer
{
    /// <summary>
    /// Serializable record of the link's raw columns; the id fields start at Int32.MinValue,
    /// meaning not yet assigned, and the flags start false.
    /// </summary>
    [Serializable]
    public class InLevelsAttributes : BaseAttributes
    {
        public int IDRow = Int32.MinValue;
        public int IDLevel = Int32.MinValue;
        public int IDProduct = Int32.MinValue;
        public bool Inherited = false;
        public bool Hidden = false;
        public bool SaleForbidden = false;
        public bool IsMain = false;

        /// <summary>
        /// IDRow is the primary key, so the base class reads and writes the row id through these
        /// two overrides.
        /// </summary>
        public override void SetPrimaryKey(int Value)
        {
            IDRow=Value;
        }
        public override int GetPrimaryKey()
        {
            return IDRow;
        }
    }

    public class Inlevels : BaseBusinessObject
    {
        public Inlevels(BusinessCore inBusinessCore, int PrimaryKey) :
            base(inBusinessCore, PrimaryKey)
        {
        }

        public Inlevels(BusinessCore inBusinessCore) :
            base(inBusinessCore)
        {
        }

        public Inlevels(BusinessCore inBusinessCore, PropertyInfo[] propertyInfos, object[] KeyObjects)
            : base(inBusinessCore, propertyInfos, KeyObjects)
        {
        }
        public Inlevels(BusinessCore inBusinessCore, ObjectData Data, string Property) :
            base(inBusinessCore, Data, Property)
        {
        }

        public Inlevels(BusinessCore inBusinessCore, ObjectAttributes objAttrs) :
            base(inBusinessCore, objAttrs)
        {
        }

        public Inlevels(BusinessCore inBusinessCore, PropertyInfo[] propertyInfos, BaseBusinessObject[] KeyObjects)
            : base(inBusinessCore, propertyInfos, KeyObjects)
        {
        }

        /// <summary>
        /// Internal lookup-or-create path used when building inherited links; a null product or
        /// level is rejected with ENullObject before anything else.
        /// </summary>
        internal Inlevels(BusinessCore inBusinessCore, Product inProduct, Level inLevel,bool CreateNewIfNotExists) :
            base(inBusinessCore)
        {
            if (inProduct == null || inLevel == null) throw new InShop.Misc.Exceptions.ENullObject();

            // Int32.MinValue on either side means that object has no id yet, so no stored row can
            // exist for the pair; the code then either starts a new row or throws
            // EObjectNotInserted.
            if (inProduct.IDProduct != Int32.MinValue && inLevel.IDLevel != Int32.MinValue)
            {
                string[] _FieldNames = { "intIDLevel", "intIDProduct" };
                object[] _Values = { inLevel.IDLevel, inProduct.IDProduct };
                try
                {
                    // Field names and values are matched by position: intIDLevel gets the level id
                    // and intIDProduct gets the product id.
                    LoadByForeignKeys(_FieldNames, _Values);
                }
                catch (Misc.Exceptions.EdbItmNotExists)
                {
                    if (CreateNewIfNotExists) CreateNew(inProduct, inLevel);
                }
            }
            else if (CreateNewIfNotExists)
                CreateNew(inProduct, inLevel);
            else
                throw new InShop.Misc.Exceptions.EObjectNotInserted();
        }

        /// <summary>
        /// Fills the cached references and both ids, then marks the object INSERTED so the next
        /// save adds a new row. The _Attributes field initializer runs before any constructor body,
        /// so the record is not null here.
        /// </summary>
        private void CreateNew(Product inProduct, Level inLevel)
        {
            _Level = inLevel;
            _Product = inProduct;
            _Attributes.IDLevel = inLevel.IDLevel;
            _Attributes.IDProduct = _Product.IDProduct;
            _SaveState = EnumSaveState.INSERTED;
        }

        private InLevelsAttributes _Attributes = new InLevelsAttributes();
        /// <summary>
        /// Link to the same product on the parent level, filled by CreateInheritedInLevels and
        /// saved together with this one.
        /// </summary>
        private Inlevels _InheritedInLevel = null;
        /// <summary>
        /// When true, CreateInheritedInLevels stops at this link even if its level has a parent.
        /// </summary>
        internal bool IsRootLevel = false;

        protected override BaseAttributes Attributes
        {
            get { return _Attributes; }
        }
        public int IDRow
        {
            get { return _Attributes.IDRow; }
        }

        private Level _Level;
        public int IDLevel
        {
            get { CheckAttributes("IDLevel"); return _Attributes.IDLevel; }
        }

        private Product _Product;
        public int IDProduct
        {
            get { CheckAttributes("IDProduct"); return _Attributes.IDProduct; }
            internal set
            {
                _Attributes.IDProduct = SetAttrribute(ref _Attributes.IDProduct, value);
            }
        }

        public bool Inherited
        {
            get { CheckAttributes("Inherited"); return _Attributes.Inherited; }
            set
            {
                _Attributes.Inherited = SetAttrribute(ref _Attributes.Inherited, value);
            }
        }

        public bool SaleForbidden
        {
            get { CheckAttributes("SaleForbidden"); return _Attributes.SaleForbidden; }
            set
            {
                _Attributes.SaleForbidden = SetAttrribute(ref _Attributes.SaleForbidden, value);
            }
        }

        public bool Hidden
        {
            get { CheckAttributes("Hidden"); return _Attributes.Hidden; }
            set
            {
                _Attributes.Hidden = SetAttrribute(ref _Attributes.Hidden, value);
            }
        }

        /// <summary>
        /// True only right after IsMain changed from false to true through the setter; any other
        /// assignment clears it.
        /// </summary>
        private bool _IsSetAsMain = false;
        public bool IsMain
        {
            get { CheckAttributes("IsMain"); return _Attributes.IsMain; }
            set
            {
                // Example: with IsMain false, setting it true makes _IsSetAsMain true and, outside
                // exchange mode, calls ResetIsMain on the parent InlevelsCollection. Setting true
                // again while it is already true leaves IsMain true but clears _IsSetAsMain.
                CheckAttributes("IsMain");
                bool SetAsMain = _Attributes.IsMain;
                _Attributes.IsMain = SetAttrribute(ref _Attributes.IsMain, value);
                if (!SetAsMain && _Attributes.IsMain)
                {
                    _IsSetAsMain = true;
                    if (!_BusinessCore.ForExchange && ParentCollection != null && ParentCollection is InlevelsCollection)
                    {
                        InlevelsCollection inl = ParentCollection as InlevelsCollection;
                        inl.ResetIsMain(this);
                    }
                }
                else
                    _IsSetAsMain = false;
            }
        }

        public bool IsSetAsMain
        {
            get { return _IsSetAsMain; }
        }

        public Level Level
        {
            // Loads the Level lazily from IDLevel through the base helper and caches it in _Level.
            get { return _Level = GetPropertyValue("Level", _Level, IDLevel); }
            internal set
            {
                // A null level stores Int32.MinValue as the id.
                _Level = SetProperty(_Level, value, ref _Attributes.IDLevel, value != null ? value.IDLevel : Int32.MinValue);
            }
        }
        public Product Product
        {
            get { return _Product = GetPropertyValue("Product", _Product, IDProduct); }
            set
            {
                // The product can be assigned only while IDProduct is still unset; once an id
                // exists, further assignments are silently ignored.
                if (_Attributes.IDProduct == Int32.MinValue)
                    _Product = SetProperty(_Product, value, ref _Attributes.IDProduct, value != null ? value.IDProduct : Int32.MinValue);
            }
        }

        internal void CreateInheritedInLevels()
        {
            // Recursion ends at a link marked IsRootLevel or at a level without a parent. Links
            // created here keep IsRootLevel false, so the walk normally reaches the top level.
            if (!IsRootLevel && this.Level.ParentLevel != null)
            {
                // Loads the existing link for the same product on the parent level or starts a new
                // one. Only newly created links are flagged Inherited; existing ones keep their
                // stored flag.
                _InheritedInLevel = new Inlevels(_BusinessCore, Product, Level.ParentLevel,true);
                if (_InheritedInLevel.SaveState == EnumSaveState.INSERTED)
                    _InheritedInLevel.Inherited = true;
                _InheritedInLevel.CreateInheritedInLevels();
            }
        }

        protected override void SaveAttrs(bool CheckVersion)
        {
            // Own attributes are written first, then the parent link's Save runs, which in turn
            // saves its own parent, so the whole chain is persisted.
            base.SaveAttrs(CheckVersion);
            if (_InheritedInLevel != null)
            {
                _InheritedInLevel.Save(CheckVersion);
            }
        }
        /// <summary>
        /// Static cache shared by every Inlevels instance; while it is empty, each call asks the
        /// base class again.
        /// </summary>
        private static string _primaryKeyLabelLower = "";
        protected override string GetPrimaryKeyLabelLower()
        {
            if (!String.IsNullOrEmpty(_primaryKeyLabelLower)) return _primaryKeyLabelLower;
            else
            {
                _primaryKeyLabelLower = base.GetPrimaryKeyLabelLower();
                return _primaryKeyLabelLower;
            }
        }
    }
}
