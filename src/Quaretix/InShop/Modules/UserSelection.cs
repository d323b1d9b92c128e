/*
 * Defines server tags for a shop page: product selections (UserSelection and its three empty
 * subclasses) and their count, lists of component groups with a select for one group, and lists
 * and counts of catalogue levels. Each tag keeps its attribute values in fields, where null or
 * empty means the attribute was not given. Before building its children, UserSelection fills every
 * unset field from the named selection config through SM and turns MaxCount into PageSize.
 * UserSelection and LevelList choose a caching mode per instance from CachingEnabled, or else from
 * a per-class static default read once from app settings. LevelList pairs this with
 * LevelListTagCachingContext, which allows caching only after a levellist or levelbasictree option
 * has been set.
 */
namespace Quaretix.InShop.Modules {
    using System;
    using System.ComponentModel;
    using System.Resources;
    using System.Web;
    using System.Web.UI;
    using Quaretix.InShop.ShopManager;
    using Quaretix.InShop.Misc.Xml;

    /// <summary>
    /// Final class that represents a UserSelection tag.
    /// This tag is used to fill categories of sales, news, acccessories and so on.
    /// If selected by type, all the parameters set to tag value override the system settings.  
    /// Omitted parameters are taken from srvar system settings of certain selection.  
    /// </summary>
    public class UserSelection : InshopBaseSubCollectionProvider {
        // declaration of parameters of UserSelection tag

        //Configuration of Topsales ... type, range, count, level, ordering, order, old
        string _Config = String.Empty;
        /// <summary>
        /// Object-typed attribute fields hold whatever the setter was given, and null means unset
        /// so that ReadConfig can fill them. The getters use Convert.ToString, which turns null
        /// into an empty string, so a getter cannot tell an unset value from an empty one.
        /// </summary>
        object _SaleRange = null;
        /// <summary>
        /// An empty _Type or _Range counts as unset in ReadConfig. _Ordering starts as null, which
        /// ReadConfig treats the same way.
        /// </summary>
        string _Type = String.Empty
             , _Range = String.Empty
             , _Ordering
             ;
        /// <summary>
        /// ReadConfig gives each of these a config value only while it is still null. _LevelID,
        /// _ShowHidden and _ShowAGHidden are never filled from config, so they carry only what the
        /// page sets.
        /// </summary>
        object _LevelID = null
             , _Random = null
             , _MaxOld = null
             , _WithPicture = null
             , _ShowHidden = null
             , _ShowAGHidden = null
             , _MaxCount = null;
        /// <summary>
        /// The field is nullable so that "not given" differs from false. ReadConfig fills it only
        /// while it is null, and the Descending getter reports null as false.
        /// </summary>
        bool? _Descending;
        /// <summary>
        /// Set only through the ProducerID attribute. No config key supplies it.
        /// </summary>
        object _ProducerID;

        /// <inheritdocs cref="InShopBaseTagProvider.CollectionItem"/>
        public override string CollectionItem { get { return "GetProduct"; } }

        /// <summary>display Config</summary>
        [Bindable(true)]
        public string Config { get { return _Config; } set { _Config = value; } }

        /// <summary>
        /// With a non-empty Config and no attribute, ReadConfig sets this from the SaleRange key,
        /// defaulting to the integer 100.
        /// </summary>
        [Bindable(true)]
        public string SaleRange { get { return Convert.ToString(_SaleRange); } set { _SaleRange = value; } }

        /// <summary>the type of current UserSelection products</summary>
        [Bindable(true)]
        [ParsingType(ParseType.Automatic)]
        public string Type { get { return _Type; } set { _Type = value; } }

        /// <summary>the range of current UserSelection products: all, level or category(in case of subcollection)</summary>
        [Bindable(true)]
        [ParsingType(ParseType.Automatic)]
        public string Range { get { return _Range; } set { _Range = value; } }

        /// <summary>
        /// Stored as given in _LevelID. Nothing in this class parses it or fills it from config.
        /// </summary>
        [Bindable(true)]
        [ParsingType(ParseType.Automatic)]
        public string Level { get { return Convert.ToString(_LevelID); } set { _LevelID = value; } }

        /// <summary>
        /// When empty, ReadConfig takes it from the config key "ordering", defaulting to the
        /// literal "ordering". The value "inherited" (any case) is then replaced, as ReadConfig
        /// describes.
        /// </summary>
        [Bindable(true)]
        [ParsingType(ParseType.Automatic)]
        public string Ordering { get { return _Ordering; } set { _Ordering = value; } }

        /// <summary>
        /// A value set here can still be overwritten by ReadConfig when Ordering resolves to
        /// "inherited" for a type other than topsale.
        /// </summary>
        [Bindable(true)]
        [ParsingType(ParseType.Automatic)]
        public bool Descending { get { return _Descending ?? false; } set { _Descending = value; } }

        [Bindable(true)]
        [ParsingType(ParseType.Automatic)]
        public string ProducerID { get { return Convert.ToString(_ProducerID); } set { _ProducerID = value; } }

