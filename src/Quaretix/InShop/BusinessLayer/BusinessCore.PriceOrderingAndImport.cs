using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Configuration;
using System.Data;
using System.Data.SqlClient;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Threading;
using Quaretix.InShop;
using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.BusinessLayer.BusinessConfig;
using Quaretix.InShop.BusinessLayer.EventListener;
using Quaretix.InShop.DatabaseLayer;
using Quaretix.InShop.Misc;
using Quaretix.InShop.Misc.Logging;
using Quaretix.InShop.Modules;

namespace Quaretix.InShop.BusinessLayer
{
    /// <summary>
    /// Business core into system
    /// </summary>
    public partial class BusinessCore
    {
        /// <summary>
        /// Generates the ordering Q by price ex for profile.
        /// </summary>
        /// <param name="IDPriceContext">The ID price context.</param>
        private void GenerateOrderingQByPriceExForProfile(int IDPriceContext)
        {
            // Builds the precalculated prices for the default profile as seen by the anonymous
            // customer. The stored procedures run in a fixed order: product prices, then
            // discounts, then simple prices, then composite prices, and finally the update for the
            // price context. Each step reads what the earlier steps wrote to the temp data, so the
            // order must stay as it is.
            WriteMessage("GenerateOrderingQByPriceExForProfile", 0, LogRequestType.Start);

            // The default margins stay 0 when the matching price feature is off or the root level
            // has no customer role discount of that type. Zero is then passed to the procedures as
            // the default.
            double defBuyingMargin = 0;
            double defRecDiscount = 0;
            double defMinBuyingMargin = 0;
            Level rootLevel = GetLevelRoot();
            SqlParameter[] SPa = null;
            Discount d;
            // Discounts are resolved through the rights holders of the anonymous account and the
            // customer role. The results therefore reflect what a visitor who is not logged in
            // would pay.
            Role roleCustomer = GetRole(EnumRole.CUSTOMER);
            Account anonAccount = GetAnonymousAccount();
            if (PriceModule.UsingBuyingPrice)
            {
                d = rootLevel.Discounts.FindCustomerRoleDiscount(EnumDiscountType.MARGINTOBUYINGPRICE);
                if (d != null) defBuyingMargin = d.Value;
            }
            if (PriceModule.UsingRecommendedPrice)
            {
                d = rootLevel.Discounts.FindCustomerRoleDiscount(EnumDiscountType.MARGINTORECOMMENDEDPRICE);
                if (d != null) defRecDiscount = d.Value;
            }
            if (PriceModule.CheckBuyingPriceEnabled)
            {
                d = rootLevel.Discounts.FindCustomerRoleDiscount(EnumDiscountType.MINIMALMARGINTOBUYINGPRICE);
                if (d != null) defMinBuyingMargin = d.Value;
            }
            int defPriceList = PriceModule.IDDefaultPriceList;
            SPa = new SqlParameter[4];
            SPa[0] = new SqlParameter("intAccountID", anonAccount.IDAccount);
            SPa[1] = new SqlParameter("intIDDEfaultPriceList", defPriceList);
            SPa[2] = new SqlParameter("intIDDefaultCurrency", PriceModule.DefaultCurrency.IDCurrency);
            // -1 is passed when no default action price list is configured, because the parameter
            // always needs a value.
            if (PriceModule.DefaultActionPriceList != null)
                SPa[3] = new SqlParameter("intIDActionPriceList", PriceModule.DefaultActionPriceList.IDPriceList);
            else
                SPa[3] = new SqlParameter("intIDActionPriceList", -1);

            // Each call is logged with its parameter string before it runs, so a failing step can
            // be repeated by hand from the log.
            WriteMessage("exec spInsertProductPricesToTempEx " + DBEngine.GetParametersString(SPa), 0, LogRequestType.Start);
            _DBEngine.ExecuteNonQuery("spInsertProductPricesToTempEx", CommandType.StoredProcedure, "spInsertProductPricesToTempEx", SPa);
            SPa = new SqlParameter[3];
            SPa[0] = new SqlParameter("intAccountRH", anonAccount.IDRightsHolder);
            SPa[1] = new SqlParameter("intRoleRH", roleCustomer.IDRightsHolder);
            SPa[2] = new SqlParameter("bitActionPriceOnlyWhenDiscount", PriceModule.UseActionDiscountLimitOnActionPrice);
            WriteMessage("exec spInsertProductDiscountToTempEx " + DBEngine.GetParametersString(SPa), 0, LogRequestType.Start);
            _DBEngine.ExecuteNonQuery("spInsertProductDiscountToTempEx", CommandType.StoredProcedure, "spInsertProductDiscountToTempEx", SPa);
            SPa = new SqlParameter[5];
            SPa[0] = new SqlParameter("defRecDiscount", defRecDiscount);
            SPa[1] = new SqlParameter("defBuyingMargin", defBuyingMargin);
            SPa[2] = new SqlParameter("defMinBuyingMargin", defMinBuyingMargin);
            SPa[3] = new SqlParameter("defCountry", PriceModule.DefaultCountry.IDCountry);
            SPa[4] = new SqlParameter("bitActionPriceOnlyWhenDiscount", PriceModule.UseActionDiscountLimitOnActionPrice);
            WriteMessage("exec spInsertSimplePricesToTempEx " + DBEngine.GetParametersString(SPa), 0, LogRequestType.Start);
            _DBEngine.ExecuteNonQuery("spInsertSimplePricesToTempEx", CommandType.StoredProcedure, "spInsertSimplePricesToTempEx", SPa);

            SPa = new SqlParameter[1];
            SPa[0] = new SqlParameter("@defCountry", PriceModule.DefaultCountry.IDCountry);
            WriteMessage("exec spInsertCompPricesToTempEx " + DBEngine.GetParametersString(SPa), 0, LogRequestType.Start);
            _DBEngine.ExecuteNonQuery("spInsertCompPricesToTempEx", CommandType.StoredProcedure, "spInsertCompPricesToTempEx", SPa);
            // This runs last because it reads the temp prices that all of the earlier procedures
            // built.
            SPa = new SqlParameter[1];
            SPa[0] = new SqlParameter("@intIDPriceContext", IDPriceContext);
            WriteMessage("exec spUpdatePrecalculatedPriceForCurrency " + DBEngine.GetParametersString(SPa), 0, LogRequestType.Start);
            _DBEngine.ExecuteNonQuery("spUpdatePrecalculatedPriceForCurrency", CommandType.StoredProcedure, "spUpdatePrecalculatedPriceForCurrency", SPa);
        }

