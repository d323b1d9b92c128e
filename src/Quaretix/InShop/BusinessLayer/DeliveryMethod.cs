/*
 * Represents one delivery method of the shop as a persisted business object. Its scalar settings
 * live in _Attributes, its texts in a LanguageDependant, and its child collections (postage and
 * packing intervals, forbidden countries, payment combos, merchant attributes) are created only
 * when first read. On save, the language texts are written first, then the method's own row, then
 * every loaded child collection. Around that state sit the shop-side rules: interval management
 * with overlap checks, postage pricing by the configured interval basis, the free-postage
 * threshold, product-kind bitmask checks, payment and country availability, and cached merchant
 * attribute lookups.
 */
using System.Collections.Generic;
using System.Data.SqlClient;
using System;
using System.Data;
using Quaretix.InShop.MicroCore;
using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.Misc.Exceptions;
using Quaretix.InShop.Modules.PriceModule;
using Quaretix.InShop.Misc.General;

namespace Quaretix.InShop.BusinessLayer
{
  /// <summary>
  /// Each exchange-marked property below follows one pattern: the getter calls CheckAttributes with
  /// its own name before reading _Attributes, and the setter passes the current field by ref to
  /// SetAttrribute and stores what it returns.
  /// </summary>
  public class DeliveryMethod : ISObjectBase
  {

    #region Consts

    /// <summary>
    /// Possible results of GetMethodState. Disabled means UsageEnabled is false.
    /// ForbiddenForAllCounttry means every shop-enabled country is in the forbidden list.
    /// PaymentsNotSuported means no linked payment method has usage enabled. Enabled means all
    /// three checks passed.
    /// </summary>
    public enum EnumDeliveryMethodUsing
    {
      Enabled,
      Disabled,
      ForbiddenForAllCounttry,
      PaymentsNotSuported
    }

    #endregion // Consts

    #region Privates

    /// <summary>
    /// Cached related objects for the four ID attributes below. Each one is filled on its first
    /// read through GetPropertyValue and replaced by SetProperty, which also writes the matching ID
    /// into _Attributes.
    /// </summary>
    VATRate _PostageVATRate;

    VATRate _PackingVATRate;

    Currency _PostageCurrency;

    Currency _PackingCurrency;

    /// <summary>
    /// Owner of the per-language texts. New objects create it eagerly; otherwise it is loaded
    /// lazily from IDLanguageDependant. SaveAttrs always writes it before this method's row.
    /// </summary>
    LanguageDependant _LanguageDependant;

    DeliveryMethodPostLumpPriceToCountryCollection _DeliveryMethodPostLumpPriceToCountries;

    /// <summary>
    /// The child collections stay null until their property is first read. SaveAttrs and
    /// GetPropertiesState skip null ones, so children that were never touched are neither loaded
    /// nor written.
    /// </summary>
    PaymentDeliveryComboCollection _PaymentDeliveryCombos;

    PostageIntervalCollection _PostageIntervals;

    OrderDeliveryMethodCollection _OrderDeliveryMethods;

    PackingIntervalCollection _PackingIntervals;

    CountryForbiddenDeliveryMethodCollection _CountryForbiddenDeliveryMethods;

    DeliveryMethodForcedAttrsCollection _DeliveryMethodForcedAttrs;

    DeliveryMethodMerchantAttrsCollection _DeliveryMethodMerchantAttrs;

    /// <summary>
    /// This field is static, so once GetPrimaryKeyLabelLower has computed the label, every
    /// DeliveryMethod instance shares that one cached value.
    /// </summary>
    static String _primaryKeyLabelLower;

    static IDeliveryMethodHelper _DeliveryMethodHelper;

    /// <summary>
    /// Holds the persisted scalar values; the base class reaches them through the Attributes
    /// override.
    /// </summary>
    private Quaretix.InShop.MicroCore.Orders.DeliveryMethodAttributes _Attributes = new Quaretix.InShop.MicroCore.Orders.DeliveryMethodAttributes();
    /// <summary>
    /// Single-entry cache for GetLanguageAttrs. The start value int.MinValue makes the first call
    /// with a real language ID do the lookup.
    /// </summary>
    private int _LangID = int.MinValue;
    private LanguageAttrs _LanguageAttrs = null;
    /// <summary>
    /// Default-language texts, used by Name and Description as the fallback when the selected
    /// language has none; built on demand by SetDefLangAttrs.
    /// </summary>
    private LanguageAttrs _DefaultLangAttrs = null;

    /// <summary>
    /// Free-postage threshold filled by CalculateMinFreePrice. Once the flag below is true, null
    /// here means no interval gives free postage. Nothing in this class resets the flag, so the
    /// value is computed once per instance.
    /// </summary>
    Quaretix.InShop.Modules.PriceModule.CalcPrice _MinPostageFreePrice = null;

    bool _MinPostageFreePriceCalculated = false;

    /// <summary>
    /// Lazy caches for single merchant attributes read straight from the database; null means not
    /// queried yet, or that the method had no positive ID when asked.
    /// </summary>
    String _DeliveryRestrictions = null;

    String _TrackingUrl = null;

    String _HeurekaCartDescription = null;

    String _HeurekaCartName = null;

    /// <summary>
    /// Case-insensitive merge of merchant and forced attributes, built once by AllDeliveryAttrs and
    /// kept in step by SetMerchantValue.
    /// </summary>
    Dictionary<string, string> _AllDeliveryAttrs = null;

    #endregion //Privates

    #region Constructors
    /// <summary>
    /// Konstruktor pro DeliveryMethod - ISObjectBase
    /// </summary>
    /// <param name="inBusinessCore">BusinessCore pro korektni pristup k metodam a parametrum</param>
    public DeliveryMethod(BusinessCore inBusinessCore, int PrimaryKey)

    : base(inBusinessCore, PrimaryKey) { }

    /// <summary>
    /// Konstruktor objektu DeliveryMethod s vyuzitim unikatniho identifikatoru a nest identifikatoru.
    /// </summary>
    /// <param name="inBusinessCore">BusinessCore pro korektni pristup k metodam a parametrum</param>
    /// <param name="inExternalID">String, textovy identifikator</param>
    /// <param name="NestID">Hodnota nest identifikatoru</param>
    /// <param name="InvokeErrorOnMissing">Zavola se, pokud objekt nebude nalezen nevyvola se vyjimka</param>
    public DeliveryMethod(BusinessCore inBusinessCore, String inExternalID, int NestID,
    bool InvokeErrorOnMissing)
      : base(((int)ISObjectTypeEnum.DELIVERYMETHOD), inBusinessCore, inExternalID, NestID, InvokeErrorOnMissing)
    {
      // When the base lookup by external ID and nest leaves the object in INSERTED state, a fresh
      // LanguageDependant is made so that SaveAttrs writes it and copies its ID before this row is
      // saved.
      if (_SaveState == EnumSaveState.INSERTED) _LanguageDependant = new LanguageDependant(inBusinessCore);
    }

    /// <summary>
    /// Konstruktor pro DeliveryMethod - vyuziti v obchode
    /// </summary>
    /// <param name="inBusinessCore">BusinessCore</param>
    /// <param name="Data">ObjectData</param>
    /// <param name="Property">Property name</param>
    public DeliveryMethod(BusinessCore inBusinessCore, ObjectData Data, string Property)
    : base(inBusinessCore, Data, Property)
    {
    }

    /// <summary>
    /// Konstruktor p[ro novy DeliveryMethod
    /// </summary>
    /// <param name="inBusinessCore"></param>
    public DeliveryMethod(BusinessCore inBusinessCore)
      : base((int)ISObjectTypeEnum.DELIVERYMETHOD, inBusinessCore)
    {
      // A brand-new method always gets its own LanguageDependant, so texts can be added before the
      // first save.
      _LanguageDependant = new LanguageDependant(inBusinessCore);
    }

    #endregion //Constructors

    #region Properties

    /// <summary>
    /// Read without CheckAttributes. The merchant-attribute text lookups below use it and run a
    /// query only when it is greater than zero.
    /// </summary>
    public int IDDeliveryMethod
    {
      get { return _Attributes.IDDeliveryMethod; }
    }

    [ExchangeAttrs(true)]
    public bool UsageEnabled
    {
      get
      {
        CheckAttributes("UsageEnabled");
        return _Attributes.UsageEnabled;
      }
      set
      {
        _Attributes.UsageEnabled = SetAttrribute(ref
      _Attributes.UsageEnabled, value);
      }
    }

    [ExchangeAttrs(true)]
    public bool MustSetPostageAndPackingPrices
    {
      get
      {
        CheckAttributes("MustSetPostageAndPackingPrices");
        return _Attributes.MustSetPostageAndPackingPrices;
      }
      set
      {
        _Attributes.MustSetPostageAndPackingPrices = SetAttrribute(ref
                _Attributes.MustSetPostageAndPackingPrices, value);
      }
    }

    [ExchangeAttrs(true)]
    public bool AlwaysUsePostageLumpPrice
    {
      get
      {
        CheckAttributes("AlwaysUsePostageLumpPrice");
        return _Attributes.AlwaysUsePostageLumpPrice;
      }
      set
      {
        _Attributes.AlwaysUsePostageLumpPrice = SetAttrribute(ref
                _Attributes.AlwaysUsePostageLumpPrice, value);
      }
    }



    /// <summary>
    /// Compared against the EnumPostageIntervalsBy constants. GetPostagePrice treats an unknown
    /// value as price without VAT, while CalculateMinFreePrice finds no free threshold for it.
    /// </summary>
    [ExchangeAttrs(true)]
    public short PostageIntervalsBy
    {
      get
      {
        CheckAttributes("PostageIntervalsBy");
        return _Attributes.PostageIntervalsBy;
      }
      set
      {
        _Attributes.PostageIntervalsBy = SetAttrribute(ref
                _Attributes.PostageIntervalsBy, value);
      }
    }