        /// <summary>
        /// When unset and Config is given, this becomes the config Random value if it is a bool,
        /// otherwise false. The getter then returns "True" or "False".
        /// </summary>
        [Bindable(true)]
        [ParsingType(ParseType.Automatic)]
        public string Random { get { return Convert.ToString(_Random); } set { _Random = value; } }

        /// <summary>
        /// When unset and Config is given, this defaults to the integer 0 when the config has no
        /// int under MaxOld.
        /// </summary>
        [Bindable(true)]
        [ParsingType(ParseType.Automatic)]
        public string MaxOld { get { return Convert.ToString(_MaxOld); } set { _MaxOld = value; } }

        /// <summary>
        /// Filled from the WithPicture config key as a bool, defaulting to false, only when no
        /// attribute was given.
        /// </summary>
        [Bindable(true)]
        [ParsingType(ParseType.Automatic)]
        public string WithPicture { get { return Convert.ToString(_WithPicture); } set { _WithPicture = value; } }

        /// <summary>
        /// Never filled from config. It is passed on only as set on the tag.
        /// </summary>
        [Bindable(true)]
        [ParsingType(ParseType.Automatic)]
        public string ShowHidden { get { return Convert.ToString(_ShowHidden); } set { _ShowHidden = value; } }

        /// <summary>
        /// Like ShowHidden, this is only ever set from the tag itself.
        /// </summary>
        [Bindable(true)]
        [ParsingType(ParseType.Automatic)]
        public string ShowAGHidden { get { return Convert.ToString(_ShowAGHidden); } set { _ShowAGHidden = value; } }

        /// <summary>
        /// The setter also updates PageSize right away whenever the value's text parses as an int.
        /// For example, "25" sets PageSize to 25, while "all" leaves PageSize unchanged and is kept
        /// only as the raw value.
        /// </summary>
        [Bindable(true)]
        [ParsingType(ParseType.Automatic)]
        public string MaxCount { get { return Convert.ToString(_MaxCount); } set { _MaxCount = value; int max; if (int.TryParse(_MaxCount.ToString(), out max)) PageSize = max; } }
        /// <summary>
        /// Plain attributes with no backing logic here. Whatever the base tag machinery does with
        /// them is not decided by this class.
        /// </summary>
        public string Optimize { get; set; }
        public string Upselling { get; set; }

        /// <override-doc path="doc/doc[@for='CollectionInShopTag.CreateChildControls'!]"/>
        protected override void CreateChildControls() {
            // Must run before base.CreateChildControls so that the base sees the merged attribute
            // and config values and the final PageSize when it builds the collection.
            ReadConfig();
            base.CreateChildControls();
        }

        /// <summary>
        /// Returns the config value only when its runtime type is exactly the requested Type;
        /// otherwise it returns DefaultValue. For example, if ItemsCount were stored as a long or
        /// as the text "5", typeof(int) would not match and 10 would be used. A missing key (null)
        /// also gives the default.
        /// </summary>
        private object GetConfigValue(string Property, Type Type, object DefaultValue) {
            // SM looks the value up in the selection config named by _Config.
            object value = SM.GetConfigValue(_Config, Property);
            if ((value != null) && (value.GetType() == Type))
                return value;
            else
                return DefaultValue;
        }

        /// <summary>
        /// Merges the selection config into unset fields; attributes given on the tag always win.
        /// Nothing happens when Config is empty, so the tag then uses only its attributes and the
        /// PageSize set by the MaxCount setter.
        /// </summary>
        private void ReadConfig() {
            if (this._Config != String.Empty) {
                // The config key is "Mark", not "Type", and the fallback is "new".
                if (String.IsNullOrEmpty(this._Type))
                    this._Type = (string)GetConfigValue("Mark", typeof(string), "new");

                // A MaxCount attribute (non-null) is kept; otherwise ItemsCount is used, or 10.
                if (this._MaxCount == null)
                    this._MaxCount = GetConfigValue("ItemsCount", typeof(int), 10);
                // Parsed again here because a config value bypasses the property setter. For
                // example, ItemsCount 12 with no attribute gives PageSize 12.
                if(int.TryParse(this.MaxCount, out var pageSize))
                    PageSize = pageSize;

                if (this._WithPicture == null)
                    this._WithPicture = GetConfigValue("WithPicture", typeof(bool), false);

                // A missing or non-string Range gives "all", which getIsCachingForLevel treats as
                // not cacheable per level.
                if (String.IsNullOrEmpty(this._Range))
                    this._Range = (string)GetConfigValue("Range", typeof(string), "all");

                if (this._Random == null)
                    this._Random = GetConfigValue("Random", typeof(bool), false);

                // The key is lower-case "ordering", unlike the other keys.
                if (String.IsNullOrEmpty(this._Ordering))
                    this._Ordering = (string)GetConfigValue("ordering", typeof(string), "ordering");

                // A null check is needed here because the config string may itself be null. Both
                // null and "inherited" in any case lead to the same replacement.
                if ((this._Ordering == null) || (this._Ordering.Equals("inherited", StringComparison.OrdinalIgnoreCase))) {
                    // For type "topsale" the ordering is cleared to empty and Descending is left
                    // to the step below.
                    if (this._Type.ToLower() == "topsale") {
                        this._Ordering = String.Empty;
                    }
                    else {
                        // For every other type the shop-wide ordering and direction from the
                        // Basic1 config are used. These casts require a string and a boxed bool
                        // there.
                        this._Ordering = (string)SM.GetConfigValue("Basic1", "ImplicitOrdering");
                        // This overwrites _Descending even when the tag set Descending, so the
                        // inherited direction wins over the attribute.
                        this._Descending = (bool)SM.GetConfigValue("Basic1", "IsDescOrdering"); ;
                    }
                }
                // Runs after the inherited branch, so it fills the direction only for topsale or
                // for explicit orderings whose Descending was not given.
                if (this._Descending == null)
                    this._Descending = (bool)GetConfigValue("Descending", typeof(bool), false);

                if (this._MaxOld == null)
                    this._MaxOld = GetConfigValue("MaxOld", typeof(int), 0);

                // The default 100 applies only when the config holds no int under SaleRange.
                if (this._SaleRange == null)
                    this._SaleRange = GetConfigValue("SaleRange", typeof(int), 100);
            }
        }

