/*
 * Stores a customer's request to be notified about one product, kept in a WatchDogAttributes row.
 * WatchDog's properties call CheckAttributes before reading a field and write through
 * SetAttrribute. The related Product, Language and Currency objects are loaded on first read from
 * their id fields and then kept on the instance; setting one of them updates its id field as well.
 * A constructor either loads an existing row (by primary key, by unique id, or by the product and
 * email pair) or uses CreateNew to prepare an unsaved row. The three sent flags record a send date
 * the first time they become true.
 */
using System;
using Quaretix.InShop.BusinessLayer.DynSql;
using Quaretix.InShop.MicroCore;
using Quaretix.InShop.Misc.Exceptions;

namespace Quaretix.InShop.BusinessLayer
{
    /// <summary>
    /// A customer's request to be told about stock or price changes. int.MinValue and the database
    /// null date mean a value is unset.
    /// </summary>
    internal class WatchDogAttributes : BaseAttributes
    {
        public int IDRow = int.MinValue;
        public int IDProduct = int.MinValue;
        public string Email = string.Empty;
        public Guid UniqueID = Guid.Empty;
        public int IDLanguage = int.MinValue;
        public int IDCurrency = int.MinValue;
        public bool SendOnStore = false;
        public bool SendOnPrice = false;
        /// <summary>
        /// The watched price starts as int.MinValue, stored as a double, until a price is set.
        /// </summary>
        public double PriceWithVat = int.MinValue;
        public DateTime AddedOn = Quaretix.InShop.DatabaseLayer.DBEngine.DATETIME_NULL_VALUE;
        public bool IsSentOnStore = false;
        public bool IsSentAlternatives = false;
        public DateTime DateSentOnStore = Quaretix.InShop.DatabaseLayer.DBEngine.DATETIME_NULL_VALUE;
        public DateTime DateSentAlternatives = Quaretix.InShop.DatabaseLayer.DBEngine.DATETIME_NULL_VALUE;
        public bool IsSentOnPrice = false;
        public DateTime DateSentOnPrice = Quaretix.InShop.DatabaseLayer.DBEngine.DATETIME_NULL_VALUE;
        public bool Enabled = false;
        public DateTime ValidTo = Quaretix.InShop.DatabaseLayer.DBEngine.DATETIME_NULL_VALUE;
        public string Domain = string.Empty;
        /// <summary>
        /// ErrCount starts at int.MinValue, not zero, so reading it before any value is set or
        /// loaded returns int.MinValue.
        /// </summary>
        public int ErrCount = int.MinValue;

        #region BaseAttributes Members

        /// <summary>
        /// Both key overrides use IDRow, so the row id is this object's primary key.
        /// </summary>
        public override void SetPrimaryKey(int value)
        {
            IDRow = value;
        }

        public override int GetPrimaryKey()
        {
            return IDRow;
        }

        #endregion
    }

    /// <summary>
    /// A stock or price watch for one email and product; the product and email pair is the lookup
    /// key.
    /// </summary>
    public class WatchDog : BaseBusinessObject
    {
        /// <summary>
        /// _Attributes is replaced by CreateAttributes; the three related-object fields start null
        /// and are filled on first read or by CreateNew.
        /// </summary>
        private WatchDogAttributes _Attributes;
        private Product _Product;
        private Currency _Currency;
        private Language _Language;
		/// <summary>
		/// Static, so the label is shared by every instance in the process once the first call has
		/// filled it.
		/// </summary>
		private static string _primaryKeyLabelLower;

		/// <summary>
		/// Backing field for Condition; it is not part of WatchDogAttributes.
		/// </summary>
		private string condition;

        /// <summary>
        /// Each call gives fresh attributes with all fields at their unset defaults.
        /// </summary>
        protected override void CreateAttributes()
        {
            _Attributes = new WatchDogAttributes();
        }

        protected override BaseAttributes Attributes
        {
            get { return _Attributes; }
        }

        /// <summary>
        /// IDRow has no setter here; it changes only through SetPrimaryKey.
        /// </summary>
        public int IDRow
        {
            get { CheckAttributes("IDRow"); return _Attributes.IDRow; }
        }

        public int IDProduct
        {
            get { CheckAttributes("IDProduct"); return _Attributes.IDProduct; }
            set { _Attributes.IDProduct = SetAttrribute(ref _Attributes.IDProduct, value); }
        }

        /// <summary>
        /// UniqueID is read-only here; the Guid constructor uses it to load a row.
        /// </summary>
        public Guid UniqueID
        {
            get { CheckAttributes("UniqueID"); return _Attributes.UniqueID; }
        }