        /// <summary>
        /// Generates the ordering Q by price ex for profile for product.
        /// </summary>
        /// <param name="IDPriceContext">The ID price context.</param>
        /// <param name="product">The product.</param>
        private void GenerateOrderingQByPriceExForProfileForProduct(int IDPriceContext, Product product)
        {
            // This is the same pipeline as GenerateOrderingQByPriceExForProfile, limited to one
            // product. Every call adds intIDProduct as an extra parameter, and the order of the
            // steps matters in the same way.
            WriteMessage("GenerateOrderingQByPriceExForProfileForProduct", 0, LogRequestType.Start);
            double defBuyingMargin = 0;
            double defRecDiscount = 0;
            double defMinBuyingMargin = 0;
            Level rootLevel = GetLevelRoot();
            SqlParameter[] SPa = null;
            Discount d;
            Role roleCustomer = GetRole(EnumRole.CUSTOMER);
            Account anonAccount = GetAnonymousAccount();

            // The default margins are resolved exactly as in the profile-wide version, so one
            // product's result matches a full run.
            if (PriceModule.UsingBuyingPrice)
            {
                d = rootLevel.Discounts.FindCustomerRoleDiscount(EnumDiscountType.MARGINTOBUYINGPRICE);
                if (d != null) defBuyingMargin = d.Value;
            }
            if (PriceModule.UsingRecommendedPrice)
            {
                d = rootLevel.Discounts.FindCustomerRoleDiscount(EnumDiscountType.MARGINTORECOMMENDEDPRICE);
                if (d != null) defRecDiscount = d.Value;
            }
            if (PriceModule.CheckBuyingPriceEnabled)
            {
                d = rootLevel.Discounts.FindCustomerRoleDiscount(EnumDiscountType.MINIMALMARGINTOBUYINGPRICE);
                if (d != null) defMinBuyingMargin = d.Value;
            }

            int defPriceList = PriceModule.IDDefaultPriceList;

            SPa = new SqlParameter[5];
            SPa[0] = new SqlParameter("intIDProduct", product.IDProduct);
            SPa[1] = new SqlParameter("intAccountID", anonAccount.IDAccount);
            SPa[2] = new SqlParameter("intIDDEfaultPriceList", defPriceList);
            SPa[3] = new SqlParameter("intIDDefaultCurrency", PriceModule.DefaultCurrency.IDCurrency);
            // -1 again stands for "no action price list".
            if (PriceModule.DefaultActionPriceList != null)
                SPa[4] = new SqlParameter("intIDActionPriceList", PriceModule.DefaultActionPriceList.IDPriceList);
            else
                SPa[4] = new SqlParameter("intIDActionPriceList", -1);
            WriteMessage("exec spInsertProductPricesToTempEx_ForProduct " + DBEngine.GetParametersString(SPa), 0, LogRequestType.Start);
            _DBEngine.ExecuteNonQuery("spInsertProductPricesToTempEx_ForProduct", CommandType.StoredProcedure, "spInsertProductPricesToTempEx_ForProduct", SPa);
            SPa = new SqlParameter[4];
            SPa[0] = new SqlParameter("intIDProduct", product.IDProduct);
            SPa[1] = new SqlParameter("intAccountRH", anonAccount.IDRightsHolder);
            SPa[2] = new SqlParameter("intRoleRH", roleCustomer.IDRightsHolder);
            SPa[3] = new SqlParameter("bitActionPriceOnlyWhenDiscount", PriceModule.UseActionDiscountLimitOnActionPrice);
            WriteMessage("exec spInsertProductDiscountToTempEx_ForProduct " + DBEngine.GetParametersString(SPa), 0, LogRequestType.Start);
            _DBEngine.ExecuteNonQuery("spInsertProductDiscountToTempEx_ForProduct", CommandType.StoredProcedure, "spInsertProductDiscountToTempEx_ForProduct", SPa);
            SPa = new SqlParameter[6];
            SPa[0] = new SqlParameter("intIDProduct", product.IDProduct);
            SPa[1] = new SqlParameter("defRecDiscount", defRecDiscount);
            SPa[2] = new SqlParameter("defBuyingMargin", defBuyingMargin);
            SPa[3] = new SqlParameter("defMinBuyingMargin", defMinBuyingMargin);
            SPa[4] = new SqlParameter("defCountry", PriceModule.DefaultCountry.IDCountry);
            SPa[5] = new SqlParameter("bitActionPriceOnlyWhenDiscount", PriceModule.UseActionDiscountLimitOnActionPrice);
            WriteMessage("exec spInsertSimplePricesToTempEx_ForProduct " + DBEngine.GetParametersString(SPa), 0, LogRequestType.Start);
            _DBEngine.ExecuteNonQuery("spInsertSimplePricesToTempEx_ForProduct", CommandType.StoredProcedure, "spInsertSimplePricesToTempEx_ForProduct", SPa);

            SPa = new SqlParameter[2];
            SPa[0] = new SqlParameter("intIDProduct", product.IDProduct);
            SPa[1] = new SqlParameter("@defCountry", PriceModule.DefaultCountry.IDCountry);
            WriteMessage("exec spInsertCompPricesToTempEx " + DBEngine.GetParametersString(SPa), 0, LogRequestType.Start);
            _DBEngine.ExecuteNonQuery("spInsertCompPricesToTempEx_ForProduct", CommandType.StoredProcedure, "spInsertCompPricesToTempEx_ForProduct", SPa);
            // This must come after the composite price step for the same product.
            SPa = new SqlParameter[2];
            SPa[0] = new SqlParameter("intIDProduct", product.IDProduct);
            SPa[1] = new SqlParameter("@intIDPriceContext", IDPriceContext);
            WriteMessage("exec spUpdatePrecalculatedPriceForCurrency_ForProduct " + DBEngine.GetParametersString(SPa), 0, LogRequestType.Start);
            _DBEngine.ExecuteNonQuery("spUpdatePrecalculatedPriceForCurrency_ForProduct", CommandType.StoredProcedure, "spUpdatePrecalculatedPriceForCurrency_ForProduct", SPa);
        }