        /// <summary>
        /// Publishes the collection's current item on SM so that inner tags such as GetProduct can
        /// read it. The cast needs each item of this collection to be a SelectedProduct.
        /// </summary>
        protected override void SetCurrentItem(IInShopCollection DataSource) {
            SM.CurrentProductItem = (Quaretix.InShop.BusinessLayer.SelectedProduct)DataSource.CurrentItem();
        }

        protected override void ResetCurrentItem() {
            // Clears the shared SM item once iteration leaves it, so no stale product stays
            // visible to later tags.
            SM.CurrentProductItem = null;
        }

        #region caching
        /// <summary>
        /// Null means "use the class default". Any other text is mapped per instance by
        /// getTagCachingMode; for example, "0" or "false" gives tcmNeverCache.
        /// </summary>
        public string CachingEnabled { get; set; }
        
        /// <summary>
        /// Static, so the default is read from app settings once per application domain. It is
        /// shared by all UserSelection instances, including NewTopList, ActionTopList and
        /// SaleTopList.
        /// </summary>
        static EnumTagCachingMode? _defaultTagCachingMode;
        
        protected override EnumTagCachingMode getTagCachingMode() {

            // CachingEnabled is compared case-insensitively except for "1". Any value not matched
            // below falls through to tcmNeverCache.
            if(CachingEnabled == null) {
                // Computed on first use only; later calls reuse the stored mode.
                if(!_defaultTagCachingMode.HasValue)
                    _defaultTagCachingMode = evalDefaultTagCachingMode();

                return _defaultTagCachingMode.Value;
            }
            else if(CachingEnabled == "1" || CachingEnabled.ToLower() == "true") {
                return EnumTagCachingMode.tcmCache;
            }
            else if(CachingEnabled.ToLower() == "auto") {
                return EnumTagCachingMode.tcmAuto;
            }
            else {
                return EnumTagCachingMode.tcmNeverCache;
            }
        }
        
        /// <summary>
        /// Looks for the class-specific key first, then the shared CollectionTag key. "auto" in any
        /// case gives tcmAuto. Any other text must parse as an EnumTagCachingMode name or number.
        /// For example, "tcmNeverCache" gives tcmNeverCache, while "never" or a missing key gives
        /// tcmCache.
        /// </summary>
        private EnumTagCachingMode evalDefaultTagCachingMode() {
            var val = System.Web.Configuration.WebConfigurationManager.AppSettings["UserSelection.DefaultCachingMode"];
            if(string.IsNullOrEmpty(val))
                val = System.Web.Configuration.WebConfigurationManager.AppSettings["CollectionTag.DefaultCachingMode"];
            
            if(!string.IsNullOrEmpty(val)) {
                if(val.ToLower() == "auto")
                    return EnumTagCachingMode.tcmAuto;
                
                EnumTagCachingMode mde = EnumTagCachingMode.tcmCache;
                // Enum.TryParse here is case-sensitive and also accepts numeric text.
                if(Enum.TryParse<EnumTagCachingMode>(val, out mde)) {
                    return mde;
                }
            }

            return EnumTagCachingMode.tcmCache;
        }

        /// <summary>
        /// Adds nothing to the base context, unlike LevelList, which supplies its own.
        /// </summary>
        protected override CollectionTagCachingContext createTagCachingContext() {
            return base.createTagCachingContext();
        }