    [ExchangeAttrs(true)]
    public double MaxWeight
    {
      get
      {
        CheckAttributes("MaxWeight");
        return _Attributes.MaxWeight;
      }
      set
      {
        _Attributes.MaxWeight = SetAttrribute(ref
                _Attributes.MaxWeight, value);
      }
    }

    [ExchangeAttrs(true)]
    public double PackingLumpPrice
    {
      get
      {
        CheckAttributes("PackingLumpPrice");
        return _Attributes.PackingLumpPrice;
      }
      set
      {
        _Attributes.PackingLumpPrice = SetAttrribute(ref
                _Attributes.PackingLumpPrice, value);
      }
    }

    /// <summary>
    /// Bitmask of allowed account types, read by IsEnabledForAccountType; 0 allows every type.
    /// </summary>
    [ExchangeAttrs(true)]
    public short AccountType
    {
      get
      {
        CheckAttributes("AccountType");
        return _Attributes.AccountType;
      }
      set
      {
        _Attributes.AccountType = SetAttrribute(ref
                _Attributes.AccountType, value);
      }
    }

    [ExchangeAttrs(true)]
    public short DeliveryType
    {
      get
      {
        CheckAttributes("DeliveryType");
        return _Attributes.DeliveryType;
      }
      set
      {
        _Attributes.DeliveryType = SetAttrribute(ref
                _Attributes.DeliveryType, value);
      }
    }

    [ExchangeAttrs(true)]
    public int Ordering
    {
      get
      {
        CheckAttributes("Ordering");
        return _Attributes.Ordering;
      }
      set
      {
        _Attributes.Ordering = SetAttrribute(ref
                _Attributes.Ordering, value);
      }
    }

    /// <summary>
    /// identifikator pouziti dopravy s druhy produktu
    /// </summary>
    [ExchangeAttrs(true)]
    public short UsageWithProductKinds
    {
      // Mapped through MyEnum.AsEnum in IsEnabledForProductKinds; a value outside the enum falls
      // back to FOROTHERKINDS_ENABLEDWITHELECTRONICGOODS.
      get
      {
        CheckAttributes("UsageWithProductKinds");
        return _Attributes.UsageWithProductKinds;
      }
      set
      {
        _Attributes.UsageWithProductKinds = SetAttrribute(ref
                _Attributes.UsageWithProductKinds, value);
      }
    }

    /// <summary>
    /// Bitmask v intu o max 32 hodnotach pro jednotlive druhy produktu (EnumProductKind).
    /// </summary>
    [ExchangeAttrs(true)]
    public int AllowedForProductKinds
    {
      // Bit n set means product kind n is allowed (see GetIsProductKindInField); 0 or int.MinValue
      // means no kind is restricted.
      get
      {
        CheckAttributes("AllowedForProductKinds");
        return _Attributes.AllowedForProductKinds;
      }
      set
      {
        _Attributes.AllowedForProductKinds = SetAttrribute(ref
                _Attributes.AllowedForProductKinds, value);
      }
    }

    /// <summary>
    /// Mod pouziti dopravy pro jednotlive typy. Je mozne smichat typy elektronika a sluzba.
    /// </summary>
    [ExchangeAttrs(true)]
    public short AllowedForProductKindsMode
    {
      // Read in the special product-kind check; a value outside the enum counts as
      // ALLOWEDWHENEXISTS.
      get
      {
        CheckAttributes("AllowedForProductKindsMode");
        return _Attributes.AllowedForProductKindsMode;
      }
      set
      {
        _Attributes.AllowedForProductKindsMode = SetAttrribute(ref
                _Attributes.AllowedForProductKindsMode, value);
      }
    }

    /// <summary>
    /// Bitmask v intu o max 32 hodnotach pro jednotlive druhy produktu (EnumProductKind),
    /// </summary>
    [ExchangeAttrs(true)]
    public int DisabledForProductKinds
    {
      // Bit n set means product kind n is disabled; 0 or int.MinValue means nothing is disabled.
      get
      {
        CheckAttributes("DisabledForProductKinds");
        return _Attributes.DisabledForProductKinds;
      }
      set
      {
        _Attributes.DisabledForProductKinds = SetAttrribute(ref
                _Attributes.DisabledForProductKinds, value);
      }
    }

    [ExchangeAttrs(true)]
    public short DisabledForProductKindsMode
    {
      // Read in the special product-kind check; a value outside the enum counts as
      // DISABLEDWHENALONE.
      get
      {
        CheckAttributes("DisabledForProductKindsAllowOther");
        return _Attributes.DisabledForProductKindsMode;
      }
      set
      {
        _Attributes.DisabledForProductKindsMode = SetAttrribute(ref
                _Attributes.DisabledForProductKindsMode, value);
      }
    }


    [ExchangeAttrs(true)]
    public double PackingLumpPriceWithVAT
    {
      get
      {
        CheckAttributes("PackingLumpPriceWithVAT");
        return _Attributes.PackingLumpPriceWithVAT;
      }
      set
      {
        _Attributes.PackingLumpPriceWithVAT = SetAttrribute(ref
                _Attributes.PackingLumpPriceWithVAT, value);
      }
    }

    [ExchangeAttrs(true)]
    public bool AlwaysUsePackingLumpPrice
    {
      get
      {
        CheckAttributes("AlwaysUsePackingLumpPrice");
        return _Attributes.AlwaysUsePackingLumpPrice;
      }
      set
      {
        _Attributes.AlwaysUsePackingLumpPrice = SetAttrribute(ref
                _Attributes.AlwaysUsePackingLumpPrice, value);
      }
    }

    [ExchangeAttrs(true)]
    public bool PostageByParcels
    {
      get
      {
        CheckAttributes("PostageByParcels");
        return _Attributes.PostageByParcels;
      }
      set
      {
        _Attributes.PostageByParcels = SetAttrribute(ref
                _Attributes.PostageByParcels, value);
      }
    }

    [ExchangeAttrs(true)]
    public short PackingIntervalsBy
    {
      get
      {
        CheckAttributes("PackingIntervalsBy");
        return _Attributes.PackingIntervalsBy;
      }
      set
      {
        _Attributes.PackingIntervalsBy = SetAttrribute(ref
                _Attributes.PackingIntervalsBy, value);
      }
    }

    /// <summary>
    /// These ID attributes are read-only here; they change only through the setters of the
    /// related-object properties below.
    /// </summary>
    public int IDPackingVATRate
    {
      get
      {
        CheckAttributes("IDPackingVATRate");
        return _Attributes.IDPackingVATRate;
      }
    }

    public int IDPostageVATRate
    {
      get
      {
        CheckAttributes("IDPostageVATRate");
        return _Attributes.IDPostageVATRate;
      }
    }

    public int IDPostageCurrency
    {
      get
      {
        CheckAttributes("IDPostageCurrency");
        return _Attributes.IDPostageCurrency;
      }
    }

    public int IDPackingCurrency
    {
      get
      {
        CheckAttributes("IDPackingCurrency");
        return _Attributes.IDPackingCurrency;
      }
    }

    public int IDLanguageDependant
    {
      get
      {
        CheckAttributes("IDLanguageDependant");
        return _Attributes.IDLanguageDependant;
      }
    }

    [ExchangeAttrs(true)]
    public VATRate PostageVATRate
    {
      get
      {
        // GetPropertyValue gets the cached object or loads it by ID, and the result is stored back
        // so the next read reuses it.
        return _PostageVATRate = GetPropertyValue("PostageVATRate", _PostageVATRate, this.IDPostageVATRate);
      }
      set
      {
        // Assigning null stores int.MinValue as the ID, the value this class treats as "not set"
        // elsewhere.
        _PostageVATRate = SetProperty(_PostageVATRate, value, ref this._Attributes.IDPostageVATRate, (value != null) ? value.IDVATRate : int.MinValue);
      }
    }

    [ExchangeAttrs(true)]
    public VATRate PackingVATRate
    {
      get
      {
        return _PackingVATRate = GetPropertyValue("PackingVATRate", _PackingVATRate, this.IDPackingVATRate);
      }
      set
      {
        _PackingVATRate = SetProperty(_PackingVATRate, value, ref this._Attributes.IDPackingVATRate, (value != null) ? value.IDVATRate : int.MinValue);
      }
    }

    [ExchangeAttrs(true)]
    public Currency PostageCurrency
    {
      get
      {
        return _PostageCurrency = GetPropertyValue("PostageCurrency", _PostageCurrency, this.IDPostageCurrency);
      }
      set
      {
        _PostageCurrency = SetProperty(_PostageCurrency, value, ref this._Attributes.IDPostageCurrency, (value != null) ? value.IDCurrency : int.MinValue);
      }
    }

    [ExchangeAttrs(true)]
    public Currency PackingCurrency
    {
      get
      {
        return _PackingCurrency = GetPropertyValue("PackingCurrency", _PackingCurrency, this.IDPackingCurrency);
      }
      set
      {
        _PackingCurrency = SetProperty(_PackingCurrency, value, ref this._Attributes.IDPackingCurrency, (value != null) ? value.IDCurrency : int.MinValue);
      }
    }

    /// <summary>
    /// There is no setter, so the object comes only from the constructors or from loading by
    /// IDLanguageDependant.
    /// </summary>
    public LanguageDependant LanguageDependant
    {
      get
      {
        return _LanguageDependant = GetPropertyValue("LanguageDependant", _LanguageDependant, this.IDLanguageDependant);
      }
    }

    private DeliveryMethodPostLumpPriceToCountryCollection related_DeliveryMethodPostLumpPriceToCountries
    {
      get
      {
        return _DeliveryMethodPostLumpPriceToCountries;
      }
      set
      {
        _DeliveryMethodPostLumpPriceToCountries = value;
      }
    }