        public string Email
        {
            get { CheckAttributes("Email"); return _Attributes.Email; }
            set { _Attributes.Email = SetAttrribute(ref _Attributes.Email, value); }
        }

        public string Domain
        {
            get { CheckAttributes("Domain"); return _Attributes.Domain; }
            set { _Attributes.Domain = SetAttrribute(ref _Attributes.Domain, value); }
        }

        public bool SendOnStore
        {
            get { CheckAttributes("SendOnStore"); return _Attributes.SendOnStore; }
            set { _Attributes.SendOnStore = SetAttrribute(ref _Attributes.SendOnStore, value); }
        }

        public bool SendOnPrice
        {
            get { CheckAttributes("SendOnPrice"); return _Attributes.SendOnPrice; }
            set { _Attributes.SendOnPrice = SetAttrribute(ref _Attributes.SendOnPrice, value); }
        }

        public double PriceWithVat
        {
            get { CheckAttributes("PriceWithVat"); return _Attributes.PriceWithVat; }
            set { _Attributes.PriceWithVat = SetAttrribute(ref _Attributes.PriceWithVat, value); }
        }

        public int IDCurrency
        {
            get { CheckAttributes("IDCurrency"); return _Attributes.IDCurrency; }
            set { _Attributes.IDCurrency = SetAttrribute(ref _Attributes.IDCurrency, value); }
        }
		public int IDLanguage
		{
			get { CheckAttributes("IDLanguage"); return _Attributes.IDLanguage; }
			set { _Attributes.IDLanguage = SetAttrribute(ref _Attributes.IDLanguage, value); }
		}

        /// <summary>
        /// The setter finds the currency by code. An unknown code clears the currency and sets
        /// IDCurrency to int.MinValue. The getter throws when no currency is loaded.
        /// </summary>
        public string CurrencyCode
        {
            get
            {
                return Currency.Code;
            }
            set
            {
                // Assigning Currency already updates IDCurrency through SetProperty; the lines
                // below then write the id again through the IDCurrency setter. Currency is read
                // back through its getter, so in feed mode this check goes through the container
                // lookup.
                Currency = _BusinessCore.GetCurrency(value);
                if (Currency != null)
                    IDCurrency = Currency.IDCurrency;
                else
                    IDCurrency = int.MinValue;
            }
        }

        /// <summary>
        /// The send date is set only on the change from false to true; setting true again keeps the
        /// first date.
        /// </summary>
        public bool IsSentOnStore
        {
            get { CheckAttributes("IsSentOnStore"); return _Attributes.IsSentOnStore; }
            set
            {
                CheckAttributes("IsSentOnStore");
                // The old flag is read before SetAttrribute overwrites it; in the other order the
                // change could not be detected. For example, false to true stamps DateSentOnStore;
                // true to true and true to false leave the stored date as it is.
                if (!_Attributes.IsSentOnStore && value)
                    DateSentOnStore = System.DateTime.Now;
                _Attributes.IsSentOnStore = SetAttrribute(ref _Attributes.IsSentOnStore, value);
            }
        }

        /// <summary>
        /// The same rule as IsSentOnStore: only the first change to true sets DateSentOnPrice.
        /// </summary>
        public bool IsSentOnPrice
        {
            get { CheckAttributes("IsSentOnPrice"); return _Attributes.IsSentOnPrice; }
            set
            {
                CheckAttributes("IsSentOnPrice");
                if (!_Attributes.IsSentOnPrice && value)
                    DateSentOnPrice = System.DateTime.Now;
                _Attributes.IsSentOnPrice = SetAttrribute(ref _Attributes.IsSentOnPrice, value);
            }
        }
        /// <summary>
        /// The same rule: only the first change to true sets DateSentAlternatives.
        /// </summary>
        public bool IsSentAlternatives
        {
            get { CheckAttributes("IsSentAlternatives"); return _Attributes.IsSentAlternatives; }
            set
            {
                CheckAttributes("IsSentAlternatives");
                if (!_Attributes.IsSentAlternatives && value)
                    DateSentAlternatives = System.DateTime.Now;
                _Attributes.IsSentAlternatives = SetAttrribute(ref _Attributes.IsSentAlternatives, value);
            }
        }

        /// <summary>
        /// AddedOn has no setter, so it can only come from a loaded row or keep its null-date
        /// default.
        /// </summary>
        public DateTime AddedOn
        {
            get { CheckAttributes("AddedOn"); return _Attributes.AddedOn; }
        }

        public DateTime DateSentOnStore
        {
            get { CheckAttributes("DateSentOnStore"); return _Attributes.DateSentOnStore; }
            set { _Attributes.DateSentOnStore = SetAttrribute(ref _Attributes.DateSentOnStore, value); }
        }