        /// <summary>
        /// Ignores cachingMode and returns true only when Range is "category" in any case. An empty
        /// Range counts as "all", so "all", "level" and unset all give false.
        /// </summary>
        protected override bool getIsCachingForLevel(EnumTagCachingMode cachingMode) {
            bool res = false;
            var range = this._Range;
            
            if (string.IsNullOrEmpty(range)) {
                range = "all";
            }

            if (range.ToLower() == "category") {
                res = true;
            }
            
            return res;
        }
        #endregion

    }


    /// <summary>
    /// Final class that represents a GetUserSelectionCount tag.
    /// This tag is used count of news, acccessories and so on. It returns a number.
    /// If selected by type, all the parameters set to tag value override the system settings.  
    /// Omitted parameters are taken from srvar system settings of certain selection.  
    /// </summary>
    public class GetUserSelectionCount : InShopBaseTagProvider {
        // declaration of parameters
    
        //Configuration of Topsales ... type, range, count, level, ordering, order, old
        string _Config = String.Empty;
        /// <summary>
        /// Same field scheme as UserSelection, but this tag has no ReadConfig. Unset fields stay
        /// null or empty and are passed on exactly as set on the tag.
        /// </summary>
        object _SaleRange = null;
        /// <summary>
        /// _Restrictions is extra here compared with UserSelection and defaults to empty.
        /// </summary>
        string _Type = String.Empty
             , _Range = String.Empty
             , _Restrictions = String.Empty
             , _Ordering
             ;
        /// <summary>
        /// Null means the attribute was not given; the getters turn null into an empty string.
        /// </summary>
        object _LevelID = null
             , _Random = null
             , _MaxOld = null
             , _WithPicture = null
             , _ShowHidden = null
             , _ShowAGHidden = null
             , _MaxCount = null;
        /// <summary>
        /// Nullable so that an unset direction differs from false. The Descending getter reports
        /// null as false.
        /// </summary>
        bool? _Descending;
        /// <summary>
        /// Holds the ProducerID attribute exactly as given.
        /// </summary>
        object _ProducerID;

        /// <summary>display Config</summary>
        [Bindable(true)]
        public string Config { get { return _Config; } set { _Config = value; } }

        /// <summary>
        /// No config default applies here, so an unset SaleRange reads as an empty string.
        /// </summary>
        [Bindable(true)]
        public string SaleRange { get { return Convert.ToString(_SaleRange); } set { _SaleRange = value; } }

        /// <summary>the type of current UserSelection products</summary>
        [Bindable(true)]
        [ParsingType(ParseType.Automatic)]
        public string Type { get { return _Type; } set { _Type = value; } }

        /// <summary>the range of current UserSelection products: all, level or category(in case of subcollection)</summary>
        [Bindable(true)]
        [ParsingType(ParseType.Automatic)]
        public string Range { get { return _Range; } set { _Range = value; } }

        /// <summary>
        /// Also marked as data category, unlike the UserSelection properties.
        /// </summary>
        [Bindable(true)]
        [Category("Data"),
        ParsingType(ParseType.Automatic)]
        public string Restrictions { get { return _Restrictions; } set { _Restrictions = value; } }

        /// <summary>
        /// Plain attribute with no logic in this class.
        /// </summary>
        public string RestrictionOperator { get; set; }

        /// <summary>
        /// Stored as given in _LevelID.
        /// </summary>
        [Bindable(true)]
        [ParsingType(ParseType.Automatic)]
        public string Level { get { return Convert.ToString(_LevelID); } set { _LevelID = value; } }

        /// <summary>
        /// Stays null when unset, and this class never resolves "inherited".
        /// </summary>
        [Bindable(true)]
        [ParsingType(ParseType.Automatic)]
        public string Ordering { get { return _Ordering; } set { _Ordering = value; } }

        /// <summary>
        /// Only the tag sets this; unset reads as false.
        /// </summary>
        [Bindable(true)]
        [ParsingType(ParseType.Automatic)]
        public bool Descending { get { return _Descending ?? false; } set { _Descending = value; } }

        /// <summary>
        /// Returned through Convert.ToString, so unset gives an empty string.
        /// </summary>
        [Bindable(true)]
        [ParsingType(ParseType.Automatic)]
        public string ProducerID { get { return Convert.ToString(_ProducerID); } set { _ProducerID = value; } }

        /// <summary>
        /// Stored as given, with no config default.
        /// </summary>
        [Bindable(true)]
        [ParsingType(ParseType.Automatic)]
        public string Random { get { return Convert.ToString(_Random); } set { _Random = value; } }

        /// <summary>
        /// An auto-property that only this tag has. It is passed on as set.
        /// </summary>
        [Bindable(true)]
        [ParsingType(ParseType.Automatic)]
        public string MaxCountForRandomBase { get; set; }

        /// <summary>
        /// Unset reads as an empty string rather than 0.
        /// </summary>
        [Bindable(true)]
        [ParsingType(ParseType.Automatic)]
        public string MaxOld { get { return Convert.ToString( _MaxOld); } set { _MaxOld = value; } }