    /// <summary>
    /// Created on first access as the delivery-specific combo collection, owned by this method.
    /// </summary>
    [ExchangeAttrs(true, "DeliveryMethod")]
    public PaymentDeliveryComboCollection PaymentDeliveryCombos
    {
      get
      {
        if (_PaymentDeliveryCombos == null)
          _PaymentDeliveryCombos = new PaymentDeliveryComboCollectionForDelivery(_BusinessCore, "PaymentDeliveryComos", this);
        return _PaymentDeliveryCombos;
      }
    }

    [ExchangeAttrs(true, "DeliveryMethod")]
    public PostageIntervalCollection PostageIntervals
    {
      get
      {
        if (_PostageIntervals == null)
          _PostageIntervals = new PostageIntervalCollection(_BusinessCore, "PostageIntervals", this);
        return _PostageIntervals;
      }
    }


    [ExchangeAttrs(true, "DeliveryMethod")]
    public PackingIntervalCollection PackingIntervals
    {
      get
      {
        if (_PackingIntervals == null)
          _PackingIntervals = new PackingIntervalCollection(_BusinessCore, "PackingInterval", this);
        return _PackingIntervals;
      }
    }

    /// <summary>
    /// Created on first access, owned by this method; AddForbiddenCountry and GetMethodState work
    /// through it.
    /// </summary>
    [ExchangeAttrs(true, "DeliveryMethod")]
    public CountryForbiddenDeliveryMethodCollection CountryForbiddenDeliveryMethods
    {
      get
      {
        if (_CountryForbiddenDeliveryMethods == null)
          _CountryForbiddenDeliveryMethods =
          new CountryForbiddenDeliveryMethodCollectionForDelivery(_BusinessCore, "CountryForbiddenDeliveryMethods", this);
        return _CountryForbiddenDeliveryMethods;
      }
    }




    /// <summary>
    /// Metoda vytvori novy interval pro postovne, cenu a cenu s dani.
    /// </summary>
    /// <param name="minValue">Spodni hranice intervalu</param>
    /// <param name="maxValue">Horni hranice intervalu</param>
    /// <returns></returns>
    public PostageInterval AddNewPostageInterval(double minValue, double maxValue)
    {
      //kontrola hodnot
      if (minValue > maxValue)
        throw new EInValidIntervalValues();
      //cyklus pro prochazeni existujicich intervalu
      for (int i = 0; i < this.PostageIntervals.Count; i++)
      {
        //cyklus je odkazovan objektem tmp
        PostageInterval tmp = this.PostageIntervals[i];
        // An existing interval passes only if it lies wholly below minValue or wholly above
        // maxValue, so shared endpoints count as overlap. Example: existing [0,10] with new
        // [10,20] throws, because 10 < 10 is false; new [11,20] is accepted.
        if (!(tmp.Minimum < minValue && tmp.Maximum < minValue) &&
            !(tmp.Minimum > maxValue && tmp.Maximum > maxValue))
          throw new EInValidIntervalValues();
      }
      //- zadna z podminek se nesplnila muzu intervalz pridat.
      //vytvorim PostageInterval.
      PostageInterval p = new PostageInterval(this._BusinessCore);
      // Bounds are set only after all checks pass, so a rejected call leaves the collection
      // unchanged.
      p.Minimum = minValue;
      p.Maximum = maxValue;
      p.DeliveryMethod = this;
      // Reading PostageIntervals here creates the collection if the loop above found it empty and
      // unloaded.
      this.PostageIntervals.Add(p);
      return p;
    }

    /// <summary>
    /// Runs the same bounds and overlap checks as the overload above, but does not set
    /// DeliveryMethod on the interval; the caller must link it, for example through
    /// CreateNewPostageInterval.
    /// </summary>
    public void AddNewPostageInterval(PostageInterval postageInterval)
    {
      //kontrola hodnot
      if (postageInterval.Minimum > postageInterval.Maximum)
      {
        Exception ex = new EInValidIntervalValues();                
        throw ex;
      }
      //cyklus pro prochazeni existujicich intervalu
      for (int i = 0; i < this.PostageIntervals.Count; i++)
      {
        //cyklus je odkazovan objektem tmp
        PostageInterval tmp = this.PostageIntervals[i];
        if (!(tmp.Minimum < postageInterval.Minimum && tmp.Maximum < postageInterval.Minimum) &&
            !(tmp.Minimum > postageInterval.Maximum && tmp.Maximum > postageInterval.Maximum))
        {
          Exception ex = new EInValidIntervalValues();                 
          throw ex;
        }
      }
      //- zadna z podminek se nesplnila muzu intervalz pridat.

      this.PostageIntervals.Add(postageInterval);
    }

    /// <summary>
    /// Metoda vytvori novy interval pro postovne.
    /// </summary>

    public PostageInterval CreateNewPostageInterval()
    {     
        // The interval is linked to this method but not added to PostageIntervals; pass it to
        // AddNewPostageInterval(PostageInterval) to add it with the overlap check.
        PostageInterval p = new PostageInterval(this._BusinessCore);
        p.DeliveryMethod = this;      
      return p;
    }
    
    /// <summary>
    /// Metoda vytvori novy interval pro baleni.
    /// </summary>
    /// <returns></returns>
    public PackingInterval CreateNewPackingInterval()
    {           
     

      // Linked but not added; AddNewPackingInterval(PackingInterval) adds it with the overlap
      // check.
      PackingInterval p = new PackingInterval(this._BusinessCore);  
      p.DeliveryMethod = this;     
      return p;
    }

    /// <summary>
    /// Adds the interval at once with its default bounds and no overlap check, so overlap must be
    /// avoided by whoever sets the bounds later.
    /// </summary>
    public PostageInterval AddNewPostageInterval()
    {
      //vytvorim PostageInterval.
      PostageInterval p = new PostageInterval(this._BusinessCore);
      p.DeliveryMethod = this;     
      PostageIntervals.Add(p);
      return p;
    }



    /// <summary>
    /// Metoda vytvori novy interval pro baleni.
    /// </summary>
    /// <param name="minValue">Spodni hranice intervalu</param>
    /// <param name="maxValue">Horni hranice intervalu</param>
    /// <returns></returns>
    public PackingInterval AddNewPackingInterval(double minValue, double maxValue)
    {
      //kontrola hodnot
      if (minValue > maxValue)
        throw new EInValidIntervalValues();
      //cyklus pro prochazeni existujicich intervalu
      for (int i = 0; i < this.PackingIntervals.Count; i++)
      {
        //cyklus je odkazovan objektem tmp
        PackingInterval tmp = this.PackingIntervals[i];
        // Same overlap rule as for postage: touching endpoints are rejected. Only packing
        // intervals are compared.
        if (!(tmp.Minimum < minValue && tmp.Maximum < minValue) &&
            !(tmp.Minimum > maxValue && tmp.Maximum > maxValue))
          throw new EInValidIntervalValues();
      }
      //- zadna z podminek se nesplnila muzu intervalz pridat.
      //vytvorim PackingInterval.
      PackingInterval p = new PackingInterval(this._BusinessCore);
      p.Minimum = minValue;
      p.Maximum = maxValue;
      p.DeliveryMethod = this;

      PackingIntervals.Add(p);
      return p;
    }

    /// <summary>
    /// Does not set DeliveryMethod on the interval; the caller must link it before saving.
    /// </summary>
    public void AddNewPackingInterval(PackingInterval packingInterval)
    {
      //kontrola hodnot
      if (packingInterval.Minimum > packingInterval.Maximum)
      {
        Exception ex = new EInValidIntervalValues();
        throw ex;
      }
      //cyklus pro prochazeni existujicich intervalu
      for (int i = 0; i < this.PackingIntervals.Count; i++)
      {
        //cyklus je odkazovan objektem tmp
        PackingInterval tmp = this.PackingIntervals[i];
        if (!(tmp.Minimum < packingInterval.Minimum && tmp.Maximum < packingInterval.Minimum) &&
            !(tmp.Minimum > packingInterval.Maximum && tmp.Maximum > packingInterval.Maximum))
        {
          Exception ex = new EInValidIntervalValues();
          throw ex;
        }
      }
      //- zadna z podminek se nesplnila muzu intervalz pridat.

      this.PackingIntervals.Add(packingInterval);
    }

    /// <summary>
    /// Adds an unbounded interval with no overlap check.
    /// </summary>
    public PackingInterval AddNewPackingInterval()
    {      
      //vytvorim PackingInterval.
      PackingInterval p = new PackingInterval(this._BusinessCore);
      p.DeliveryMethod = this;     
      PackingIntervals.Add(p);
      return p;
    }
    #endregion //Properties

    /// <summary>
    /// The base class reads and writes the persisted values through this.
    /// </summary>
    protected override BaseAttributes Attributes
    {
      get { return _Attributes; }
    }

    protected override BaseModule Get_Module()
    {
      return _BusinessCore.MicroCore.Users.Subjects.Address;
    }

    /// <summary>
    /// Rekurentni ukladani Id
    /// </summary>
    /// <param Name="CheckVersion"></param>
    protected override void SaveAttrs(bool CheckVersion)
    {
      //pokud je zalozen LanguageDependant, ulozi se tady
      if (_LanguageDependant != null)
      {
        // The language texts are saved before anything else, so that on insert their new ID
        // exists.
        _LanguageDependant.Save(CheckVersion);

        // On insert the new text ID is copied into the attributes before base.SaveAttrs writes
        // this row, so the row is stored with the link.
        if (_SaveState == EnumSaveState.INSERTED)
          _Attributes.IDLanguageDependant = _LanguageDependant.IDLanguageDependant;
      }

      // Child collections are written only after this method's own row, and only the ones that
      // were loaded.
      base.SaveAttrs(CheckVersion);

      if (_CountryForbiddenDeliveryMethods != null)
        _CountryForbiddenDeliveryMethods.SaveCollection(CheckVersion);

      if (_PackingIntervals != null)
        _PackingIntervals.SaveCollection(CheckVersion);

      if (_PostageIntervals != null)
        _PostageIntervals.SaveCollection(CheckVersion);

      if (_PaymentDeliveryCombos != null)
        _PaymentDeliveryCombos.SaveCollection(CheckVersion);

      if (_DeliveryMethodMerchantAttrs != null)
        _DeliveryMethodMerchantAttrs.SaveCollection(CheckVersion);
    }