        /// <summary>
        /// Gets the reflexe table.
        /// </summary>
        /// <value>The reflexe table.</value>
        public Hashtable ReflexeTable
        {
            get
            {
                return _ReflexeTable;
            }
        }

        /// <summary>
        /// Gets the external for ID ex.
        /// </summary>
        /// <param name="config">The config.</param>
        /// <returns>Hashtable.</returns>
        private Hashtable GetExternalForIDEx(string config)
        {
            // Returns null when the business object config has no GETEXTIDS procedure.
            Hashtable retHash = null;
            // The config name is upper-cased for the lookup in Config.BusinessObjects. It must
            // name a configured business object, or the following call on boConfig fails.
            BusinessObjectConfig boConfig = (BusinessObjectConfig)Config.BusinessObjects[config.ToUpper()];
            SimpleProcedure proc = boConfig.FindProcedureByType(Quaretix.InShop.MicroCore.EnumProcedureTypes.GETEXTIDS.ToString());
            if (proc != null)
            {
                string procName = proc.SqlName;
                MicroCore.RESULT_STATE res;
                // A failed load is only logged, together with the config and procedure names. The
                // caller gets whatever retHash holds afterwards, and no exception is thrown.
                if ((res = _MicroCore.Bases.BaseModule.LoadExternalIDs(procName, out retHash)) != Quaretix.InShop.MicroCore.RESULT_STATE.SUCCESS)
                {
                    Exception ex = GetExceptionByResult(res, _MicroCore.Bases.BaseModule.LastException);
                    ex.Data.Add("config", config);
                    ex.Data.Add("proc", procName);
                    _MicroCore.WriteError(ex, 3);
                }
            }

            return retHash;
        }

        /// <summary>
        /// Gets the external ID.
        /// </summary>
        /// <param name="idobject">The idobject.</param>
        /// <param name="config">The config.</param>
        /// <returns>System.String.</returns>
        public string GetExternalID(int idobject, string config)
        {
            // Returns null when nothing is mapped for the object or when the mapped value is not a
            // string.
            string retVal = null;
            Hashtable hash = GetExternalsSForIDs(config);
            if (hash != null)
            {
                object exID = hash[idobject];
                if (exID != null && exID is string)
                    retVal = (string)exID;
            }

            return retVal;
        }

        /// <summary>
        /// Gets the externals S for IDs.
        /// </summary>
        /// <param name="objectypeconfig">The objectypeconfig.</param>
        /// <returns>Hashtable.</returns>
        public Hashtable GetExternalsSForIDs(string objectypeconfig)
        {
            // The key is lower-cased here while GetExternalForIDEx upper-cases the name, so the
            // config name is treated without regard to case. The "x_" prefix keeps these entries
            // apart from other keys in CollectionStore.
            string hashKey = "x_" + objectypeconfig.ToLower();
            if (CollectionStore == null)
                CollectionStore = new Hashtable();

            // Each config is loaded at most once per CollectionStore. A null result is cached as
            // well, so a failed load is not retried until the store is replaced.
            if (CollectionStore.ContainsKey(hashKey))
                return (Hashtable)CollectionStore[hashKey];
            else
            {
                //nacist ex ID
                Hashtable exIDs = GetExternalForIDEx(objectypeconfig);
                CollectionStore.Add(hashKey, exIDs);
                return exIDs;
            }
        }

        /// <summary>
        /// Gets the import end price list.
        /// </summary>
        /// <value>The import end price list.</value>
        public PriceList ImportEndPriceList
        {
            get
            {
                // The lookup order is: the active profile's DefaultPriceList, then the default
                // LAY_Profile row, then a price list created by name. The result is cached in the
                // field and kept from then on.
                if (_ImportEndPriceList == null)
                {
                    if (_ActiveProfile != null)
                    {
                        _ImportEndPriceList = _ActiveProfile.GetValue("DefaultPriceList") as PriceList;
                    }
                    else
                    {
                        object retval = _DBEngine.ExecuteScalar("getDefaultProfile", CommandType.Text, "select intdefaultpricelist " +
                            " from LAY_Profile where bitisDefault = 1");
                        // The value is used only when the column returns an int. A DBNull or a
                        // missing row falls through to the named price list below.
                        if (retval != null && retval is int)
                            _ImportEndPriceList = GetPriceList((int)retval);
                    }
                    if (_ImportEndPriceList == null)  //pokud se to nepovede ani jim pak je nacist z nastaveni lay_profile nebo vytvorit novy cenik PRICELIST_ENDCUSTOMER
                    {
                        _ImportEndPriceList = new PriceList(this, "PRICELIST_ENDCUSTOMER", this.UserSession.UserNest.IDNest, true);
                    }
                }
                return _ImportEndPriceList;
            }
        }