        /// <summary>
        /// Unset reads as an empty string rather than False.
        /// </summary>
        [Bindable(true)]
        [ParsingType(ParseType.Automatic)]
        public string WithPicture { get { return Convert.ToString(_WithPicture); } set { _WithPicture = value; } }

        /// <summary>
        /// Stored and returned as given.
        /// </summary>
        [Bindable(true)]
        [ParsingType(ParseType.Automatic)]
        public string ShowHidden { get { return Convert.ToString(_ShowHidden); } set { _ShowHidden = value; } }

        /// <summary>
        /// Stored and returned as given.
        /// </summary>
        [Bindable(true)]
        [ParsingType(ParseType.Automatic)]
        public string ShowAGHidden { get { return Convert.ToString(_ShowAGHidden); } set { _ShowAGHidden = value; } }

        /// <summary>
        /// The parsed number is not stored anywhere, so only the raw value in _MaxCount remains.
        /// </summary>
        [Bindable(true)]
        [ParsingType(ParseType.Automatic)]
        public string MaxCount { get { return Convert.ToString(_MaxCount); } set { _MaxCount = value; int max; if (int.TryParse(_MaxCount.ToString(), out max)) { } } }

    }

    /// <summary>
    /// Final class that represents a NewTopList tag.
    /// </summary>
    [ToolboxData("<{0}:NewTopList runat=server></{0}:NewProductList>")]
    public class NewTopList : UserSelection { }

    /// <summary>
    /// Final class that represents a ActionTopList tag.
    /// </summary>
    [ToolboxData("<{0}:ActionTopList runat=server></{0}:ActionTopList>")]
    public class ActionTopList : UserSelection { }

    /// <summary>
    /// Final class that represents a SaleTopList tag.
    /// </summary>
    [ToolboxData("<{0}:SaleTopList runat=server></{0}:SaleTopList>")]
    public class SaleTopList : UserSelection { }

    /// <summary>
    /// Final class that represents a AllComponentGroupList tag.
    /// </summary> 
    [ToolboxData("<{0}:AllComponentGroupList runat=server></{0}:GroupsList>")]
    public class AllComponentGroupList : InshopBaseSubCollectionProvider {
        
        /// <override-doc path="doc/doc[@for='CollectionInShopTag.CollectionItem'!]"/>
        public override string CollectionItem { get { return "ComponentInGroupSelect;GetComponentGroup"; } }
        /// <override-doc path="doc/doc[@for='CollectionInShopTag.CollectionAction'!]"/>
        public override string CollectionAction { get { return ""; } }

    }

    /// <summary>
    /// Final class that represents a SelectedComponentGroupList tag.
    /// </summary> 
    [ToolboxData("<{0}:SelectedComponentGroupList runat=server></{0}:GroupsList>")]
    public class SelectedComponentGroupList : InshopBaseSubCollectionProvider {
        
        /// <override-doc path="doc/doc[@for='CollectionInShopTag.CollectionItem'!]"/>
        public override string CollectionItem { get { return "ComponentInGroupSelect;GetComponentGroup"; } }
        /// <override-doc path="doc/doc[@for='CollectionInShopTag.CollectionAction'!]"/>
        public override string CollectionAction { get { return ""; } }

    }

    /// <summary>
    /// Final class that represents a GetComponentGroup tag.
    /// </summary> 
    [ToolboxData("<{0}:GetComponentGroup runat=server />")]
    public class GetComponentGroup : InshopBaseCollectionItemProvider { 
        /// <inheritdocs cref="GetComponentGroup.ParentCollectionType"/>
        public override string ParentCollectionType { get { return base.ParentCollectionType; } set { base.ParentCollectionType = value; } }
    }

    /// <summary>
    /// Renders a drop-down for one component group. The options come from the table returned by
    /// DoProcessTag for this tag's type name.
    /// </summary>
    [ToolboxData("<{0}:ComponentInGroupSelect runat=server />")]
    public class ComponentInGroupSelect : InshopCollectionItemCompositeProvider {

        #region SurroundStrings - notparseable attributes
        /// <summary>
        /// Not parseable, and short.MinValue until a value is set.
        /// </summary>
        [Bindable(true), Category("Appearance"), NotParseable(true)]
        public short ForcedMode {get { return _ForcedMode; } set { _ForcedMode = value; } }
        /// <summary>
        /// Also starts at short.MinValue.
        /// </summary>
        [Bindable(true), Category("Appearance"), NotParseable(true)]
        public short ForcedListStyle {get { return _ForcedListStyle; } set { _ForcedListStyle = value; } }
        #endregion

        /// <summary>
        /// Returns null until a non-empty value has been set; afterwards it returns "True" or
        /// "False".
        /// </summary>
        public string ShowCatalogueNumber {get {
                if(_ShowCatalogueNumber.HasValue) return _ShowCatalogueNumber.Value.ToString();
                else return null;
            } 
            set { 
                // Empty or null input is ignored and the previous value is kept. For example,
                // setting "" after "true" still reads as True. Other text goes through
                // XmlFormatter.Parse and must yield a bool.
                if(!string.IsNullOrEmpty(value)) _ShowCatalogueNumber = (bool)XmlFormatter.Parse(value, typeof(bool));
            }
        }
        /// <summary>
        /// Plain string attributes kept in private fields.
        /// </summary>
        public string PriceType { get { return _PriceType; } set { _PriceType = value; } }
        public string PriceView { get { return _PriceView; } set { _PriceView = value; } }
        