    /// <summary>
    /// Starts from the base state and asks each loaded sub-object and collection to write its save
    /// infos. Every call runs, with no short-circuit, so all infos are written, and any result
    /// other than UNCHANGED makes the whole state CHANGED.
    /// </summary>
    protected override EnumSaveState GetPropertiesState()
    {
      //zavolat base.GetPropertiesState()
      EnumSaveState State = base.GetPropertiesState();

      //Zjistim jestli se "LanguageDependant" zmenil.
      State = (WriteSinglePropertyToSaveInfos(_LanguageDependant, "LanguageDependant") == EnumSaveState.UNCHANGED
                ? State : EnumSaveState.CHANGED);

      //zjistit locale property
      State = (WriteCollectionToSaveInfos(_CountryForbiddenDeliveryMethods, "CountryForbiddenDeliveryMethods") ==
                            EnumSaveState.UNCHANGED ? State : EnumSaveState.CHANGED);

      //zjistit locale property
      State = (WriteCollectionToSaveInfos(_PackingIntervals, "PackingIntervals") == EnumSaveState.UNCHANGED
                            ? State : EnumSaveState.CHANGED);

      //zjistit locale property
      State = (WriteCollectionToSaveInfos(_PostageIntervals, "PostageIntervals") == EnumSaveState.UNCHANGED
                            ? State : EnumSaveState.CHANGED);

      //zjistit locale property
      State = (WriteCollectionToSaveInfos(_PaymentDeliveryCombos, "PaymentDeliveryCombos") == EnumSaveState.UNCHANGED
                            ? State : EnumSaveState.CHANGED);

      // Forced attributes are not tracked here, only merchant attributes.
      State = (WriteCollectionToSaveInfos(_DeliveryMethodMerchantAttrs, "DeliveryMethodMerchantAttrs") == EnumSaveState.UNCHANGED
             ? State : EnumSaveState.CHANGED);

      //vratit working
      return State;
    }


    protected override String GetPrimaryKeyLabelLower()
    {
      // Once the shared static cache is filled, the base method is not called again for any
      // instance.
      if (!String.IsNullOrEmpty(_primaryKeyLabelLower)) return _primaryKeyLabelLower;
      else
      {
        _primaryKeyLabelLower = base.GetPrimaryKeyLabelLower();
        return _primaryKeyLabelLower;
      }
    }

    /// <summary>
    /// Passes through to the LanguageDependant, loading it on first use.
    /// </summary>
    [ExchangeAttrs(true, "LanguageDependant", "LanguageDependant")]
    public LanguageAttrsCollection LanguageAttrs
    {
      get { return this.LanguageDependant.LanguageAttrs; }
    }

    public LanguageAttrs SelectedLangAttrs
    {
      get { return this.LanguageDependant.SelectedLangAttrs; }
    }

    public String Name
    {
      get
      {
        // Texts come from the selected language first, then from the default language, and null
        // when neither exists.
        if (SelectedLangAttrs != null)
          return SelectedLangAttrs.Name;
        else if (DefaultLangAttrs != null)
          return DefaultLangAttrs.Name;
        else
          return null;
      }
      set
      {
        // The setter first creates texts for the active language when none are selected, then
        // writes into the selected ones.
        if (SelectedLangAttrs == null)
          AddLanguageAttrs(_BusinessCore.ActiveLanguage);
        SelectedLangAttrs.Name = value;
      }
    }

    public String Description
    {
      get
      {
        if (SelectedLangAttrs != null)
          return SelectedLangAttrs.Description;
        else if (DefaultLangAttrs != null)
          return DefaultLangAttrs.Description;
        else
          return null;
      }
      set
      {
        if (SelectedLangAttrs == null)
          AddLanguageAttrs(_BusinessCore.ActiveLanguage);
        SelectedLangAttrs.Description = value;
      }
    }

    public LanguageAttrs AddLanguageAttrs(Language Language)
    {
      // Returns the existing entry for the same language ID, so the same language is never added
      // twice.
      for (int i = 0; i < this.LanguageAttrs.Count; i++)
      {

        if (this.LanguageAttrs[i].IDLanguage == Language.IDLanguage)
          return this.LanguageAttrs[i];
      }
      LanguageAttrs l = new LanguageAttrs(this._BusinessCore, this.LanguageDependant, Language, true);
      this.LanguageAttrs.Add(l);
      return l;
    }


    public CountryForbiddenDeliveryMethod AddForbiddenCountry(Country Country)
    {
      // Returns the existing entry when the country is already forbidden, so repeated calls add
      // nothing.
      for (int i = 0; i < CountryForbiddenDeliveryMethods.Count; i++)
      {
        if (Country.Compare(CountryForbiddenDeliveryMethods[i].Country))
          return CountryForbiddenDeliveryMethods[i];
      }
      CountryForbiddenDeliveryMethod fdm = new CountryForbiddenDeliveryMethod(_BusinessCore, Country, this, true);
      CountryForbiddenDeliveryMethods.Add(fdm);
      return fdm;
    }

    public void RemoveForbiddenCountry(Country Country)
    {
      // Removes the first entry that matches the country and returns at once.
      for (int i = 0; i < CountryForbiddenDeliveryMethods.Count; i++)
      {
        if (Country.Compare(CountryForbiddenDeliveryMethods[i].Country))
        {
          CountryForbiddenDeliveryMethods.Remove(i);
          return;
        }
      }
      // When no entry matches, the country is added and the collection saved, then searched and
      // removed again. EdbItmNotExists is thrown only if that second search finds nothing.
      AddForbiddenCountry(Country);
      CountryForbiddenDeliveryMethods.SaveCollection();
      for (int i = 0; i < CountryForbiddenDeliveryMethods.Count; i++)
      {
        if (Country.Compare(CountryForbiddenDeliveryMethods[i].Country))
        {
          CountryForbiddenDeliveryMethods.Remove(i);
          return;
        }
      }
      throw new EdbItmNotExists();
    }

    public PaymentDeliveryCombo AddPaymentMethod(PaymentMethod Payment)
    {
      // Adding is idempotent: a payment already linked returns its existing combo.
      for (int i = 0; i < PaymentDeliveryCombos.Count; i++)
      {
        if (Payment.Compare(PaymentDeliveryCombos[i].PaymentMethod))
          return PaymentDeliveryCombos[i];
      }
      PaymentDeliveryCombo pdc = new PaymentDeliveryCombo(_BusinessCore, Payment, this, true);
      PaymentDeliveryCombos.Add(pdc);
      return pdc;
    }

    public void RemovePaymentMethod(PaymentMethod Payment)
    {
      for (int i = 0; i < PaymentDeliveryCombos.Count; i++)
      {
        if (Payment.Compare(PaymentDeliveryCombos[i].PaymentMethod))
        {
          PaymentDeliveryCombos.Remove(i);
          return;
        }
      }
      // Thrown when the payment is not linked to this method.
      throw new EdbItmNotExists();
    }

    public LanguageAttrs GetLanguageAttrs(int IDLanguage)
    {
      // Repeated calls for the same language return the cached result without asking
      // LanguageDependant again.
      if (_LangID == IDLanguage)
        return _LanguageAttrs;
      _LanguageAttrs = LanguageDependant.GetLanguageAttrs(IDLanguage);
      _LangID = IDLanguage;
      return _LanguageAttrs;
    }

    public override void PrefillValues()
    {
      // Prefills only when an active language exists; otherwise the new object starts without
      // texts.
      if (_BusinessCore.ActiveLanguage != null)
        AddLanguageAttrs(_BusinessCore.ActiveLanguage);
    }

    public bool IsPaymentEnabled(PaymentMethod payment)
    {
      bool Enabled = false;
      for (int i = 0; i < this.PaymentDeliveryCombos.Count; i++)
      {
        // Stops at the first combo for this payment and returns that payment method's
        // UsageEnabled; a payment that is not linked gives false.
        if (this.PaymentDeliveryCombos[i].PaymentMethod.PrimaryKey == payment.IDPaymentMethod)
        {
          if (PaymentDeliveryCombos[i].PaymentMethod.UsageEnabled == true)
            Enabled = true;
          break;
        }
      }
      return Enabled;
    }

    public bool IsEnabledForAccountType(EnumAccountType type)
    {
      // A type passes when all of its bits are in AccountType, or when AccountType is 0. Example:
      // AccountType 3 with type 2 gives 2 & 3 = 2, so it is enabled; AccountType 1 with type 2
      // gives 0, so it is not.
      return (((short)type & this.AccountType) == (short)type) || (this.AccountType == 0);
    }

    /// <summary>
    /// The default-name properties pass straight through to the LanguageDependant.
    /// </summary>
    public String DefaultNameDE
    {
      get { return this.LanguageDependant.DefaultNameDE; }
      set { this.LanguageDependant.DefaultNameDE = value; }
    }

    public String DefaultNameEN
    {
      get { return this.LanguageDependant.DefaultNameEN; }
      set { this.LanguageDependant.DefaultNameEN = value; }
    }

    public String DefaultNameCS
    {
      get { return this.LanguageDependant.DefaultNameCS; }
      set { this.LanguageDependant.DefaultNameCS = value; }
    }

    public String DefaultNameSK
    {
      get { return this.LanguageDependant.DefaultNameSK; }
      set { this.LanguageDependant.DefaultNameSK = value; }
    }

    public LanguageAttrs DefaultLangAttrs
    {
      get
      {
        // While the lookup keeps giving null, every read tries again.
        if (_DefaultLangAttrs == null)
          SetDefLangAttrs(_BusinessCore.GetDefaultLanguage());
        return _DefaultLangAttrs;
      }
    }