        public DateTime DateSentAlternatives
        {
            get { CheckAttributes("DateSentAlternatives"); return _Attributes.DateSentAlternatives; }
            set { _Attributes.DateSentAlternatives = SetAttrribute(ref _Attributes.DateSentAlternatives, value); }
        }

        public DateTime DateSentOnPrice
        {
            get { CheckAttributes("DateSentOnPrice"); return _Attributes.DateSentOnPrice; }
            set { _Attributes.DateSentOnPrice = SetAttrribute(ref _Attributes.DateSentOnPrice, value); }
        }

        public bool Enabled
        {
            get { CheckAttributes("Enabled"); return _Attributes.Enabled; }
            set { _Attributes.Enabled = SetAttrribute(ref _Attributes.Enabled, value); }
        }

        public DateTime ValidTo
        {
            get { CheckAttributes("ValidTo"); return _Attributes.ValidTo; }
            set { _Attributes.ValidTo = SetAttrribute(ref _Attributes.ValidTo, value); }
        }

        public int ErrCount
        {
            get { CheckAttributes("ErrCount"); return _Attributes.ErrCount; }
            set { _Attributes.ErrCount = SetAttrribute(ref _Attributes.ErrCount, value); }
        }

        public Product Product
        {
            get
            {
                // The result is assigned back to _Product, so the next read passes the cached
                // product to GetPropertyValue.
                return _Product = GetPropertyValue("Product", _Product, IDProduct);
            }
            // The setter is internal, so code outside this assembly cannot replace the product; it
            // can still change IDProduct directly.
            internal set
            {
                _Product = SetProperty(_Product, value, ref _Attributes.IDProduct, value != null ? value.IDProduct : int.MinValue);
            }
        }

        public Language Language
        {
            get
            {
                return _Language = GetPropertyValue("Language", _Language, IDLanguage);
            }
            internal set
            {
                _Language = SetProperty(_Language, value, ref _Attributes.IDLanguage, value != null ? value.IDLanguage : int.MinValue);
            }
        }

        /// <summary>
        /// In feed mode, each currency object is cached in the core container under its id, so one
        /// currency is not loaded once for every watch. A null entry in the cache is loaded again.
        /// </summary>
        [ExchangeAttrs(true)]
        public Currency Currency
        {
            get
            {
                // Outside feed mode the currency is only cached on this instance, as for Product
                // and Language.
                if (_BusinessCore.XmlFeedMode)
                {
                    // The key holds the id as text. For example, IDCurrency 3 gives
                    // "$CURRENCYOBJECT_3", and an unset id gives "$CURRENCYOBJECT_-2147483648", so
                    // all watches without a currency share one entry.
                    string key = "$CURRENCYOBJECT_" + IDCurrency;
                    if (_BusinessCore.Container.ContainsKey(key))
                    {
                        // "as" yields null for an entry that is not a Currency, and that case
                        // falls through to the load below.
                        _Currency = _BusinessCore.Container[key] as Currency;
                        if (_Currency != null)
                            return _Currency;
                    }
                    _Currency = GetPropertyValue("Currency", _Currency, IDCurrency);
                    // The loaded value is stored even when it is null; the check above treats a
                    // null entry as missing.
                    _BusinessCore.Container[key] = _Currency;
                    return _Currency;
                }
                else
                {
                    return _Currency = GetPropertyValue("Currency", _Currency, IDCurrency);
                }
            } 
            internal set
            {
                _Currency = SetProperty(_Currency, value, ref _Attributes.IDCurrency, value != null ? value.IDCurrency : int.MinValue);
            }
        }

        /// <summary>
        /// Sets up only the base object. Subclasses can then fill in the attributes, for example by
        /// calling CreateNew.
        /// </summary>
        protected WatchDog(BusinessCore inBusinessCore)
            : base(inBusinessCore)
        { }

        //loads existing object with a given primary key
        public WatchDog(BusinessCore inBusinessCore, int PrimaryKey)
            : base(inBusinessCore, PrimaryKey)
        {
        }

        public WatchDog(BusinessCore inBusinessCore,
            ObjectData Data, string Property)
            : base(inBusinessCore, Data, Property)
        {
        }

        public WatchDog(BusinessCore inBusinessCore,
            ObjectAttributes objAttrs)
            : base(inBusinessCore, objAttrs)
        {
        }

        public WatchDog(BusinessCore inBusinessCore,
            System.Reflection.PropertyInfo[] propertyInfos,
            BaseBusinessObject[] KeyObjects)
            : base(inBusinessCore, propertyInfos, KeyObjects)
        {
        }