        /// <summary>
        /// Plain auto-property with no logic here.
        /// </summary>
        public string Ordering { get; set; }

        /// <override-doc path="doc/doc[@for='AbstractBaseTag.CreateChildControls'!]"/>
        protected override void CreateChildControls() {
            InshopSelectTable table = null;
            InshopSelectProvider SelectCtrl = null;

            try {
                // Name is set to a fixed tag expression before the call, so the parameters
                // collected from this tag include it. The same Name later becomes the select's
                // name and ID.
                Name = "group_shop:GetComponentGroup(Property=ComponentGroup.IDComponentGroup)";
                // A result that is not an InshopSelectTable throws here and is handled by the
                // catch like any other failure.
                table = (InshopSelectTable)DoProcessTag(GetType().Name, SM.GetTagParams(this));
            }
            catch(Exception e) {
                // Errors are recorded on SM instead of propagating, so the page still renders
                // without the select.
                SM.SetLastError(e);
            }

            // With no table, no select control is created, and only the base children are built.
            if(table!=null) {
                SelectCtrl = new InshopSelectProvider();

                // The select ignores posted data and view state, so its selection always comes
                // from table.SelIndex.
                SelectCtrl.PostedDataDisabled = true;
                SelectCtrl.EnableViewState = false; // NENI potreba, public void SelectInputTag zabezpeci znovunastaveni hodnoty SelectedIndex

                SelectCtrl.Table = table;
                // The table's own SelIndex decides the initially selected option.
                SelectCtrl.SelectedIndex = table.SelIndex;
                SelectCtrl.Name = Name;
            }

            if(SelectCtrl != null) {
                SelectCtrl.ID = Name;
                this.Controls.Add(SelectCtrl);
            }
            // Called last, so the base runs after the select has been added to Controls.
            base.CreateChildControls();
        }

        /// <summary>
        /// short.MinValue is the starting value of both forced settings.
        /// </summary>
        private short _ForcedMode = short.MinValue;
        private short _ForcedListStyle = short.MinValue;

        /// <summary>
        /// Null means ShowCatalogueNumber was never given a non-empty value.
        /// </summary>
        private bool? _ShowCatalogueNumber = null;
        private string _PriceType = null;
        private string _PriceView = null;

    }

    /// <summary>
    /// Final class that represents a LevelList tag.
    /// </summary> 
    [ToolboxData("<{0}:LevelList runat=server></{0}:LevelList>")]
    public class LevelList : InshopBaseSubCollectionProvider, IPropertyListProvider {
        /// <summary>
        /// Kept as raw strings; this class does not parse them.
        /// </summary>
        private string _IDRootLevel, _LevelType, _MaxCount;

        /// <override-doc path="doc/doc[@for='CollectionInShopTag.CollectionItem'!]"/>
        public override string CollectionItem { get { return "GetLevel"; } }
        /// <override-doc path="doc/doc[@for='CollectionInShopTag.CollectionAction'!]"/>
        public override string CollectionAction { get { return "DoChangeLevel"; } }

        /// <property-doc path="doc/doc[@for='SubList.Restrictions'!]" inherited="true"/>
        [Bindable(true), Category("Data"), DisplayName("IDRootLevel"), ParsingType(ParseType.Automatic)]
        public string Restrictions { get { return _Restrictions; } set { _Restrictions = value; } }
        /// <summary>
        /// Plain attribute with no logic here.
        /// </summary>
        public string RestrictionOperator { get; set; }
        /// <property-doc path="doc/doc[@for='SubList.OrderType'!]" inherited="true"/>
        public string OrderingType { get { return _OrderingType; } set { _OrderingType = value; } }

        /// <property-doc path="doc/doc[@for='SubList.IDRootLevel'!]" inherited="true"/>
        [Bindable(true), Category("Data"), DisplayName("IDRootLevel"), ParsingType(ParseType.Automatic)]
        public string RootLevel { get { return _IDRootLevel; } set { _IDRootLevel = value; } }

        /// <property-doc path="doc/doc[@for='SubList.LevelType'!]" inherited="true"/>
        [Bindable(true), Category("Data"), NotParseable(true)]
        public string LevelType { get { return _LevelType; } set { _LevelType = value; } }

        /// <property-doc path="doc/doc[@for='SubList.MaxCount'!]" inherited="true"/>
        [Bindable(true), Category("Data"), ParsingType(ParseType.Automatic)]
        public string MaxCount { get { return _MaxCount; } set { _MaxCount = value; } }