    /// <summary>
    /// privatni funkce pro nastaveni _DefaultLanguageAttrs, v konstruktoru nelze volat ActiveLanguageProperty
    /// </summary>
    private void SetDefLangAttrs(Language language)
    {
      // A missing default language raises EActiveLanguageNotSet instead of leaving the texts null.
      if (this._BusinessCore.GetDefaultLanguage() != null)
      {
        // The texts are rebuilt only when missing or when they belong to a different language.
        if (_DefaultLangAttrs == null || _DefaultLangAttrs.IDLanguage != language.IDLanguage)
        {
          String Property = GetThisPropertyName();
          // The path of the preloaded default texts inside the object data: an empty own path
          // gives "DefaultLanguageAttrs", and a path X gives "X.DefaultLanguageAttrs".
          Property = Property == String.Empty ? "DefaultLanguageAttrs" : Property + ".DefaultLanguageAttrs";
          // Preloaded object data is used when present; otherwise the texts are loaded for the
          // given language, and a missing or uninserted record leaves null.
          if (this.IsExistsPropertyObjectData(Property))
          {
            try
            {
              _DefaultLangAttrs = new LanguageAttrs(_BusinessCore, this._ObjectData, Property);
            }
            catch (EPrimaryKeyIsNull)
            {
              _DefaultLangAttrs = null;
            }
          }
          else
          {
            try
            {
              _DefaultLangAttrs = new LanguageAttrs(_BusinessCore, this.LanguageDependant, language, false);
            }
            catch (EObjectNotInserted)
            {
              _DefaultLangAttrs = null;
            }
            catch (EdbItmNotExists)
            {
              _DefaultLangAttrs = null;
            }
          }
        }
      }
      else
        throw new EActiveLanguageNotSet();
    }

    public override void CopyLangTexts(Language lang)
    {
      this.LanguageDependant.CopyLangTexts(lang);
    }

    public override bool ExistLangTexts(Language lang)
    {
      return this.LanguageDependant.ExistLangTexts(lang);
    }

    ///<summary>
    ///Vrati stav uziti metody podle Usage, ForbiddenCountrys a PaymentMethods.
    ///</summary>    
    public DeliveryMethod.EnumDeliveryMethodUsing GetMethodState()
    {
      // The checks run in order and the first one that fails decides the result.
      if (!this.UsageEnabled)
        return DeliveryMethod.EnumDeliveryMethodUsing.Disabled;
      //Obchod nebo Admin
      else
      {
        // At least one shop-enabled country must be absent from the forbidden list; an empty
        // country list also gives ForbiddenForAllCounttry.
        CountryCollection Countrys = _BusinessCore.GetEnabledCountries();
        //Jestli je aspon jedna zeme povolena
        bool OneCountryEnabled = false;
        for (int i = 0; i < Countrys.Count; i++)
        {
          if (CountryForbiddenDeliveryMethods.FindByCountryID(Countrys[i].IDCountry) == -1)
          {
            OneCountryEnabled = true;
            break;
          }
        }

        if (OneCountryEnabled == false)
          return DeliveryMethod.EnumDeliveryMethodUsing.ForbiddenForAllCounttry;

        //Jestli je aspon jedna platba povolena
        OneCountryEnabled = false;

        // The same flag is reused here to mean "some linked payment is enabled". With no combos at
        // all the result is PaymentsNotSuported.
        for (int i = 0; i < PaymentDeliveryCombos.Count; i++)
        {
          OneCountryEnabled = false;
          if (PaymentDeliveryCombos[i].PaymentMethod.UsageEnabled)
          {
            OneCountryEnabled = true;
            break;
          }
        }

        if (OneCountryEnabled == false)
          return DeliveryMethod.EnumDeliveryMethodUsing.PaymentsNotSuported;

        return DeliveryMethod.EnumDeliveryMethodUsing.Enabled;
      }
    }

    /// <summary>
    /// Vrati PostageCurrency nebo pokud neni definovane, tak vrati System currency
    /// </summary>       
    private Currency BasicPostageCurrency
    {
      // Falls back to the price module's default currency when no postage currency is set.
      get
      {
        if (PostageCurrency == null)
          return this._BusinessCore.PriceModule.DefaultCurrency;
        else
          return PostageCurrency;
      }
    }

    /// <summary>
    /// Vrati BasicPackingCurrency nebo pokud neni definovane, tak vrati System currency
    /// </summary>
    private Currency BasicPackingCurrency
    {
      get
      {
        if (PackingCurrency == null)
          return this._BusinessCore.PriceModule.DefaultCurrency;
        else
          return PackingCurrency;
      }
    }

    /// <summary>
    /// Vypocita cenu za postovne.
    /// </summary>
    /// <param name="Weight">vaha producktu v kilogramech</param>
    /// <param name="Price">cena produktu bez VAT</param>
    /// <param name="PriceWithVat">cena produktu s VAT</param>  
    /// <param name="PackingCount">mnozstvi produktu v kosiku, pokud je 0 pak packaging je nulovy</param>        
    /// <returns></returns>
    public CalcPrice GetPostagePrice(double Weight, double Price, double PriceWithVat, double PackingCount, Country deliveryCountry)
    {
      // The Floor setting is passed to every interval lookup and parcel calculation below.
      bool floor = _BusinessCore.DeliverySettings.Floor;

      // Rounding at the end uses the price calculation level with primary key 9.
      PriceCalculationLevel priceCalculationLevel = (PriceCalculationLevel)_BusinessCore.PriceModule.PriceCalculationLevels.FindByPrimaryKey(9);
      CountryVATRate VatDelivery = _BusinessCore.PriceModule.ActiveVatCountry.CountryVATRates.FindValueByVATRate(this.IDPostageVATRate);
      // When the active VAT country has no rate for the postage VAT rate ID, a new rate object for
      // that country is used instead.
      if (VatDelivery == null)
        VatDelivery = new CountryVATRate(_BusinessCore, this._BusinessCore.PriceModule.ActiveVatCountry);
      CalcPrice calcP = new CalcPrice(this._BusinessCore, this._BusinessCore.PriceModule.ActiveCurrency, VatDelivery);

      // A package count of 0 returns a zero price in the active currency, with no interval lookup
      // or rounding.
      if (PackingCount == 0)
      {
        calcP.Value = 0;
        calcP.ValueWithVat = 0;
        return calcP;
      }

      CalcPrice price = new CalcPrice(this._BusinessCore, this._BusinessCore.PriceModule.ActiveCurrency, VatDelivery);
      price.Value = Price;
      price.ValueWithVat = PriceWithVat;
      // prepocceny na defaultni menu pro postage     
      price.ExchangeCurrency(BasicPostageCurrency);

      PostageInterval postageInterval = null;

      //Pokud je nastaveno postovne lump sum pak se najde prvni PostageInterval pokud existuje.
      if (AlwaysUsePostageLumpPrice)
      {
        // In lump-price mode the first postage interval is always used, whatever the weight or
        // price; with no intervals the price stays zero.
        if (PostageIntervals.Count > 0)
          postageInterval = PostageIntervals[0];
      }
      else
      {
        //výpočet ceny prepocítané na core Exchange kterou vyžaduje výpočet
        double coef = 1, baseRoot = 1;
        // The basket prices are scaled by the active currency's root rate divided by the postage
        // currency's root rate. Example: postage root rate 1 and active root rate 25 give coef 25,
        // so Price 40 becomes 1000. A rate of 0 or int.MinValue leaves its side at 1. Weight and
        // package count are never scaled.
        if (BasicPostageCurrency.RootCurrencyExchangeRate != int.MinValue && BasicPostageCurrency.RootCurrencyExchangeRate != 0)
          baseRoot = BasicPostageCurrency.RootCurrencyExchangeRate;
        if (this._BusinessCore.PriceModule != null && this._BusinessCore.PriceModule.ActiveCurrency != null
            && this._BusinessCore.PriceModule.ActiveCurrency.RootCurrencyExchangeRate != 0 && this._BusinessCore.PriceModule.ActiveCurrency.RootCurrencyExchangeRate != int.MinValue)
          coef = this._BusinessCore.PriceModule.ActiveCurrency.RootCurrencyExchangeRate / baseRoot;

        double Price_ = Price * coef;
        double PriceWithVat_ = PriceWithVat * coef;

        //výpočet ceny

        switch (PostageIntervalsBy)
        {
          case EnumPostageIntervalsBy.NUMBEROFPACKAGES:
            postageInterval = this.PostageIntervals.FindPostageInterval(PackingCount, floor);
            break;
          case EnumPostageIntervalsBy.PRODUCTPRICEWITHOUTVAT:
            postageInterval = this.PostageIntervals.FindPostageInterval(Price_, floor);
            break;
          case EnumPostageIntervalsBy.PRODUCTPRICEWITHVAT:
            postageInterval = this.PostageIntervals.FindPostageInterval(PriceWithVat_, floor);
            break;
          case EnumPostageIntervalsBy.WEIGHT:
            postageInterval = this.PostageIntervals.FindPostageInterval(Weight, floor);
            break;
          default:
            // An unknown interval basis looks the interval up by the scaled price without VAT.
            postageInterval = this.PostageIntervals.FindPostageInterval(Price_, floor);
            break;
        }
      }

      // When no interval matches, calcP stays zero and only goes through the exchange, VAT and
      // rounding steps.
      if (postageInterval != null)
      {
        // An interval without weight sub-intervals gives its lump price for the delivery country.
        if (postageInterval.WeightIntervals.Count == 0)
        {
          price = postageInterval.GetLumpPrice(VatDelivery, deliveryCountry);
          calcP.Add(price);
        }
        else
        {
          price = postageInterval.CalcPriceForParcel(Weight, VatDelivery, deliveryCountry, floor);
          // A null result, or one with both values int.MinValue, means no parcel price; the
          // interval's plain price for the delivery country is used instead.
          if (price == null || (price.Value == int.MinValue && price.ValueWithVat == int.MinValue))
          {
            price = new CalcPrice(_BusinessCore, BasicPostageCurrency, VatDelivery);

            price.Value = postageInterval.GetPriceForCountry(deliveryCountry.IDCountry);
            price.ValueWithVat = postageInterval.GetPriceWithVatForCountry(deliveryCountry.IDCountry);

            // When the country has neither price, ValueWithVat is set to 0 so the VAT step below
            // can fill in Value.
            if (price.Value == int.MinValue && price.ValueWithVat == int.MinValue) // cena pro zemi neexistuje               
              price.ValueWithVat = 0;

            calcP.Add(price);
          }
          else
            calcP.Add(price);
        }
      }

      //prepocitani ceny na aktivni menu dopravy
      calcP.ExchangeCurrency(this._BusinessCore.PriceModule.ActiveCurrency);
      //dopocitani bez/s DPH
      calcP.CalculatePricesForVat(VatDelivery);
      //zaokrouhleni ceny
      calcP.RoundPrice(_BusinessCore.PriceModule.RoundType, priceCalculationLevel);

      // By now the result is in the active currency, with both values derived for the postage VAT
      // rate and rounded.
      return calcP;
    }