        /// <summary>
        /// Gets the import buying price list.
        /// </summary>
        /// <value>The import buying price list.</value>
        public PriceList ImportBuyingPriceList
        {
            get
            {
                // This uses the same order as ImportEndPriceList, with the DefBuyingPriceList
                // profile value and the PRICELIST_BUYINGDEFAULT name.
                if (_ImportBuyingPriceList == null)
                {
                    if (_ActiveProfile != null)
                    {
                        _ImportBuyingPriceList = _ActiveProfile.GetValue("DefBuyingPriceList") as PriceList;
                    }
                    else
                    {
                        object retval = _DBEngine.ExecuteScalar("DefBuyingPriceList", CommandType.Text, "select intDefBuyingPriceListID " +
                            " from LAY_Profile where bitisDefault = 1");
                        if (retval != null && retval is int)
                            _ImportBuyingPriceList = GetPriceList((int)retval);
                    }
                    if (_ImportBuyingPriceList == null)  //pokud se to nepovede ani jim pak je nacist z nastaveni lay_profile nebo vytvorit novy cenik
                    {
                        _ImportBuyingPriceList = new PriceList(this, "PRICELIST_BUYINGDEFAULT", this.UserSession.UserNest.IDNest, true);
                    }
                }
                return _ImportBuyingPriceList;
            }
        }

        /// <summary>
        /// Gets the import recommended price list.
        /// </summary>
        /// <value>The import recommended price list.</value>
        public PriceList ImportRecommendedPriceList
        {
            get
            {
                // This uses the same order as ImportEndPriceList, with the DefRecPriceList profile
                // value and the PRICELIST_RECOMMENDEDDEFAULT name.
                if (_ImportRecommendedPriceList == null)
                {
                    if (_ActiveProfile != null)
                    {
                        _ImportRecommendedPriceList = _ActiveProfile.GetValue("DefRecPriceList") as PriceList;
                    }
                    else
                    {
                        object retval = _DBEngine.ExecuteScalar("DefRecommendedPriceList", CommandType.Text, "select intDefRecPriceListID " +
                            " from LAY_Profile where bitisDefault = 1");
                        if (retval != null && retval is int)
                            _ImportRecommendedPriceList = GetPriceList((int)retval);
                    }
                    if (_ImportRecommendedPriceList == null)  //pokud se to nepovede ani jim pak je nacist z nastaveni lay_profile nebo vytvorit novy cenik
                    {
                        _ImportRecommendedPriceList = new PriceList(this, "PRICELIST_RECOMMENDEDDEFAULT", this.UserSession.UserNest.IDNest, true);
                    }
                }
                return _ImportRecommendedPriceList;
            }
        }

        /// <summary>
        /// Gets the import end price list A.
        /// </summary>
        /// <value>The import end price list A.</value>
        public PriceList ImportEndPriceListA
        {
            get
            {
                // The dealer price list for group A is resolved once and then cached.
                if (_ImportPriceListA == null)
                {
                    _ImportPriceListA = GetDealerPricelist("A");

                }
                return _ImportPriceListA;
            }
        }


        /// <summary>
        /// Gets the dealer pricelist.
        /// </summary>
        /// <param name="DealerGroup">The dealer group.</param>
        /// <returns>PriceList.</returns>
        private PriceList GetDealerPricelist(string DealerGroup)
        {
            // The price list name comes from the ESSETTINGS global setting "PRICELIST" + group;
            // for example, group "B" reads PRICELIST B. Any error while reading the setting is
            // swallowed and treated as "no name".
            PriceList retVal = null;
            string priceListName = null;
            try
            {
                GlobalSettValue sett = GetGlobalSettingValue("ESSETTINGS", "ESSETTINGS", "PRICELIST" + DealerGroup);
                if (sett != null)
                    priceListName = (string)sett.GetSettValue();

            }
            catch
            {
            }
            // When no name is set, or when creating the price list with that name throws, the list
            // named "PRICELIST_GROUP" + group is used instead, for example PRICELIST_GROUPB.
            if (string.IsNullOrEmpty(priceListName))
                retVal = new PriceList(this, "PRICELIST_GROUP" + DealerGroup, this.UserSession.UserNest.IDNest, true);
            else
            {
                try
                {
                    retVal = new PriceList(this, priceListName, this.UserSession.UserNest.IDNest, true);
                }
                catch (Exception)
                {
                    retVal = new PriceList(this, "PRICELIST_GROUP" + DealerGroup, this.UserSession.UserNest.IDNest, true);
                }
            }

            return retVal;
        }

        /// <summary>
        /// Gets the import end price list B.
        /// </summary>
        /// <value>The import end price list B.</value>
        public PriceList ImportEndPriceListB
        {
            get
            {
                if (_ImportPriceListB == null)
                {
                    _ImportPriceListB = GetDealerPricelist("B");
                }
                return _ImportPriceListB;
            }
        }

        /// <summary>
        /// Gets the import end price list C.
        /// </summary>
        /// <value>The import end price list C.</value>
        public PriceList ImportEndPriceListC
        {
            get
            {
                if (_ImportPriceListC == null)
                    _ImportPriceListC = GetDealerPricelist("C");
                return _ImportPriceListC; ;
            }

        }