        /// <property-doc path="doc/doc[@for='SubList.IncludeEmpty'!]" inherited="true"/>
        [Bindable(true), Category("Data"), ParsingType(ParseType.Automatic)]
        public string IncludeEmpty { get { return _IncludeEmpty; } set { _IncludeEmpty = value; } }

        /// <property-doc path="doc/doc[@for='SubList.IncludeHidden'!]" inherited="true"/>
        [Bindable(true), Category("Data"), ParsingType(ParseType.Automatic)]
        public string IncludeHidden { get { return _IncludeHidden; } set { _IncludeHidden = value; } }

        /// <property-doc path="doc/doc[@for='SubList.IncludeSelected'!]" inherited="true"/>
        [Bindable(true), Category("Data"), ParsingType(ParseType.Automatic)]
        public string IncludeSelected { get { return _IncludeSelected; } set { _IncludeSelected = value; } }

        /// <summary>
        /// Uses the same "GetLevel" identity as CollectionItem, so collection identity follows the
        /// level item tag.
        /// </summary>
        protected override string GetCollectionIdentity() {
            return SM.GetCollectionIdentity("GetLevel");
        }

        /// <summary>
        /// Implicit values for some attributes.
        /// </summary>
        private string _Restrictions = string.Empty, _OrderingType = "byclient", _IncludeEmpty = "false", _IncludeHidden = "false", _IncludeSelected = "true";

        #region caching
        /// <summary>
        /// Null means "use the class default". Otherwise "1", "true" or "auto" in any case select a
        /// caching mode, and any other text disables caching.
        /// </summary>
        public string CachingEnabled { get; set; }

        /// <summary>
        /// Static and separate from UserSelection's default, so each class reads its own app
        /// setting once.
        /// </summary>
        static EnumTagCachingMode? _defaultTagCachingMode;

        /// <summary>
        /// Maps the attribute to a caching mode in the same way as UserSelection.
        /// </summary>
        protected override EnumTagCachingMode getTagCachingMode() {

            if(CachingEnabled == null) {
                // Computed once on first use and reused by all LevelList instances.
                if(!_defaultTagCachingMode.HasValue)
                    _defaultTagCachingMode = evalDefaultTagCachingMode();

                return _defaultTagCachingMode.Value;
            }
            else if(CachingEnabled == "1" || CachingEnabled.ToLower() == "true") {
                return EnumTagCachingMode.tcmCache;
            }
            else if(CachingEnabled.ToLower() == "auto") {
                return EnumTagCachingMode.tcmAuto;
            }
            else {
                return EnumTagCachingMode.tcmNeverCache;
            }
        }

        /// <summary>
        /// Checks "LevelList.DefaultCachingMode" before the shared CollectionTag key. Unparseable
        /// or missing text gives tcmCache.
        /// </summary>
        private EnumTagCachingMode evalDefaultTagCachingMode() {
            var val = System.Web.Configuration.WebConfigurationManager.AppSettings["LevelList.DefaultCachingMode"];
            if(string.IsNullOrEmpty(val))
                val = System.Web.Configuration.WebConfigurationManager.AppSettings["CollectionTag.DefaultCachingMode"];

            if(!string.IsNullOrEmpty(val)) {
                if(val.ToLower() == "auto")
                    return EnumTagCachingMode.tcmAuto;

                EnumTagCachingMode mde = EnumTagCachingMode.tcmCache;
                // Case-sensitive name or numeric text.
                if(Enum.TryParse<EnumTagCachingMode>(val, out mde)) {
                    return mde;
                }
            }

            return EnumTagCachingMode.tcmCache;
        }

        /// <summary>
        /// Supplies the context that allows caching only when a nested level list option is
        /// present.
        /// </summary>
        protected override CollectionTagCachingContext createTagCachingContext() {
            return new LevelListTagCachingContext();
        }
        #endregion
    }

    /// <summary>
    /// Final class that represents a FoundLevels tag.
    /// </summary> 
    public class FoundLevels : InShopBaseCollectionTagProvider, IPropertyListProvider {
        /// <summary>
        /// Raw text of the RootLevel attribute, not parsed here.
        /// </summary>
        private string _IDRootLevel;

        /// <override-doc path="doc/doc[@for='CollectionInShopTag.CollectionItem'!]"/>
        public override string CollectionItem { get { return "GetLevel"; } }

        /// <property-doc path="doc/doc[@for='SubList.IDRootLevel'!]" inherited="true"/>
        [Bindable(true), Category("Data"), DisplayName("IDRootLevel"), ParsingType(ParseType.Automatic)]
        public string RootLevel { get { return _IDRootLevel; } set { _IDRootLevel = value; } }

        /// <property-doc path="doc/doc[@for='SubList.MaxCount'!]" inherited="true"/>
        [ParsingType(ParseType.Automatic)]
        public string MaxCount { get; set; }

        /// <summary>
        /// Plain auto-property passed on as set.
        /// </summary>
        [ParsingType(ParseType.Automatic)]
        public string Deep { get; set; }
    }