    /// <summary>
    /// Vraci minimalni cenu produktu, od ktere se neplati postovne. Vraci -2147483648 (int.MinValue), pokud se neplati postovne ani na jedno objednani produktu.
    /// </summary>
    public double MinOrderPriceForFreePostage
    {
      get
      {
        // The threshold is computed on first read and then reused by both getters.
        if (!_MinPostageFreePriceCalculated)
        {
          CalculateMinFreePrice();
        }

        // int.MinValue is returned when no free-postage threshold exists.
        if (_MinPostageFreePrice == null)
          return int.MinValue;
        else
          return _MinPostageFreePrice.Value;
      }
    }

    /// <summary>
    /// // Vraci minimalni cenu produktu s DPH, od ktere se neplati postovne. Vraci -2147483648 (int.MinValue), pokud se neplati postovne ani na jedno objednani produktu.    
    /// </summary>
    public double MinOrderPriceWithVatForFreePostage
    {
      get
      {
        if (!_MinPostageFreePriceCalculated)
        {
          CalculateMinFreePrice();
        }

        if (_MinPostageFreePrice == null)
          return int.MinValue;
        else
          return _MinPostageFreePrice.ValueWithVat;
      }
    }

    /// <summary>
    /// Vypocita cenu pro toto nahozeni postovneho. Cena je zavisla od mena a rezimu zaokrouhleni (potreba rate). 
    /// </summary>
    private void CalculateMinFreePrice()
    {
      // Computes the lowest order value with free postage, for the active VAT country rather than
      // a delivery country.
      PostageInterval postageInterval = null;

      PriceCalculationLevel priceCalculationLevel = (PriceCalculationLevel)_BusinessCore.PriceModule.PriceCalculationLevels.FindByPrimaryKey(9);

      CalcPrice price;

      CountryVATRate VatDelivery = _BusinessCore.PriceModule.ActiveVatCountry.CountryVATRates.FindValueByVATRate(this.IDPostageVATRate);
      if (VatDelivery == null)
        VatDelivery = new CountryVATRate(_BusinessCore, this._BusinessCore.PriceModule.ActiveVatCountry);

      // Cleared first, so a result of null means no free tier was found.
      _MinPostageFreePrice = null;

      //Pokud je nastaveno postovne lump sum pak se najde prvni PostageInterval pokud existuje.
      if (AlwaysUsePostageLumpPrice)
      {
        if (PostageIntervals.Count > 0)
        {
          postageInterval = PostageIntervals[0];
          // In lump mode postage is free for every order exactly when the first interval's lump
          // price is zero in both values, and then the threshold is 0.
          price = postageInterval.GetLumpPrice(VatDelivery, this._BusinessCore.PriceModule.ActiveVatCountry);
          price.ExchangeCurrency(_BusinessCore.PriceModule.ActiveCurrency);
          price.CalculatePricesForVat(VatDelivery);

          if (price.Value == 0 && price.ValueWithVat == 0)
          {
            _MinPostageFreePrice = new CalcPrice(_BusinessCore, this._BusinessCore.PriceModule.DefaultCurrency, VatDelivery);
            _MinPostageFreePrice.Value = 0;
            _MinPostageFreePrice.ValueWithVat = 0;
          }
        }
      }
      else
      {
        //jeste zachytim situaci, ze maji nastaveni usage podle intu nebo podle ceny
        switch (PostageIntervalsBy)
        {
          // Only price-based bases have a threshold. Weight and package bases fall to default and
          // leave null.
          case EnumPostageIntervalsBy.PRODUCTPRICEWITHOUTVAT:
          case EnumPostageIntervalsBy.PRODUCTPRICEWITHVAT:
            // Intervals are scanned in collection order, and the first one whose price is zero in
            // both values gives its Minimum as the threshold.
            for (int i = 0; i < PostageIntervals.Count; i++)
            {
              postageInterval = PostageIntervals[i];
              // For an interval with weight sub-intervals, only the first weight interval's price
              // is tested.
              if (!PostageIntervals[i].WeightIntervals.Count.Equals(0))
              {
                price = postageInterval.CalcPriceForFirstWeightInterval(VatDelivery, _BusinessCore.PriceModule.ActiveVatCountry);
                if (price.Value == 0 && price.ValueWithVat == 0)
                {
                  _MinPostageFreePrice = new CalcPrice(_BusinessCore, this._BusinessCore.PriceModule.DefaultCurrency, VatDelivery);

                  // Only one of Value or ValueWithVat is set from Minimum, chosen by the basis;
                  // exchange, VAT calculation and rounding then run on that object.
                  if (PostageIntervalsBy == EnumPostageIntervalsBy.PRODUCTPRICEWITHOUTVAT)
                    _MinPostageFreePrice.Value = postageInterval.Minimum;
                  else
                    _MinPostageFreePrice.ValueWithVat = postageInterval.Minimum;

                  break;
                }
              }
              else
              {
                // An interval without weight sub-intervals is tested by its lump price, converted
                // to the active currency first.
                price = postageInterval.GetLumpPrice(VatDelivery, _BusinessCore.PriceModule.ActiveVatCountry);
                price.ExchangeCurrency(_BusinessCore.PriceModule.ActiveCurrency);
                price.CalculatePricesForVat(VatDelivery);

                if (price.Value == 0 && price.ValueWithVat == 0)
                {
                  _MinPostageFreePrice = new CalcPrice(_BusinessCore, this._BusinessCore.PriceModule.DefaultCurrency, VatDelivery);

                  if (PostageIntervalsBy == EnumPostageIntervalsBy.PRODUCTPRICEWITHOUTVAT)
                    _MinPostageFreePrice.Value = postageInterval.Minimum;
                  else
                    _MinPostageFreePrice.ValueWithVat = postageInterval.Minimum;

                  break;
                }
              }
            }
            break;
          default: break;

        }

      }

      // The threshold is moved from the default currency into the active one, completed for VAT
      // and rounded the same way as GetPostagePrice.
      if (_MinPostageFreePrice != null)
      {
        _MinPostageFreePrice.ExchangeCurrency(_BusinessCore.PriceModule.ActiveCurrency);
        _MinPostageFreePrice.CalculatePricesForVat(VatDelivery);

        _MinPostageFreePrice.RoundPrice(_BusinessCore.PriceModule.RoundType, priceCalculationLevel);
      }
      // The flag is set even when no threshold was found, so the search is not repeated.
      _MinPostageFreePriceCalculated = true;
    }
    /// <summary>
    /// Vrací text, ktery obsahuje dodave podminky pro daný druh dopravy.
    /// </summary>
    /// <returns></returns>
    public String GetDeliveryRestrictions()
    {
      // Reads the 'Restrictions' merchant attribute once and caches it.
      if (_DeliveryRestrictions == null)
      {
        // With no positive ID there is no query; the method returns null and will query on a later
        // call.
        if (this.IDDeliveryMethod > 0)
        {
          String query =
            String.Format("select strValue from DeliveryMethodMerchantAttrs " +
             " WHERE strName='Restrictions' and intIDDeliveryMethod={0}",
             IDDeliveryMethod);
          Object keyRestrictions =
            _BusinessCore.DBEngineMod.ExecuteScalar("GetDeliveryRestrictions", CommandType.Text, query, null);

          // A missing row and a database NULL both become an empty string, so the cache is filled
          // and the query does not repeat.
          if (keyRestrictions != null && !(keyRestrictions == DBNull.Value))
            _DeliveryRestrictions = keyRestrictions.ToString();
          if (_DeliveryRestrictions == null)
            _DeliveryRestrictions = String.Empty;

        }
      }
      return _DeliveryRestrictions;
    }

    /// <summary>
    /// Vrací odkaz na tracking stránky dopravce.
    /// </summary>
    /// <returns></returns>
    public String GetTrackingUrl()
    {
      if (_TrackingUrl == null)
      {
        if (this.IDDeliveryMethod > 0)
        {
          // The attribute name comes from GlobalParams; the caching rules are the same as for the
          // restrictions text.
          String query =
            String.Format("select strValue from DeliveryMethodMerchantAttrs " +
             " WHERE strName='" + GlobalParams.DELIVERY_METHOD_TRACKINGURL_NAME + "' and intIDDeliveryMethod={0}",
             IDDeliveryMethod);
          Object keyObj =
            _BusinessCore.DBEngineMod.ExecuteScalar("GetTrackingUrl", CommandType.Text, query, null);

          if (keyObj != null && !(keyObj == DBNull.Value))
            _TrackingUrl = keyObj.ToString();
          if (_TrackingUrl == null)
            _TrackingUrl = String.Empty;
        }
      }
      return _TrackingUrl;
    }