        /// <summary>
        /// Gets or sets the web application domain.
        /// </summary>
        /// <value>The web application domain.</value>
        public string WebAppDomain
        {
            get
            {
                // Outside an HTTP request the value stays null, so the next call inside a request
                // computes it. The result is the request host plus the application's virtual path.
                if (_WebAppDomain == null)
                {
                    if (System.Web.HttpContext.Current != null && System.Web.HttpContext.Current.Request != null)
                        _WebAppDomain = System.Web.HttpContext.Current.Request.Url.Host + System.Web.HttpRuntime.AppDomainAppVirtualPath;
                }
                return _WebAppDomain;
            }
            set
            {
                _WebAppDomain = value;
            }
        }

        /// <summary>
        /// Gets or sets the target web application domain.
        /// Cílová doména do které je user nasměrován, prostřednictvím global filteru pro uživatele aktuální domény (WebAppDomain)
        /// </summary>
        /// <value>The target web application domain.</value>
        public string TargetWebAppDomain
        {
            get
            {
                // This falls back to WebAppDomain when there is no friendly URL manager. Outside a
                // request it stays null and is tried again on the next call.
                if (_TargetWebAppDomain == null)
                {
                    if (System.Web.HttpContext.Current != null && System.Web.HttpContext.Current.Request != null)
                        if (FriendlyUrlManager != null)
                            _TargetWebAppDomain = FriendlyUrlManager.GetTargetDomain() + System.Web.HttpRuntime.AppDomainAppVirtualPath;
                        else
                            _TargetWebAppDomain = WebAppDomain;
                }
                return _TargetWebAppDomain;
            }
            set
            {
                _TargetWebAppDomain = value;
            }
        }

        /// <summary>
        /// Gets the import end price list D.
        /// </summary>
        /// <value>The import end price list D.</value>
        public PriceList ImportEndPriceListD
        {
            get
            {
                if (_ImportPriceListD == null)
                    _ImportPriceListD = GetDealerPricelist("D");
                return _ImportPriceListD; ;
            }
        }

        /// <summary>
        /// Gets the friendly URL manager.
        /// </summary>
        /// <value>The friendly URL manager.</value>
        public IFriendlyURLManager FriendlyUrlManager
        {
            get
            {
                // The accessor is read only while the field is null, so a null result is read
                // again on each call.
                if (_FriendlyUrlManager == null)
                    _FriendlyUrlManager = Quaretix.InShop.Modules.FriendlyURLManagerAccessor.Current;
                return _FriendlyUrlManager;
            }
        }

        /// <summary>
        /// Gets the tracer.
        /// </summary>
        /// <value>The tracer.</value>
        internal Tracer Tracer
        {
            get
            {
                return _tracer;

            }
        }

        /// <summary>
        /// Switches the tracer.
        /// </summary>
        /// <param name="filename">The filename.</param>
        public void SwitchTracer(string filename)
        {
            // Only the first call creates the tracer. Later calls ignore their filename until the
            // tracer is gone.
            if (_tracer == null)
                _tracer = new Tracer(filename);
        }

        /// <summary>
        /// Writes the tracer.
        /// </summary>
        /// <param name="Function">The function.</param>
        /// <param name="Description">The description.</param>
        /// <param name="Ident">The ident.</param>
        public void WriteTracer(string Function, string Description, string Ident)
        {
            // The tracer methods do nothing when tracing was never switched on.
            if (_tracer != null)
                _tracer.LogNewTracer(Function, Description, Ident);
        }

        /// <summary>
        /// Finishes the tracer.
        /// </summary>
        public void FinishTracer()
        {
            if (_tracer != null)
                _tracer.FinishLastTracer();
        }

        /// <summary>
        /// Flushes the tracer.
        /// </summary>
        public void FlushTracer()
        {
            if (_tracer != null)
                _tracer.Flush();
        }

        /// <summary>
        /// Gets or sets the special product import.
        /// </summary>
        /// <value>The special product import.</value>
        public SpecialProductImport SpecialProductImport
        {
            get
            {
                return _SpecialProductImport;
            }
            set
            {
                _SpecialProductImport = value;
            }
        }

        /// <summary>
        /// Gets or sets the special price import conds.
        /// </summary>
        /// <value>The special price import conds.</value>
        public SpecialPriceImportCond SpecialPriceImportConds
        {
            get
            {
                return _SpecialPriceImportConds;
            }
            set
            {
                _SpecialPriceImportConds = value;
            }
        }

        /// <summary>
        /// Gets the language by ext ID.
        /// </summary>
        /// <param name="ID">The ID.</param>
        /// <returns>Language.</returns>
        public Language GetLanguageByExtID(string ID)
        {
            // The language list is loaded once and then reused. The match ignores case, and ID
            // must not be null.
            if (langs == null)
                langs = GetLanguages();

            for (int i = 0; i < langs.Count; i++)
            {
                if (langs[i].UniqueID.ToLower() == ID.ToLower())
                    return langs[i];
            }

            return null;
        }

        //clear table for SPs updates which were called by UpdateableQuery
        /// <summary>
        /// Clears the column mapping table.
        /// </summary>
        public void ClearColumnMappingTable()
        {
            _MicroCore.ClearColumnMapping();
        }

        /// <summary>
        /// Anies the delivery method enabled.
        /// </summary>
        /// <returns><c>true</c> if any delivery method is enabled, <c>false</c> otherwise.</returns>
        public bool AnyDeliveryMethodEnabled()
        {
            // 0 is passed as the ID to exclude, so no method is skipped unless one has ID 0.
            return AnyDeliveryMethodEnabled(0);
        }