        public WatchDog(BusinessCore inBusinessCore,
            System.Reflection.PropertyInfo[] propertyInfos,
            object[] KeyObjects)
            : base(inBusinessCore, propertyInfos, KeyObjects)
        {
        }

        public WatchDog(BusinessCore inBusinessCore,
            System.Reflection.PropertyInfo[] propertyInfos,
            string[] ExtIDs)
            : base(inBusinessCore, propertyInfos, ExtIDs)
        {
        }

        /// <summary>
        /// Loads the watch by its unique id, for example a link in the notification email.
        /// </summary>
        public WatchDog(BusinessCore inBusinessCore, Guid uid)
            : base(inBusinessCore)
        {
            LoadByGuid(uid);
        }

        //load existing
        public WatchDog(BusinessCore inBusinessCore, int IDProduct, string email)
            : base(inBusinessCore)
        {
            // Ids of zero or less are rejected, so the unset value int.MinValue also throws
            // ENullObject.
            if (IDProduct <= 0 || string.IsNullOrEmpty(email))
                throw new ENullObject();

            // The names are matched by position with KeyObjects: the product id goes with
            // intIDProduct and the email with strEmail.
            string[] propertyNames = { "intIDProduct", "strEmail"};
            object[] KeyObjects = { IDProduct, email };

            // There is no catch here, so any exception from LoadByForeignKeys, including a missing
            // row, reaches the caller.
            LoadByForeignKeys(propertyNames, KeyObjects);

        }
        //new object
        public WatchDog(BusinessCore inBusinessCore, Product inProduct, string Email, Currency inCurrency, Language inLanguage, bool CreateNewIfNotExists): base(inBusinessCore)
        {
            // All four arguments are required, even for a plain lookup, because CreateNew needs
            // the currency and language ids.
            if (inProduct == null || string.IsNullOrEmpty(Email) || inCurrency == null || inLanguage == null)
                throw new ENullObject();

            // A lookup happens only when product, currency and language all have ids. For example,
            // an unsaved product with IDProduct int.MinValue skips the query and goes to CreateNew
            // when CreateNewIfNotExists is true.
            if (inProduct.IDProduct != int.MinValue && !string.IsNullOrEmpty(Email) && inCurrency.IDCurrency != int.MinValue && inLanguage.IDLanguage != int.MinValue)
            {
                string[] propertyNames = { "intIDProduct", "strEmail" };
                object[] KeyObjects = { inProduct.IDProduct, Email };

                try
                {
                    LoadByForeignKeys(propertyNames, KeyObjects);
                }
                catch (EdbItmNotExists)
                {
                    // In ExternalCategoryForProduct a missing row just leaves the object unloaded.
                    // Here "throw;" passes the original not-found exception, with its stack, to
                    // the caller.
                    if (CreateNewIfNotExists)
                        CreateNew(inProduct, Email, inCurrency, inLanguage);
                    else
                        throw;
                }
            }
            else if (CreateNewIfNotExists)
                CreateNew(inProduct, Email, inCurrency, inLanguage);
            else
                throw new EObjectNotInserted();
        }
        
        /// <summary>
        /// Prepares a watch to be inserted; nothing is written until it is saved.
        /// </summary>
        protected void CreateNew(Product inProduct, string Email, Currency inCurrency, Language inLanguage)
        {
            // The cached objects are set directly, so the Product, Currency and Language getters
            // return these instances instead of loading them by id.
            _Language = inLanguage;
            _Currency = inCurrency;
            _Product = inProduct;
            _Attributes.Email = Email;
            _Attributes.IDCurrency = inCurrency.IDCurrency;
            // The ids are copied from the passed objects, so a product, currency or language
            // without an id leaves int.MinValue in its field.
            _Attributes.IDProduct = _Product.IDProduct;
            _Attributes.IDLanguage = _Language.IDLanguage;

            // Fields not set here keep their attribute defaults, so Enabled is false and the dates
            // hold the database null value until they are changed.
            _SaveState = EnumSaveState.INSERTED;

        }

        /// <summary>
        /// Held only in memory on this object and not kept with the attributes.
        /// </summary>
        public string Condition
        {
            get { return condition; }
            set { condition = value; }
        }

        /// <summary>
        /// Works out the label once and reuses it. An empty result is not cached, so it is worked
        /// out again on each call.
        /// </summary>
        protected override string GetPrimaryKeyLabelLower()
        {
            // The cache is a static field, so after one instance fills it, every WatchDog returns
            // the same label without calling the base method.
            if (!string.IsNullOrEmpty(_primaryKeyLabelLower))
                return _primaryKeyLabelLower;
            else
            {
                _primaryKeyLabelLower = base.GetPrimaryKeyLabelLower();
                return _primaryKeyLabelLower;
            }
        }
    }
}