    /// <summary>
    /// Vrací popis z nastavení dopravy pro Heureka Košík.
    /// </summary>
    /// <returns></returns>
    public String GetHeurekaCartDescription(string defValue)
    {
      // defValue matters only on the first call that queries; later calls return the cached text
      // whatever default they pass.
      if (_HeurekaCartDescription == null)
      {
        if (this.IDDeliveryMethod > 0)
        {
          String query =
            String.Format("select strValue from DeliveryMethodMerchantAttrs " +
             " WHERE strName='HeurekaCartDescription' and intIDDeliveryMethod={0}",
             IDDeliveryMethod);
          Object keyObj =
            _BusinessCore.DBEngineMod.ExecuteScalar("GetHeurekaCartDescription", CommandType.Text, query, null);

          if (keyObj != null && !(keyObj == DBNull.Value))
            _HeurekaCartDescription = keyObj.ToString();
          if (_HeurekaCartDescription == null)
            _HeurekaCartDescription = defValue;
        }
      }
      return _HeurekaCartDescription;
    }

    /// <summary>
    /// Vrací název z nastavení dopravy pro Heureka Košík.
    /// </summary>
    /// <returns></returns>
    public String GetHeurekaCartName()
    {
      // Same caching as the other text lookups; a missing value becomes an empty string.
      if (_HeurekaCartName == null)
      {
        if (this.IDDeliveryMethod > 0)
        {
          String query =
            String.Format("select strValue from DeliveryMethodMerchantAttrs " +
             " WHERE strName='HeurekaCartName' and intIDDeliveryMethod={0}",
             IDDeliveryMethod);
          Object keyObj =
            _BusinessCore.DBEngineMod.ExecuteScalar("GetHeurekaCartName", CommandType.Text, query, null);

          if (keyObj != null && !(keyObj == DBNull.Value))
            _HeurekaCartName = keyObj.ToString();
          if (_HeurekaCartName == null)
            _HeurekaCartName = String.Empty;
        }
      }
      return _HeurekaCartName;
    }

    /// <summary>
    /// Atributy nastavene a obsazene v DeliveryMethodForcedAttrs.
    /// </summary>
    public DeliveryMethodForcedAttrsCollection DeliveryMethodForcedAttrs
    {
      get
      {
        // Forced attributes are created lazily like the other collections, but SaveAttrs does not
        // save them.
        if (_DeliveryMethodForcedAttrs == null)
          _DeliveryMethodForcedAttrs = new DeliveryMethodForcedAttrsCollection(_BusinessCore, "DeliveryMethodForcedAttrs", this);
        return _DeliveryMethodForcedAttrs;
      }
    }

    /// <summary>
    /// Atributy nastavene a obsazene v DeliveryMethodMerchantAttrs.
    /// </summary>
    [ExchangeAttrs(true, "DeliveryMethod")]
    public DeliveryMethodMerchantAttrsCollection DeliveryMethodMerchantAttrs
    {
      get
      {
        // Saved by SaveAttrs and edited through SetMerchantValue and UseAsFallback.
        if (_DeliveryMethodMerchantAttrs == null)
          _DeliveryMethodMerchantAttrs = new DeliveryMethodMerchantAttrsCollection(_BusinessCore, "DeliveryMethodMerchantAttrs", this);
        return _DeliveryMethodMerchantAttrs;
      }
    }

    /// <summary>
    /// Pridani dalsich atributu z podtrid. Zatim nema zadne dalsi.
    /// </summary>
    /// <param name="DeliveryAttrs"></param>
    internal void ReadDeliveryAttrs(ref Dictionary<string, string> DeliveryAttrs)
    { }

    /// <summary>
    /// Nacte vsechny dostupne identifikatory atributu jako (id;value), kde Value muze obsahovat i prazdny string.
    /// Tyto klice se pak automaticky predavaji do platebniho modulu v DeliveryItems.DeliveryAttrs.
    /// </summary>
    public Dictionary<string, string> AllDeliveryAttrs
    {
      get
      {
        if (_AllDeliveryAttrs == null)
        {
          // Keys are compared without regard to case, so differently cased names share one entry.
          _AllDeliveryAttrs = new Dictionary<string, string>(StringComparer.InvariantCultureIgnoreCase);

          // Entries from this hook come first, so merchant or forced attributes with the same name
          // overwrite them.
          ReadDeliveryAttrs(ref _AllDeliveryAttrs);

          for (int i = 0; i < this.DeliveryMethodMerchantAttrs.Count; i++)
          {
            _AllDeliveryAttrs[this.DeliveryMethodMerchantAttrs[i].Name] = this.DeliveryMethodMerchantAttrs[i].Value;
          }

          // Forced attributes are applied last and win over merchant attributes with the same
          // name.
          for (int i = 0; i < this.DeliveryMethodForcedAttrs.Count; i++)
          {
            _AllDeliveryAttrs[this.DeliveryMethodForcedAttrs[i].Name] = this.DeliveryMethodForcedAttrs[i].Value;
          }
        }
        return _AllDeliveryAttrs;
      }
    }

    /// <summary>
    /// Metoda vraci true, pokud obsahuje vsechny skupiny v kolekci productKinds i obsahuje alespon nejakou jinou product Kind
    /// </summary>        
    private bool getContainsOtherProductKinds(EnumProductKind[] productKinds, EnumProductKind[] exceptKinds)
    {
      // Returns true as soon as any kind is not in exceptKinds. Example: [ELECTRONICGOODS,
      // SERVICE] gives false, while adding any other kind gives true; an empty array gives false.
      foreach (EnumProductKind kind in productKinds)
      {
        int index = Array.IndexOf(exceptKinds, kind);
        if (index.Equals(-1))
          return true;
      }
      return false;
    }

    /// <summary>
    /// Na zaklade nastaveni Delivery method vrati pokud je aktualni kosik oproavnen pouzit vybranou dodacku
    /// </summary>
    /// <param name="productKinds">aktualni typy prduktu v kosiku</param>
    /// <returns></returns>
    public bool IsEnabledForProductKinds(EnumProductKind[] productKinds)
    {
      #region Priprava pomocnych promennych

      // For these rules, service counts together with electronic goods.
      bool hasElectronicGoods = Array.IndexOf(productKinds, EnumProductKind.ELECTRONICGOODS) != -1 ||
              Array.IndexOf(productKinds, EnumProductKind.SERVICE) != -1;
      EnumProductKind[] electronicAndService = new EnumProductKind[]{EnumProductKind.ELECTRONICGOODS,EnumProductKind.SERVICE};
      // True when the basket holds any kind other than electronic goods or service.
      bool containsOther = getContainsOtherProductKinds(productKinds, electronicAndService);      

      EnumUsageWithProductKinds usageWithProductKinds = EnumUsageWithProductKinds.FOROTHERKINDS_ENABLEDWITHELECTRONICGOODS;

      #endregion

      usageWithProductKinds= MyEnum.AsEnum<EnumUsageWithProductKinds>(this.UsageWithProductKinds, EnumUsageWithProductKinds.FOROTHERKINDS_ENABLEDWITHELECTRONICGOODS);
      
      switch (usageWithProductKinds)
      {
        // Allowed only for a basket made entirely of electronic goods or services. Example:
        // [SERVICE] gives true, [SERVICE, another kind] gives false.
        case EnumUsageWithProductKinds.FORELECTRONICGOODSONLY:
          if (hasElectronicGoods && !containsOther) //v kosiku jsou pouze produkty z elektrickeho a sluzby
            return true;
          else return false;
        case EnumUsageWithProductKinds.FORALLKINDS:
          return true;
        default:
        // The default case shares this branch: any other kind in the basket allows the method,
        // even alongside electronic goods.
        case EnumUsageWithProductKinds.FOROTHERKINDS_ENABLEDWITHELECTRONICGOODS:
          if (containsOther)
            return true;
          else return false;
        // Needs other kinds and no electronic goods or services at all.
        case EnumUsageWithProductKinds.FOROTHERKINDS_DISABLEDFORELECTRONICGOODS:
          if (containsOther && !hasElectronicGoods)
            return true;
          else return false;
        // Defers to the allowed and disabled bitmasks and their modes.
        case EnumUsageWithProductKinds.SPECIALSETTING:
          return getIsEnabledForProductKindsSpecial(productKinds);
      }
    }

    /// <summary>
    /// Kontroluje, zda je mozne pouzit tento typ dopravy s danymi kosiky v mode special. Metoda predpoklada, ze mode je dan SPECIALSETTING.
    /// </summary>
    /// <param name="productKinds"></param>
    /// <returns></returns>
    private bool getIsEnabledForProductKindsSpecial(EnumProductKind[] productKinds)
    {
      // Each kind is tested against both masks, and four flags record whether any kind fell on
      // each side.
      bool hasEnabled = false; //je tam nejaky druh zbozi ktery je povolen
      bool hasNotEnabled = false; //je tam nejaky druh zbozi ktery neni povolen
      bool hasDisabled = false; //je tam nejaky druh zbozi ktery je zakazan
      bool hasNotDisabled = false; //je tam nejaky druh zbozi ktery neni zakazan


      foreach (EnumProductKind kind in productKinds)
      {
        bool enabled = getIsAllowedProductKind(kind);
        if (enabled)
          hasEnabled = true;
        else
          hasNotEnabled = true;

        bool disabled = getIsDisabledProductKind(kind);
        if (disabled)
          hasDisabled = true;
        else
          hasNotDisabled = true;
      }

      // Out-of-range mode values fall back to DISABLEDWHENALONE and ALLOWEDWHENEXISTS.
      EnumDisabledForProductKindsMode forDisabledMode = MyEnum.AsEnum<EnumDisabledForProductKindsMode>(this.DisabledForProductKindsMode, EnumDisabledForProductKindsMode.DISABLEDWHENALONE);
      EnumAllowedForProductKindsMode forAllowedMode = MyEnum.AsEnum<EnumAllowedForProductKindsMode>(this.AllowedForProductKindsMode, EnumAllowedForProductKindsMode.ALLOWEDWHENEXISTS);

      //musi existovat alespon nejaky povoleny produkt      
      bool result = false;
      // ALLOWEDWHENALONE needs every kind allowed; otherwise one allowed kind is enough. An empty
      // basket is never allowed.
      if (forAllowedMode == EnumAllowedForProductKindsMode.ALLOWEDWHENALONE)
        result = hasEnabled && !hasNotEnabled;
      else
        result = hasEnabled;

      // DISABLEDWHENALONE rejects only when every kind is disabled; the other mode rejects when
      // any kind is disabled. Example: kinds A (disabled) and B (not disabled) pass under
      // DISABLEDWHENALONE and fail under the other mode.
      if (result)
        if (forDisabledMode == EnumDisabledForProductKindsMode.DISABLEDWHENALONE)
          return !hasDisabled || hasNotDisabled;
        else
          return !hasDisabled;

      return result;
    }