        /// <summary>
        /// Test if exist some confirmed delivery method without parameter IDDelivery
        /// </summary>
        /// <param name="IDDelivery">ID of delivery method which not take in account</param>
        /// <returns>Bollean which return if exist at least one delivery method enabled without parameter delivery method</returns>
        public bool AnyDeliveryMethodEnabled(int IDDelivery)
        {
            // Only methods whose state is Enabled count. The method with the given ID is skipped,
            // so a caller can ask whether anything else would remain enabled if it turned that one
            // off.
            DeliveryMethodCollection deliveries = GetDeliveryMethods(true);
            for (int i = 0; i < deliveries.Count; i++)
            {
                if (deliveries[i].IDDeliveryMethod != IDDelivery)
                {
                    if (deliveries[i].GetMethodState() == DeliveryMethod.EnumDeliveryMethodUsing.Enabled)
                        return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Anies the payment method enabled
        /// </summary>
        /// <returns>Bolean which return if exist one or more payment method</returns>
        public bool AnyPaymentMethodEnabled()
        {
            // 0 is passed as the ID to exclude, in the same way as for delivery methods.
            return AnyPaymentMethodEnabled(0);
        }

        /// <summary>
        /// Test if exist some confirmed payment method without parameter IDPayment
        /// </summary>
        /// <param name="IDPayment">ID of payment method which not take in account</param>
        /// <returns>Bollean which return if exist at least one payment method enabled without parameter Payment method</returns>
        public bool AnyPaymentMethodEnabled(int IDPayment)
        {
            // Only methods whose state is Enabled count. The method with the given ID is skipped,
            // so a caller can ask whether anything else would remain enabled without it.
            PaymentMethodCollection payments = GetPayments(true); 
            for (int i = 0; i < payments.Count; i++)
            {
                if (payments[i].IDPaymentMethod != IDPayment)
                {
                    if (payments[i].GetMethodState() == PaymentMethod.EnumPaymentMethodUsing.Enabled)
                        return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Gets or sets the domain for SEO.
        /// </summary>
        /// <value>The domain for SEO.</value>
        public string DomainForSEO
        {
            get
            {
                return _DomainForSEO;
            }
            set
            {
                _DomainForSEO = value;
            }
        }

        /// <summary>
        /// Gets a value indicating whether [event listener enabled].
        /// </summary>
        /// <value><c>true</c> if [event listener enabled]; otherwise, <c>false</c>.</value>
        public bool EventListenerEnabled
        {
            get
            {
                return _EventListener != null ? true : false;
            }
            set
            {
                // Setting true creates a listener only when none exists, so an existing listener
                // is kept. Setting false drops it.
                if (value)
                {
                    if (_EventListener == null)
                        _EventListener = new Quaretix.InShop.BusinessLayer.EventListener.EventListener(this);
                }
                else
                    _EventListener = null;
            }
        }

        /// <summary>
        /// Gets the event listener.
        /// </summary>
        /// <value>The event listener.</value>
        public Quaretix.InShop.BusinessLayer.EventListener.EventListener EventListener
        {
            get
            {
                return _EventListener;
            }
        }

        private Level _levelRootForSEO;
        /// <summary>
        /// Gets or sets the level root for SEO.
        /// array of shops to export for SEO modules
        /// </summary>
        /// <value>The level root for SEO.</value>
        public Level LevelRootForSEO
        {
            get => _levelRootForSEO;
            set => _levelRootForSEO = value;
        }

        /// <summary>
        /// Gets SQL data
        /// </summary>
        /// <param name="guid">The unique identifier.</param>
        /// <param name="Level">The level.</param>
        /// <param name="SubLevel">The sub level.</param>
        /// <returns>System.Byte[][].</returns>
        public byte[] GetSQLData(string guid, int Level, int SubLevel)
        {
            // Returns null for an empty or unparsable guid and when no row matches. Parsing first
            // means only a canonical Guid text reaches the query.
            if (string.IsNullOrEmpty(guid))
                return null;

            Guid guidValue;
            if (!Guid.TryParse(guid, out guidValue))
                return null;

            string q = string.Format("SELECT blobData, intSize FROM [DSG_SQLFS_File] WHERE guidID='{0}' AND intLevelID={1} AND intSubLevelID={2}", guidValue, Level, SubLevel);
            byte[] result = null;

            using (SqlDataReader dr = _DBEngine.ExecuteReader("GetSQLFileData", CommandType.Text, q, CommandBehavior.SingleRow))
            {
                if (dr.Read())
                {
                    // The read buffer is sized from the stored intSize and clamped to the range
                    // 256 B to 1 MB. For example, 100 gives 256, 4000 gives 4000, and 5,000,000
                    // gives 1,048,576.
                    int fileSize = dr.GetInt32(1);
                    //postupne precteme strem podle velikosti souboru (min: 256 bajtu, max 1 mb)
                    int bufferSize = Math.Max(256, Math.Min(fileSize, 1048576));

                    //stream do ktereho zapisu data
                    using (System.IO.MemoryStream ms = new System.IO.MemoryStream(bufferSize))
                    {
                        //buffer pro cteni
                        byte[] buffer = new byte[bufferSize];

                        // readpos is the offset into the blob column. GetBytes returns 0 at the
                        // end, which ends the loop.
                        long len = 0;
                        long readpos = 0;

                        //Pozn. Vzhledem k tomu, ze blob je v databazi ulozen jako chunky
                        //  (nezavisle bloky dat, kazdy maximalne o velikosti intSize),
                        //  nesmim pouzit paralelni ctecku (ta by mohla cist i z jinych chunku, ktere k sobe nepatri).
                        //  Navic by pak obsah musel byt korektne sekvencni - co chunk, to dalsi cast souboru
                        //  a velikosti bloku (kvuli budozimu SQL pointeru) by musela byt fixni pro vsechny chunky.
                        while ((len = dr.GetBytes(0, readpos, buffer, 0, bufferSize)) > 0)
                        {
                            // Only len bytes are written, because the last read usually fills just
                            // part of the buffer.
                            ms.Write(buffer, 0, (int)len);
                            readpos += len;
                        }

                        result = ms.ToArray();
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Gets the customers.
        /// </summary>
        /// <returns>AccountCollection.</returns>
        public AccountCollection GetCustomers()
        {
            // The collection is limited to accounts in the customer role.
            AccountCollection collection = new AccountCollection(this, "customers");
            collection.IDRole = EnumRole.CUSTOMER;
            return collection;
        }


        /// <summary>
        /// Gets or sets the date import start.
        /// </summary>
        /// <value>The date import start.</value>
        public DateTime DateImportStart
        {
            get
            {
                // When no start has been set, each call returns the current time, so two reads can
                // differ.
                if (_dateImportStart.HasValue)
                    return _dateImportStart.Value;
                else
                    return DateTime.Now;

            }
            set
            {
                _dateImportStart = value;
            }
        }

        private DebugLogger _logger;
        /// <summary>
        /// Gets or sets the logger.
        /// </summary>
        /// <value>The logger.</value>
        public DebugLogger Logger
        {
            get => _logger;
            set => _logger = value;
        }

        private bool _canUseManufacturerCache;
        /// <summary>
        /// Gets or sets the flag to cache manufacturers also to BusinessLayer. Default is false.
        /// </summary>
        /// <value><c>true</c> if [manufacturer cache]; otherwise, <c>false</c>.</value>
        public bool CanUseManufacturerCache
        {
            get => _canUseManufacturerCache;
            set => _canUseManufacturerCache = value;
        }

        private bool _isObjectCachingEnabled;
        /// <summary>
        /// If true, all ISObject will be cached in IDManager.
        /// </summary>
        /// <value><c>true</c> if [ISObject is cached]; otherwise, <c>false</c>.</value>
        public bool ISObjectCachingEnabled
        {
            get => _isObjectCachingEnabled;
            set => _isObjectCachingEnabled = value;
        }

        private Type[] _cacheableISObjects;
        /// <summary>
        /// Gets or sets the cacheable i s objects. If not set default is null = all.
        /// </summary>
        /// <value>The cacheable i s objects.</value>
        public Type[] CacheableISObjects
        {
            get => _cacheableISObjects;
            set => _cacheableISObjects = value;
        }

        /// <summary>
        /// Gets the order state mappings.
        /// </summary>
        /// <value>The order state mappings.</value>
        public OrderStateMappings OrderStateMappings
        {
            get
            {
                // The mappings are created and loaded on first use. ResetOrderStateMappings clears
                // them so that the next read reloads them.
                if (_orderStateMappings == null)
                {
                    _orderStateMappings = new OrderStateMappings(this);
                    _orderStateMappings.Load(false);
                }
                return _orderStateMappings;
            }
        }

        /// <summary>
        /// Resets the order state mappings. 
        /// Useful for backoffice, when state mapping of orders is changed
        /// </summary>
        public void ResetOrderStateMappings()
        {
            _orderStateMappings = null;
        }

        /// <summary>
        /// Gets the store reserved amount table. Key is product idProduct, Double value: sum of NumProcessingOrders and NumReservedAmount
        /// </summary>
        /// <value>The store reserved amount table.</value>
        public ConcurrentDictionary<int, double> StoreReservedAmountTable
        {
            get
            {
                // The field is read under the lock, and a new table is installed only when the
                // field is null.
                ConcurrentDictionary<int, double> storeReservedAmountTable = null;
                lock (_reservedTableLocker)
                {
                    storeReservedAmountTable = _StoreReservedAmountTable;
                }
                if (storeReservedAmountTable == null)
                {
                    // An empty table is installed before loading. This lets concurrent readers get
                    // an empty dictionary rather than null while the load runs, or when the load
                    // is skipped because another load is already in progress.
                    lock (_reservedTableLocker)
                    {
                        _StoreReservedAmountTable = new ConcurrentDictionary<int, double>();
                    }
                    LoadStoreReservedAmountTable(_DBEngine);
                }
                lock (_reservedTableLocker)
                {
                    return _StoreReservedAmountTable;
                }
            }
        }

        /// <summary>
        /// Reloads the store reserved amount table.
        /// </summary>
        public void ReloadStoreReservedAmountTable()
        {
            LoadStoreReservedAmountTable(_DBEngine);
        }

        /// <summary>
        /// Loads the store reserved amount table.
        /// </summary>
        internal void LoadStoreReservedAmountTable(DBEngine dbEngine)
        {
            WriteMessage("LoadStoreReservedAmountTable", 0, LogRequestType.Start);
            // When another thread is already loading, this call returns at once and leaves the
            // current table in place.
            if (!Monitor.TryEnter(_reservedTableLoadLocker))
                return; //its just loading

            try
            {
                var newTable = new ConcurrentDictionary<int, double>();

                // Only products that are not deleted, have a stock amount, and have a positive
                // reserved or processing amount are loaded. Other products have no entry in the
                // table.
                string query = @"Select Product.intIDProduct, IsNull(Product.numReservedAmount,0), IsNull(Product.numProcessingOrdersAmount,0) 
 FROM Product  
   INNER JOIN ISObject ON ISObject.intIDISObject = Product.intIDISObject and ISObject.bitIsDeleted=0 
 WHERE Product.numAmountInStore is not null and (IsNull(Product.numReservedAmount, 0) > 0 or IsNull(Product.numProcessingOrdersAmount, 0) > 0)";


                var sw = Stopwatch.StartNew();
                using (var dr = dbEngine.ExecuteReader(CommandType.Text, query))
                {
                    while (dr.Read())
                    {
                        int idProduct = dr.GetInt32(0);
                        double numReserved = dr.GetDouble(1);
                        double numProcessingOrders = dr.GetDouble(2);
                        // The stored value is reserved plus processing; for example, 2 reserved
                        // and 3 in processing gives 5.
                        double sum = numReserved + numProcessingOrders;
                        // If a product ID appears more than once, the last row's sum wins.
                        newTable.AddOrUpdate(idProduct, sum, (key, oldValue) => sum);
                    }
                }
                //logging pomale
                if (sw.ElapsedMilliseconds > 100)
                    if (LogModule != null)
                        DebugToDB("LoadStoreReservedAmountTable duration: " + sw.ElapsedMilliseconds.ToString() + " ms");

                // The finished table is swapped in whole, so readers see either the old table or
                // the complete new one.
                lock (_reservedTableLocker)
                {
                    _StoreReservedAmountTable = newTable;
                }
            }
            catch (Exception e2)
            {
                // On error the previous table stays in place and only a log entry is written.
                DebugToDB(e2.Message, e2.ToString());
            }
            finally
            {
                // The load lock is always released, including after an error.
                Monitor.Exit(_reservedTableLoadLocker);
            }
        }

        /// <summary>
        /// Gets a value indicating whether [product segmentation disabled].
        /// </summary>
        /// <value><c>true</c> if [product segmentation disabled]; otherwise, <c>false</c>.</value>
        public bool ProductSegmentationDisabled
        {

            get
            {
                return _ProductSegmentationDisabled;
            }
            set
            {
                _ProductSegmentationDisabled = value;
            }
        }

        /// <summary>
        /// Product grouping helper, not recommended to use outside BL
        /// </summary>
        /// <value>The product grouping.</value>
        internal ProductSegmentation ProductSegmentation
        {
            get
            {
                // Once built, the segmentation is returned without taking any lock.
                if (_ProductSegmentation != null)
                    return _ProductSegmentation;

                // This waits at most 10 ms for another builder. If it cannot get the lock it
                // returns null, so callers must handle a null result.
                if (!Monitor.TryEnter(_segmentationLock, 10))
                {
                    return null;
                }
                try
                {
                    var sw = System.Diagnostics.Stopwatch.StartNew();
                    _ProductSegmentation = new ProductSegmentation(this);
                    // The grouping flag is cleared so that IsGrouping is recalculated against the
                    // new segmentation.
                    _IsGrouping = null;
                    if (sw.ElapsedMilliseconds > 10)
                        DebugToDB("Load Product segmentation: " + sw.ElapsedMilliseconds + " ms");
                }
                finally
                {
                    Monitor.Exit(_segmentationLock);
                }
                return _ProductSegmentation;
            }
        }


        /// <summary>
        /// Recreates ProductSegmentation
        /// </summary>
        public void RebuildProductSegmentation()
        {
            ProductSegmentation grouping;
            // Rebuilding under the same lock keeps the lazy getter from building at the same time.
            lock (_segmentationLock)
            {
                // The segments are refilled before the object that reads them is constructed.
                ProductSegmentation.FillSegments(this);
                grouping = new ProductSegmentation(this);
                _ProductSegmentation = grouping;
                _IsGrouping = null;
            }
        }

        /// <summary>
        /// Gets the default feed level selection method.
        /// </summary>
        /// <returns>XmlFeedSettings.EnumLevelSelectionMethod.</returns>
        internal XmlFeedSettings.EnumLevelSelectionMethod getDefaultFeedLevelSelectionMethod()
        {
            XmlFeedSettings.EnumLevelSelectionMethod e;
            // The value must match an enum name exactly, because this overload of Enum.TryParse is
            // case-sensitive. A missing or invalid value gives FIRST.
            string val = System.Web.Configuration.WebConfigurationManager.AppSettings["XmlFeed.LevelSelectionMethod"];
            if (!string.IsNullOrEmpty(val))
            {
                if (Enum.TryParse(val, out e))
                    return e;
            }
            return XmlFeedSettings.EnumLevelSelectionMethod.FIRST;
        }

        /// <summary>
        /// Gets the web configuration value.
        /// </summary>
        /// <param name="name">The name.</param>
        /// <param name="defValue">if set to <c>true</c> [default value].</param>
        /// <returns>System.Boolean.</returns>
        internal bool getWebConfigValue(string name, bool defValue)
        {
            // Only "1" or "true" and "0" or "false" are recognized, and the words match in any
            // case. Any other value, or a missing key, returns defValue.
            object o = System.Web.Configuration.WebConfigurationManager.AppSettings[name];
            if (o != null)
            {
                if (o.ToString() == "1" || o.ToString().ToLower() == "true")
                    return true;
                if (o.ToString() == "0" || o.ToString().ToLower() == "false")
                    return false;
            }
            return defValue;
        }

        /// <summary>
        /// Gets the web configuration value.
        /// </summary>
        /// <param name="name">The name.</param>
        /// <param name="defValue">The value of def.</param>
        /// <returns>System.String.</returns>
        internal string getWebConfigValue(string name, string defValue)
        {
            // An empty setting is returned as an empty string, not as defValue. Only a missing key
            // gives defValue.
            object o = System.Web.Configuration.WebConfigurationManager.AppSettings[name];
            if (o != null)
            {
                return o.ToString();
            }
            return defValue;
        }

        /// <summary>
        /// Gets a value indicating whether this instance is grouping.
        /// </summary>
        /// <value><c>true</c> if this instance is grouping; otherwise, <c>false</c>.</value>
        public bool IsGrouping
        {
            get
            {
                // This is always false outside server mode. In server mode the result is computed
                // once and cached until the segmentation is rebuilt.
                if (!_ServerMode)
                    return false;
                if (_IsGrouping.HasValue)
                {
                    return _IsGrouping.Value;
                }
                _IsGrouping = getIsAnyGrouping();
                return _IsGrouping.Value;
            }
        }
    }
}