    /// <summary>
    /// Final class that represents a FoundLevelsCount tag.
    /// </summary> 
    public class FoundLevelsCount : InShopBaseTagProvider {
        /// <summary>
        /// Raw text of the RootLevel attribute.
        /// </summary>
        private string _IDRootLevel;

        /// <property-doc path="doc/doc[@for='SubList.IDRootLevel'!]" inherited="true"/>
        [Bindable(true), Category("Data"), DisplayName("IDRootLevel"), ParsingType(ParseType.Automatic)]
        public string RootLevel { get { return _IDRootLevel; } set { _IDRootLevel = value; } }

        /// <property-doc path="doc/doc[@for='SubList.MaxCount'!]" inherited="true"/>
        [ParsingType(ParseType.Automatic)]
        public string MaxCount { get; set; }

        /// <summary>
        /// Plain auto-property with no logic here.
        /// </summary>
        [ParsingType(ParseType.Automatic)]
        public string Deep { get; set; }

    }


    /// <summary>
    /// Final class that represents a LevelListCount tag.
    /// </summary> 
    public class LevelListCount : InShopBaseTagProvider {
        /// <summary>
        /// Same attribute set and defaults as LevelList, but for a tag that returns a number.
        /// </summary>
        private string _IDRootLevel, _LevelType, _MaxCount;

        /// <property-doc path="doc/doc[@for='SubList.Restrictions'!]" inherited="true"/>
        [Bindable(true), Category("Data"), DisplayName("Restrictions"), ParsingType(ParseType.Automatic)]
        public string Restrictions { get { return _Restrictions; } set { _Restrictions = value; } }
        /// <summary>
        /// Plain attribute with no logic here.
        /// </summary>
        public string RestrictionOperator { get; set; }
        /// <property-doc path="doc/doc[@for='SubList.OrderType'!]" inherited="true"/>
        public string OrderingType { get { return _OrderingType; } set { _OrderingType = value; } }

        /// <property-doc path="doc/doc[@for='SubList.IDRootLevel'!]" inherited="true"/>
        [Bindable(true), Category("Data"), DisplayName("IDRootLevel"), ParsingType(ParseType.Automatic)]
        public string RootLevel { get { return _IDRootLevel; } set { _IDRootLevel = value; } }

        /// <property-doc path="doc/doc[@for='SubList.LevelType'!]" inherited="true"/>
        [Bindable(true), Category("Data"), NotParseable(true)]
        public string LevelType { get { return _LevelType; } set { _LevelType = value; } }

        /// <property-doc path="doc/doc[@for='SubList.MaxCount'!]" inherited="true"/>
        [Bindable(true), Category("Data"), ParsingType(ParseType.Automatic)]
        public string MaxCount { get { return _MaxCount; } set { _MaxCount = value; } }

        /// <property-doc path="doc/doc[@for='SubList.IncludeEmpty'!]" inherited="true"/>
        [Bindable(true), Category("Data"), ParsingType(ParseType.Automatic)]
        public string IncludeEmpty { get { return _IncludeEmpty; } set { _IncludeEmpty = value; } }

        /// <property-doc path="doc/doc[@for='SubList.IncludeHidden'!]" inherited="true"/>
        [Bindable(true), Category("Data"), ParsingType(ParseType.Automatic)]
        public string IncludeHidden { get { return _IncludeHidden; } set { _IncludeHidden = value; } }

        /// <property-doc path="doc/doc[@for='SubList.IncludeSelected'!]" inherited="true"/>
        [Bindable(true), Category("Data"), ParsingType(ParseType.Automatic)]
        public string IncludeSelected { get { return _IncludeSelected; } set { _IncludeSelected = value; } }

        /// <summary>
        /// Implicit values for some attributes.
        /// </summary>
        private string _Restrictions = string.Empty, _OrderingType = "byclient", _IncludeEmpty = "false", _IncludeHidden = "false", _IncludeSelected = "true";
    }

    /// <summary>
    /// Allows caching only once a levellist or levelbasictree option has been set through this
    /// context, and then only if the base context also allows it.
    /// </summary>
    internal class LevelListTagCachingContext : CollectionTagCachingContext {

        public override void SetTagCachingOption(string tagName, ITagCachingOption value) {
            // The base call comes first, so every option is still recorded whatever the tag name.
            base.SetTagCachingOption(tagName, value);

            // The name test ignores case. For example, "LevelList" sets the flag, while "GetLevel"
            // does not.
            if(!isInnerList && (tagName.ToLower() == "levellist" || tagName.ToLower() == "levelbasictree"))
                isInnerList = true;
        }

        public override bool IsCachingPossible {
            get {
                // Stays false until a matching option arrives, even if the base would allow
                // caching.
                return isInnerList && base.IsCachingPossible;
            }
        }

        /// <summary>
        /// Never reset once set, so one matching option enables caching for the rest of this
        /// context's life.
        /// </summary>
        bool isInnerList = false;
    }
}