    /// <summary>
    /// Vrati true pokud je dane druh produktu povolen na teto metode dopravy
    /// </summary>
    /// <param name="kind"></param>
    /// <returns></returns>
    private bool getIsAllowedProductKind(EnumProductKind kind)
    {
      // An empty or unset mask allows every kind.
      if (this.AllowedForProductKinds == 0 || this.AllowedForProductKinds == int.MinValue)
        return true;

      return GetIsProductKindInField(kind, this.AllowedForProductKinds);
    }

    /// <summary>
    /// Vrati true pokud je dane druh produktu zakazan na teto metode dopravy
    /// </summary>
    /// <param name="kind"></param>
    /// <returns></returns>
    private bool getIsDisabledProductKind(EnumProductKind kind)
    {
      // An empty or unset mask disables no kind.
      if (this.DisabledForProductKinds == 0 || this.DisabledForProductKinds == int.MinValue)
        return false;

      return GetIsProductKindInField(kind, this.DisabledForProductKinds);
    }

    /// <summary>
    /// Metoda vraci pokud je platba pro daty kind povolena/zakazana na zaklade prislusnych flagu
    /// </summary>
    /// <param name="kind">zacni/sluzba/ostatni 2^(EnumProductKind)</param>
    /// <param name="fieldValue">pole  ALLOWEDFORPRODUCTKINDS/DISABLEDFORPRODUCTKINDS</param>
    /// <returns></returns>
    public bool GetIsProductKindInField(EnumProductKind kind, int fieldValue)
    {
      // Kind n maps to bit 1 << n. Example: kind 2 gives 4, and a field of 5 contains it because 5
      // & 4 = 4. C# masks the shift count, so kind 32 would map to bit 0.
      int res = 1 << (int)kind;
      return (fieldValue & res) == res;
    }

    /// <summary>
    /// Metoda nastavi danou product kind do fieldValue
    /// </summary>        
    /// <param name="kind">zacni/sluzba/ostatni 2^(EnumProductKind)</param>
    /// <param name="fieldValue">pole  ALLOWEDFORPRODUCTKINDS/DISABLEDFORPRODUCTKINDS</param>
    /// <returns>nova hodnota ALLOWEDFORPRODUCTKINDS/DISABLEDFORPRODUCTKINDS (po pripojeni 2^kind pomoci OR)</returns>
    public int SetProductKindInField(EnumProductKind kind, int fieldValue)
    {
      // Example: kind 2 added to a field of 1 gives 1 | 4 = 5; setting an existing bit changes
      // nothing.
      int res = 1 << (int)kind;
      return fieldValue | res;      
    }

    /// <summary>
    /// Metoda odebere danou product kind z fieldValue
    /// </summary>        
    /// <param name="kind">zacni/sluzba/ostatni 2^(EnumProductKind)</param>
    /// <param name="fieldValue">pole  ALLOWEDFORPRODUCTKINDS/DISABLEDFORPRODUCTKINDS</param>
    /// <returns>nova hodnota ALLOWEDFORPRODUCTKINDS/DISABLEDFORPRODUCTKINDS</returns>
    public int ResetProductKindInField(EnumProductKind kind, int fieldValue)
    {
      // Example: kind 2 removed from 5 gives 5 & ~4 = 1; removing an absent bit changes nothing.
      int res = 1 << (int)kind;
      return fieldValue & (~res);
    }
    
    /// <summary>
    /// Informuje zda typ dopravy je jakkoliv nastaven na povoleni/zakazani s ohledem na typ produktu
    /// </summary>
    public bool HasDisabledProductKinds
    {
      get
      {
        // FORALLKINDS means no restriction. SPECIALSETTING counts as restricted only when at least
        // one mask is set. Every other mode counts as restricted.
        if (this.UsageWithProductKinds == (short)EnumUsageWithProductKinds.FORALLKINDS)
          return false;
        else if (this.UsageWithProductKinds == (short)EnumUsageWithProductKinds.SPECIALSETTING)
        {
          if ((this.DisabledForProductKinds == 0 || this.DisabledForProductKinds == int.MinValue) &&
            (this.AllowedForProductKinds == 0 || this.AllowedForProductKinds == int.MinValue))
            return false;
          return true;
        }
        return true;
      }
    }

    /// <summary>
    /// Metoda oznamuje, zda jsou predem nacteny vsechny atributy pomoci AllDeliveryAttrs
    /// </summary>
    public bool AllDeliveryAttrsLoaded
    {
      // True once AllDeliveryAttrs has built its cache; SetMerchantValue updates the cache only
      // then.
      get { return _AllDeliveryAttrs != null; }
    }

    public bool hasOnlinePaymentMethods(bool naSplatkyAllowed, Dictionary<int, PaymentMethod> allowedPayments)
    {
      DeliveryMethod currentDola = this;
      for (int k = 0; k < currentDola.PaymentDeliveryCombos.Count; k++)
      {
        PaymentMethod paymentMethod = currentDola.PaymentDeliveryCombos[k].PaymentMethod;
        // Only payments linked to this method and present in allowedPayments, keyed by payment ID,
        // are checked; the first that is an in-advance online payment gives true.
        if (allowedPayments.ContainsKey(paymentMethod.IDPaymentMethod))
        {
          if (paymentMethod.IsInAdvanceOnlinePayment(naSplatkyAllowed))
            return true;
        }
      }
      return false;
    }
    #region Rozsirene ATRIBUTY 2012-07-23

    /// <summary>
    /// Plain per-instance values, kept outside _Attributes and not touched by the save logic.
    /// </summary>
    private double _deliveryPriceForProduct;
    private double _deliveryPriceWithVatForProduct;
    private double _deliveryAndPaymentPriceForProduct;
    private double _deliveryAndPaymentPriceWithVatForProduct;

    public double DeliveryPriceForProduct { get => _deliveryPriceForProduct; set => _deliveryPriceForProduct = value; }
    public double DeliveryPriceWithVatForProduct { get => _deliveryPriceWithVatForProduct; set => _deliveryPriceWithVatForProduct = value; }
    public double DeliveryAndPaymentPriceForProduct { get => _deliveryAndPaymentPriceForProduct; set => _deliveryAndPaymentPriceForProduct = value; }
    public double DeliveryAndPaymentPriceWithVatForProduct { get => _deliveryAndPaymentPriceWithVatForProduct; set => _deliveryAndPaymentPriceWithVatForProduct = value; }

    #endregion //Rozsirene ATRIBUTY 2012-07-23

    public bool UseAsFallback
    {
      get
      {
        // Parsed with a default of false, so a missing or unparsable attribute means no fallback.
        if (DeliveryMethodMerchantAttrs["UseAsFallback"] != null)
          return StaticFunctions.BoolFromString(DeliveryMethodMerchantAttrs["UseAsFallback"].Value, false);
        else return false;
      }
      set
      {
        // Stores the bool's text form, and EmptyAllowed is false, though that text is never empty.
        SetMerchantValue("UseAsFallback", value.ToString(), false);
      }
    }

    /// <summary>
    /// Returns true whenever a matching attribute was found, even when its value did not change, or
    /// when a new one was added.
    /// </summary>
    public bool SetMerchantValue(string id, string value, bool EmptyAllowed)
    {
      bool found = false;
      bool changed = false;
      for (int i = 0; i <= DeliveryMethodMerchantAttrs.Count - 1; i++)
      {
        // Names are matched case-insensitively, and only the first match is handled.
        if (DeliveryMethodMerchantAttrs[i].Name.ToLower().CompareTo(id.ToLower()) == 0)
        {
          found = true;
          if (DeliveryMethodMerchantAttrs[i].Value != value)
          {
            DeliveryMethodMerchantAttrs[i].Value = value;
          }
          // An empty value with EmptyAllowed false removes the attribute instead of storing the
          // empty text.
          if (string.IsNullOrEmpty(value) && !EmptyAllowed)
          {
            DeliveryMethodMerchantAttrs.Remove(i);
          }
          changed = true;
          break;
        }
      }
      // A missing attribute is added only when the value is non-empty or empty values are allowed.
      if ((!found) && (EmptyAllowed || !string.IsNullOrEmpty(value)))
      {
        DeliveryMethodMerchantAttrs dia = new DeliveryMethodMerchantAttrs(_BusinessCore, this);
        dia.Name = id;
        dia.Value = value;
        this.DeliveryMethodMerchantAttrs.Add(dia);
        changed = true;
      }
      // When the merged cache exists, it receives the given value in every case, including after a
      // removal.
      if (AllDeliveryAttrsLoaded)
      {
        if (AllDeliveryAttrs.ContainsKey(id))
          AllDeliveryAttrs[id] = value;
        else AllDeliveryAttrs.Add(id, value);
      }
      return changed;
    }

    /// <summary>
    /// Static, so a single helper is shared by every DeliveryMethod in the process.
    /// </summary>
    public static IDeliveryMethodHelper DeliveryMethodHelper { get => _DeliveryMethodHelper; set => _DeliveryMethodHelper = value; }
  }
}
