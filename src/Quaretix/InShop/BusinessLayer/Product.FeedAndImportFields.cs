using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using Quaretix.InShop.Modules;
using Quaretix.InShop.Misc.Exceptions;
using Quaretix.InShop.Misc.General;

namespace Quaretix.InShop.BusinessLayer
{
    public partial class Product : ISObjectBase
    {
        #region carriageCost

        /// <summary>
        /// Tier 4 of the selected-currency quantity prices is entry index 3. The getter returns
        /// null when the list is missing or has fewer than four entries, and createAmountPriceData
        /// then seeds slot 3 from that null.
        /// </summary>
        private Price AmountPrice4ForSelCurrency
        {
            get
            {
                if (AmountPricesForSelCurrency == null || AmountPricesForSelCurrency.Count < 4)
                {
                    return null;
                }
                else
                {
                    return AmountPricesForSelCurrency[3];
                }
            }
        }        

        /// <summary>
        /// Creates the four-slot imported list only on first use. Every tier setter and
        /// AmountPricesByDealer then share this one instance.
        /// </summary>
        private void createImportedAmountPrices()
        {
            if (_importedAmountPrices == null) _importedAmountPrices = new AmountPriceDataList(4);
        }

        /// <summary>
        /// Returns null both when nothing has been imported yet and when this slot is still empty.
        /// The tier getters treat null as "fall back to the stored price", and
        /// createAmountPriceData treats it as "create the slot".
        /// </summary>
        private AmountPriceData getAmountPriceData(int index)
        {
            if (_importedAmountPrices != null)
            {
                return _importedAmountPrices[index];
            }
            else return null;
        }

        /// <summary>
        /// Returns the imported slot for a zero-based tier index, creating it when it is missing. A
        /// new slot is first filled through FillFromPrice from the same tier's selected-currency
        /// price. A setter that changes only one field, for example MinAmount2, therefore starts
        /// from the stored tier rather than from a blank object.
        /// </summary>
        private AmountPriceData createAmountPriceData(int index)
        {
            createImportedAmountPrices();
            AmountPriceData priceData = getAmountPriceData(index);
            if (priceData == null)
            {
                priceData = new AmountPriceData();
                // Tier 1 is the default. Index 0 and any index outside 1..3 are seeded from
                // AmountPrice1ForSelCurrency.
                Price price = AmountPrice1ForSelCurrency;
                switch (index)
                {
                    case 1:
                        price = AmountPrice2ForSelCurrency;
                        break;
                    case 2:
                        price = AmountPrice3ForSelCurrency;
                        break;
                    case 3:
                        price = AmountPrice4ForSelCurrency;
                        break;
                }
                priceData.FillFromPrice(price);
                // The slot is stored before it is returned, so the caller's change to priceData is
                // what later getters read.
                _importedAmountPrices[index] = priceData;
            }
            return priceData;
        }

        /// <summary>
        /// Works as a write-only switch. The getter always returns false. Writing true flags the
        /// imported list as dealer prices and creates the list if needed. Writing false does
        /// nothing, so the flag cannot be cleared through this property.
        /// </summary>
        public bool AmountPricesByDealer
        {
            get
            {
                return false;
            }
            set
            {
                if (value)
                {
                    createImportedAmountPrices();
                    _importedAmountPrices.ByDealerPrices = true;
                }
            }
        }

        /// <summary>
        /// The fallback order is the imported slot 0, then the stored tier-1 price, then
        /// int.MinValue as a "no value" marker. Example: with no import and no stored tiers, the
        /// getter returns -2147483648.
        /// </summary>
        public double AmountPrice1
        {
            get
            {
                AmountPriceData priceData = getAmountPriceData(0);
                if (priceData != null) return priceData.Value;
                else return (AmountPrice1ForSelCurrency != null) ? AmountPrice1ForSelCurrency.Value : int.MinValue;
            }
            // The setter compares the value with the getter first. Writing the value already in
            // effect, for example an import row repeating the stored price, creates no imported
            // slot.
            set { if (AmountPrice1 != value) { var priceData = createAmountPriceData(0); priceData.Value = value; } }
        }

        /// <summary>
        /// Uses the same fallback chain as AmountPrice1 but reads ValueWithVat. The setter changes
        /// only ValueWithVat in the slot and leaves the seeded Value as it was.
        /// </summary>
        public double AmountPrice1WithVat
        {
            get
            {
                AmountPriceData priceData = getAmountPriceData(0);
                if (priceData != null) return priceData.ValueWithVat;
                else return (AmountPrice1ForSelCurrency != null) ? AmountPrice1ForSelCurrency.ValueWithVat : int.MinValue;
            }
            set { if (AmountPrice1WithVat != value) { var priceData = createAmountPriceData(0); priceData.ValueWithVat = value; } }
        }

        /// <summary>
        /// The minimum quantity for tier 1 follows the same imported-then-stored-then-int.MinValue
        /// order.
        /// </summary>
        public double MinAmount1
        {
            get
            {
                AmountPriceData priceData = getAmountPriceData(0);
                if (priceData != null) return priceData.MinAmount;
                else return (AmountPrice1ForSelCurrency != null) ? AmountPrice1ForSelCurrency.MinAmount : int.MinValue;
            }
            // A write is skipped when it would put 0 over the int.MinValue marker, so a 0 in an
            // import column does not bring a missing tier into existence. Example: if MinAmount1
            // is int.MinValue, writing 0 does nothing. If MinAmount1 is 5, writing 0 creates the
            // slot with MinAmount 0.
            set { if ((MinAmount1 != value) && ((value != 0.0) || (MinAmount1 != int.MinValue))) { var priceData = createAmountPriceData(0); priceData.MinAmount = value; } }
        }

        /// <summary>
        /// Tier 2 reads slot 1, and its stored fallback is AmountPrice2ForSelCurrency.
        /// </summary>
        public double AmountPrice2
        {
            get
            {
                AmountPriceData priceData = getAmountPriceData(1);
                if (priceData != null) return priceData.Value;
                else return (AmountPrice2ForSelCurrency != null) ? AmountPrice2ForSelCurrency.Value : int.MinValue;
            }
            // As with tier 1, an unchanged value does not create slot 1.
            set { if (AmountPrice2 != value) { var priceData = createAmountPriceData(1); priceData.Value = value; } }
        }

        /// <summary>
        /// This is the tier-2 price including VAT, with the same fallback chain.
        /// </summary>
        public double AmountPrice2WithVat
        {
            get
            {
                AmountPriceData priceData = getAmountPriceData(1);
                if (priceData != null) return priceData.ValueWithVat;
                else return (AmountPrice2ForSelCurrency != null) ? AmountPrice2ForSelCurrency.ValueWithVat : int.MinValue;
            }
            set { if (AmountPrice2WithVat != value) { var priceData = createAmountPriceData(1); priceData.ValueWithVat = value; } }
        }

        /// <summary>
        /// This is the tier-2 minimum quantity, read from slot 1.
        /// </summary>
        public double MinAmount2
        {
            get
            {
                AmountPriceData priceData = getAmountPriceData(1);
                if (priceData != null) return priceData.MinAmount;
                else return (AmountPrice2ForSelCurrency != null) ? AmountPrice2ForSelCurrency.MinAmount : int.MinValue;
            }
            set
            {
                // This applies the same 0-over-marker guard as MinAmount1, on slot 1.
                if ((MinAmount2 != value) && ((value != 0.0) || (MinAmount2 != int.MinValue))) { var priceData = createAmountPriceData(1); priceData.MinAmount = value; }
            }
        }

        /// <summary>
        /// Tier 3 uses slot 2 and AmountPrice3ForSelCurrency.
        /// </summary>
        public double AmountPrice3
        {
            get
            {
                AmountPriceData priceData = getAmountPriceData(2);
                if (priceData != null) return priceData.Value;
                else return (AmountPrice3ForSelCurrency != null) ? AmountPrice3ForSelCurrency.Value : int.MinValue;
            }
            // Writing a value that is already in effect creates no slot.
            set { if (AmountPrice3 != value) { var priceData = createAmountPriceData(2); priceData.Value = value; } }
        }

        /// <summary>
        /// This is the tier-3 price including VAT.
        /// </summary>
        public double AmountPrice3WithVat
        {
            get
            {
                AmountPriceData priceData = getAmountPriceData(2);
                if (priceData != null) return priceData.ValueWithVat;
                else return (AmountPrice3ForSelCurrency != null) ? AmountPrice3ForSelCurrency.ValueWithVat : int.MinValue;
            }
            set { if (AmountPrice3WithVat != value) { var priceData = createAmountPriceData(2); priceData.ValueWithVat = value; } }
        }

        /// <summary>
        /// This is the tier-3 minimum quantity, read from slot 2.
        /// </summary>
        public double MinAmount3
        {
            get
            {
                AmountPriceData priceData = getAmountPriceData(2);
                if (priceData != null) return priceData.MinAmount;
                else return (AmountPrice3ForSelCurrency != null) ? AmountPrice3ForSelCurrency.MinAmount : int.MinValue;
            }
            // This applies the same 0-over-marker guard as the other minimum-quantity setters.
            set { if ((MinAmount3 != value) && ((value != 0.0) || (MinAmount3 != int.MinValue))) { var priceData = createAmountPriceData(2); priceData.MinAmount = value; } }
        }

        /// <summary>
        /// Tier 4 falls back to AmountPrice4ForSelCurrency. That accessor returns null when fewer
        /// than four stored tiers exist, so this getter then yields int.MinValue.
        /// </summary>
        public double AmountPrice4
        {
            get
            {
                AmountPriceData priceData = getAmountPriceData(3);
                if (priceData != null) return priceData.Value;
                else return (AmountPrice4ForSelCurrency != null) ? AmountPrice4ForSelCurrency.Value : int.MinValue;
            }
            // Writing a value that is already in effect creates no slot.
            set { if (AmountPrice4 != value) { var priceData = createAmountPriceData(3); priceData.Value = value; } }
        }

        /// <summary>
        /// This is the tier-4 price including VAT, read from slot 3.
        /// </summary>
        public double AmountPrice4WithVat
        {
            get
            {
                AmountPriceData priceData = getAmountPriceData(3);
                if (priceData != null) return priceData.ValueWithVat;
                else return (AmountPrice4ForSelCurrency != null) ? AmountPrice4ForSelCurrency.ValueWithVat : int.MinValue;
            }
            set { if (AmountPrice4WithVat != value) { var priceData = createAmountPriceData(3); priceData.ValueWithVat = value; } }
        }

        /// <summary>
        /// This is the tier-4 minimum quantity, read from slot 3.
        /// </summary>
        public double MinAmount4
        {
            get
            {
                AmountPriceData priceData = getAmountPriceData(3);
                if (priceData != null) return priceData.MinAmount;
                else return (AmountPrice4ForSelCurrency != null) ? AmountPrice4ForSelCurrency.MinAmount : int.MinValue;
            }
            // This applies the same 0-over-marker guard, which keeps a 0 import value from
            // creating a fourth tier.
            set { if ((MinAmount4 != value) && ((value != 0.0) || (MinAmount4 != int.MinValue))) { var priceData = createAmountPriceData(3); priceData.MinAmount = value; } }
        }
        #endregion

        #region File Stream Methods: 
        /// <summary>
        /// Runs the file clone procedure with a new key and an old key. Each key is the string hash
        /// code of a GUID concatenated with the file name, so the same file name under two
        /// different GUIDs gives two different keys.
        /// </summary>
        private void CloneOtherFile(string guid, string fileName, string oldGuid)
        {
            List<SqlParameter> parms = new List<SqlParameter>();
            // A null or empty guid sends a null @guidID. Any other text must parse as a GUID,
            // otherwise the Guid constructor throws FormatException before the procedure is
            // called.
            if (string.IsNullOrEmpty(guid)) parms.Add(new SqlParameter("@guidID", null));
            else parms.Add(new SqlParameter("@guidID", new Guid(guid)));
            parms.Add(new SqlParameter("@newHash", (guid + fileName).GetHashCode()));
            parms.Add(new SqlParameter("@oldHash", (oldGuid + fileName).GetHashCode()));
            parms.Add(new SqlParameter("@level", 5));
            _BusinessCore.DBEngineMod.ExecuteNonQuery("Product.CloneOtherFile", CommandType.StoredProcedure, "[DSG_SQLFS_File_Clone]", parms.ToArray());
        }
        /// <summary>
        /// Clones a file identified by the old GUID and returns the procedure's scalar result as
        /// text, or null when the call returns null. oldGuid must be a valid GUID string.
        /// </summary>
        private string CloneSimplePicture(string oldGuid)
        {
            string pictureName = null;
            List<SqlParameter> parms = new List<SqlParameter>();
            parms.Add(new SqlParameter("@guidID", new Guid(oldGuid)));
            object res = _BusinessCore.DBEngineMod.ExecuteScalar("Product.CloneSimplePicture", CommandType.StoredProcedure, "[DSG_SQLFS_File_Clone_ByGuid]", parms.ToArray());
            if (res != null) pictureName = res.ToString();
            return pictureName;
        }
        /// <summary>
        /// Clones an icon from the old GUID to the new GUID for the given sub-level and returns the
        /// scalar result as text, or null. Both GUID strings must parse.
        /// </summary>
        private string CloneIcon(string oldGuid, string newGuid, int SubLevelID)
        {
            string pictureName = null;
            List<SqlParameter> parms = new List<SqlParameter>();
            parms.Add(new SqlParameter("@guidID", new Guid(oldGuid)));
            parms.Add(new SqlParameter("@newguidid", new Guid(newGuid)));
            parms.Add(new SqlParameter("@sublevelid", SubLevelID));
            object res = _BusinessCore.DBEngineMod.ExecuteScalar("Product.CloneIcon", CommandType.StoredProcedure, "[DSG_SQLFS_Icon_Clone]", parms.ToArray());
            if (res != null) pictureName = res.ToString();
            return pictureName;
        }
        #endregion

        #region specialProductImport
        /// <summary>
        /// Zajišťuje kategorii produktu
        /// </summary>
        /// <returns></returns>
        private Level AssignLevelPath(string s)
        {
            // Returns the deepest level named by the path. The walk normally starts under
            // MainLevelForCategories. When the first segment equals the root level's name
            // (case-insensitive) and the second segment names a direct child of the root, the walk
            // starts at that child with segment index 2. Example: with root "Shop" and a child
            // "Toys", the path "Shop/Toys/Cars" finds or creates Cars under Toys. s must not be
            // null.
            string[] levels = s.Split('/');
            Level mainLevel = _BusinessCore.GetLevelRoot();
            Level retLevel = _BusinessCore.SpecialProductImport.MainLevel;
            Level parentLevel = _BusinessCore.SpecialProductImport.MainLevelForCategories;
            int startLevelIndex = 0;

            //Pokud je v cestě i hlavní úroveň, musíme postupovat jinak
            if (String.Compare(levels[0], mainLevel.Name, true)==0)
            {
                if (levels.Length > 1)
                {
                    for(int i =0; i < mainLevel.ChildLevels.Count; i++)
                    {
                        Level cl = mainLevel.ChildLevels[i];
                        if (String.Compare(cl.Name, levels[1], true) == 0)
                        {
                            parentLevel = cl;
                            startLevelIndex = 2;
                            break;
                        }
                    }
                    
                }
            }

            if (levels.Length > 0)
            {
                for (int i = startLevelIndex; i < levels.Length; i++)
                {
                    string level = levels[i];
                    // Empty segments produced by leading, trailing or doubled slashes are skipped.
                    // For example, "A//B" walks A and then B. A path with no non-empty segment
                    // returns the import's MainLevel unchanged.
                    if (level != string.Empty)
                    {
                        retLevel = SetChildLevel(parentLevel, level);
                        parentLevel = retLevel;
                    }
                }

            }
            return retLevel;
        }

        /// <summary>
        /// Looks for a direct child whose name matches the segment ignoring case, by comparing
        /// ToLower values, and returns the first match. Otherwise it creates a sub-level with that
        /// name and calls Save on it at once. Levels created during a path import therefore exist
        /// independently of whether the product itself is saved.
        /// </summary>
        private Level SetChildLevel(Level ParentLevel, string level)
        {
            for (int i = 0 ;i < ParentLevel.ChildLevels.Count; i ++)
            {
                if (ParentLevel.ChildLevels[i].Name.ToLower() == level.ToLower())
                {
                    return ParentLevel.ChildLevels[i];
                }
            }
            //Deep není potřeba nastavovat, zpracovalo by se až vnitřně při uložení
            Level ret = ParentLevel.CreateSubLevel();
            ret.Name = level;
            ret.Save();
            return ret;           
        }

        /// <summary>
        /// While a special product import runs, this decides how deletion is handled for this
        /// product. A product of another supplier returns true without calling the base method.
        /// LevelPathAssigned is set so that a later LevelPath write will not drop the level
        /// assignments a second time. Outside an import, the base method always decides.
        /// </summary>
        public override bool SignedAsDeleted(bool ForceDelete)
        {
            try
            {
                if (_BusinessCore.SpecialProductImport != null)
                {
                    if (_BusinessCore.SpecialProductImport.Supplier != null)
                    {
                        if (!this.IDSupplier.Equals(_BusinessCore.SpecialProductImport.Supplier.IDSupplier)) return true;
                    }
                    LevelPathAssigned = true;

                    #region Before import to special level ...
                    if (_BusinessCore.SpecialProductImport.MainLevel != null)
                    {
                        // When a main level is configured, DELETEINLEVELS only removes the product
                        // from the main level and its sub-levels, and returns true without the
                        // base deletion. DELETESELDEPARTMENT deletes through the base method only
                        // when the product sits in or under the main level. Any other DropWay uses
                        // the base method.
                        switch (_BusinessCore.SpecialProductImport.DropWay)
                        {
                            case SpecialProductImport.EnumDropWay.DELETEINLEVELS:
                                DropFromSelectedLevel();
                                return true;
                            case SpecialProductImport.EnumDropWay.DELETESELDEPARTMENT:
                                if (IsExistInSelCategory()) return base.SignedAsDeleted(ForceDelete);
                                else return true;
                            default:
                                return base.SignedAsDeleted(ForceDelete);
                        }
                        
                    }
                    #endregion
                    return base.SignedAsDeleted(ForceDelete);
                }
                else                
                    return base.SignedAsDeleted(ForceDelete);
            }
            finally
            {
                if (SaveState == EnumSaveState.DELETED || SaveState == EnumSaveState.FORCEDELETED)
                {
                }
            }
        }
        #endregion

        #region PlainTextField
        public string Description_PlainText
        {
            get
            {
                // Converts the HTML description to plain text with SafeHtml.HTMLToPlainText on
                // every read. Nothing is cached.
                return SafeHtml.HTMLToPlainText(Description);
            }

        }

        public string Name_PlainText
        {
            get
            {
                // Converts the product name to plain text on every read, in the same way as the
                // description.
                return SafeHtml.HTMLToPlainText(Name);
            }

        }

        public string Description_PlainText512
        {
            get
            {
                string s = SafeHtml.HTMLToPlainText(Description);
                // The text is cut to at most 512 characters: a 600-character text returns its
                // first 512. Null or empty results are returned unchanged.
                if (!string.IsNullOrEmpty(s))
                    if (s.Length > 512) s = s.Substring(0, 512);
                return s;
            }

        }

        public string EnhancedDescription_PlainText
        {
            get
            {
                // Converts the enhanced description to plain text with the same converter.
                return SafeHtml.HTMLToPlainText(EnhancedDescription);
            }

        }

        /// <summary>
        /// Pokud je definovaná speciální kategorie, která je jednou z asoc. kategorií, pak vrací hodnotu True
        /// V ostatních případech vrací false
        /// </summary>
        /// <returns></returns>
        private bool IsExistInSelCategory()
        {
            Level rLevel;
            // Returns true on the first assignment that either is the import's MainLevel or has
            // MainLevel among its parent levels, looked up by primary key. The caller must ensure
            // that SpecialProductImport.MainLevel is not null; SignedAsDeleted checks this before
            // calling.
            for (int i = 0; i < Inlevels.Count; i++)
            {
                if (Inlevels[i].IDLevel == _BusinessCore.SpecialProductImport.MainLevel.IDLevel)
                {
                    rLevel = Inlevels[i].Level;
                }
                else
                {
                    rLevel = (Level)Inlevels[i].Level.ParentLevels.FindByPrimaryKey(_BusinessCore.SpecialProductImport.MainLevel.IDLevel);
                }

                // jeden z asoc kategorií je naše vkládací kategorie
                if (rLevel != null) return true;
            }
            return false;
        }
        #endregion

        #region Meziprodukt pro searchengines

        /// <summary>
        /// Kompletní cesta k obrázku produktu nastavená v metodě GetOverViewSet
        /// </summary>
        public string FullPicturePath
        {
            get
            {
                string fullPicturePath = this.Picture;
                if (!String.IsNullOrEmpty(fullPicturePath) && 
                    !fullPicturePath.StartsWith("http://") && !fullPicturePath.StartsWith("https://"))
                {
                    if (String.IsNullOrEmpty(_BusinessCore.DomainForSEO))
                    {
                        fullPicturePath = UrlPath.GetAbsoluteUrl(UrlPath.Combine(new string[] { "~/catalogue",
                                                                                 "products",
                                                                                 PICTURES_PROPERTY,
                                                                                 fullPicturePath }));
                    }
                    else
                    {
                        fullPicturePath = UrlPath.GetAbsoluteUrl(UrlPath.Combine(new string[] { "~/catalogue",
                                                                                 "products",
                                                                                 PICTURES_PROPERTY,
                                                                                 fullPicturePath }),
                                                                 _BusinessCore.DomainForSEO);
                    }
                    // The path is encoded with Server.UrlPathEncode only when an HTTP request is
                    // current. Outside a request, the absolute URL is returned unencoded.
                    if (System.Web.HttpContext.Current != null && System.Web.HttpContext.Current.Request != null)
                    {
                        fullPicturePath = System.Web.HttpContext.Current.Server.UrlPathEncode(fullPicturePath);
                    }
                }
                return fullPicturePath;
            }
        }

        /// <summary>
        /// Obrázek OverView pouze pro základní set polí v carrie productu pro searchengines
        /// </summary>
        public string PictureForSearchEngines
        {
            get
            {
                // A thumbnail is preferred when one is set, otherwise the full picture URL is
                // used.
                if (String.IsNullOrEmpty(Thumbnail)) return FullPicturePath; else return FullThumbnailPath;
            }
        }

        /// <summary>
        /// Text defaultní definované kategorie v definovaném jazyce
        /// </summary>
        public string CategoryText
        {
            get
            {
                // The default level is recomputed on every read, because
                // SetDefaultLevelForSearchengine reassigns _DefaultLevelForSearch each time.
                SetDefaultLevelForSearchengine();
                return _DefaultLevelForSearch.Name;
            }
        }

        /// <summary>
        /// URL defaultní definované kategorie
        /// </summary>
        public string CategoryUrl
        {
            get
            {
                // Recomputes the default level and returns its Url.
                SetDefaultLevelForSearchengine();
                return _DefaultLevelForSearch.Url;
            }
        }

        /// <summary>
        /// Úplný název kategorie v definovaném jazyce /seo/
        /// </summary>
        public string FullCategoryText
        {
            get
            {
                // Recomputes the default level and returns its full name, with the parts joined by
                // "|".
                SetDefaultLevelForSearchengine();
                return _DefaultLevelForSearch.GetFullName("|", false);
            }
        }

        public Level DefaultLevelForSearch
        {
            get
            {
                // Exposes the same recomputed level object that the category text and URL getters
                // use.
                SetDefaultLevelForSearchengine();
                return _DefaultLevelForSearch;
            }

        }

        /// <summary>
        /// The selection method is read once from the feed settings and cached in the nullable
        /// field. Later changes to XmlFeedMode or XmlFeedSettings are not seen by this product
        /// instance unless the setter overrides the cached value.
        /// </summary>
        private XmlFeedSettings.EnumLevelSelectionMethod FeedLevelSelectionMethod
        {
            get
            {
                if (_feedLevelSelectionMethod.HasValue) return _feedLevelSelectionMethod.Value;
                else
                {
                    _feedLevelSelectionMethod = getFeedLevelSelectionMethod();
                    return _feedLevelSelectionMethod.Value;
                }
            }
            set
            {
                _feedLevelSelectionMethod = value;
            }
        }

        private void SetDefaultLevelForSearchengine()
        {
            SetDefaultLevelForSearchengine(FeedLevelSelectionMethod);
        }

        /// <summary>
        /// Získá metodu výběru kategorie v závislosti na datové feedám XMLFeedSettings
        /// </summary>
        /// <returns></returns>
        private XmlFeedSettings.EnumLevelSelectionMethod getFeedLevelSelectionMethod()
        {
            // The feed's own LevelSelectionMethod is used only in feed mode with settings present.
            // In every other case, the core default method is used.
            if (_BusinessCore.XmlFeedMode)
            {
                if (_BusinessCore.XmlFeedSettings != null)
                {
                    return _BusinessCore.XmlFeedSettings.LevelSelectionMethod;
                }
            }
            return _BusinessCore.getDefaultFeedLevelSelectionMethod();
        }

        private void SetDefaultLevelForSearchengine(XmlFeedSettings.EnumLevelSelectionMethod levelSelectionMethod)
        {
            // An explicit main level from GetMainLevel wins. The FIRST or DEEPEST rule runs only
            // when there is none, and FIRST also handles any other enum value. When nothing is
            // found, the root level is used as the final fallback.
            _DefaultLevelForSearch = GetMainLevel();

            //Pokud je dostupné nastavení zůstane
            if (_DefaultLevelForSearch == null)
            {
                switch (levelSelectionMethod)
                {
                    case XmlFeedSettings.EnumLevelSelectionMethod.FIRST:
                    default:
                        SetDefaultLevelForSearchengineFirst();
                        break;
                    case XmlFeedSettings.EnumLevelSelectionMethod.DEEPEST:
                        SetDefaultLevelForSearchengineDeepest();
                        break;

                }
            }

            //Pokud není defaultní kategorie nastavena, nastaví se defaultní kategorie ze seznamu kategorií      
            if (_DefaultLevelForSearch == null) _DefaultLevelForSearch = _BusinessCore.GetLevelRoot();
        }

        private void SetDefaultLevelForSearchengineFirst()
        {
            // Walks ProductLevels in order and skips ROOT levels. The first CATEGORY level wins
            // and ends the walk, even over an earlier candidate. When LevelRootForSEO is set and
            // is not a root, only a category at or below it qualifies. Other level types are kept
            // as candidates, and a lower Type value replaces the current one. Example: [ROOT,
            // DEPARTMENT D, CATEGORY outside the SEO root, CATEGORY C2 under it] selects C2.
            // Without C2, the result is D.
            if (_DefaultLevelForSearch == null)
            {
                Level pLevel;
                for (int i = 0; i < ProductLevels.Count; i++)
                {
                    pLevel = ProductLevels[i];
                    if (pLevel.Type == (short)EnumLevelType.ROOT) //Present není algoritmem přijímanou kategorií
                    {
                        continue;
                    }
                    if (pLevel.Type == (short)EnumLevelType.CATEGORY) //hlavní kategorie se prohlašuje za dostatečně prioritní pro výeběr
                    {
                        if (_BusinessCore.LevelRootForSEO != null && _BusinessCore.LevelRootForSEO.Type != (short)EnumLevelType.ROOT)
                        {
                            if (pLevel.IDLevel == _BusinessCore.LevelRootForSEO.IDLevel || pLevel.ParentLevels.FindByPrimaryKey(_BusinessCore.LevelRootForSEO.IDLevel) != null)
                            {
                                _DefaultLevelForSearch = pLevel;
                                break;
                            }
                        }
                        else
                        {
                            _DefaultLevelForSearch = pLevel;
                            break;
                        }
                    }
                    else
                    {
                        if (_DefaultLevelForSearch == null || _DefaultLevelForSearch.Type > pLevel.Type)
                        {
                            _DefaultLevelForSearch = pLevel;
                        }
                    }
                }
                //Pokud není defaultní kategorie nastavena, nastaví se defaultní kategorie ze seznamu kategorií
                if (_DefaultLevelForSearch == null) _DefaultLevelForSearch = _BusinessCore.GetLevelRoot();
            }
        }

        private void SetDefaultLevelForSearchengineDeepest()
        {
            // Collects CATEGORY levels at or below LevelRootForSEO when that root is set and is
            // not ROOT. When that finds none, or no such root exists, every non-ROOT level of any
            // type is collected instead.
            if (_DefaultLevelForSearch == null)
            {
                Level pLevel;
                List<Level> lstLevels = new List<Level>();

                if (_BusinessCore.LevelRootForSEO != null && _BusinessCore.LevelRootForSEO.Type != (short)EnumLevelType.ROOT)
                {
                    for (int i = 0; i < ProductLevels.Count; i++)
                    {
                        pLevel = ProductLevels[i];
                        if (pLevel.Type == (short)EnumLevelType.ROOT) continue;
                        if (pLevel.Type == (short)EnumLevelType.CATEGORY) //Add only to main levels
                        {
                            if (pLevel.IDLevel == _BusinessCore.LevelRootForSEO.IDLevel || pLevel.ParentLevels.FindByPrimaryKey(_BusinessCore.LevelRootForSEO.IDLevel) != null)
                            {
                                lstLevels.Add(pLevel);
                            }
                        }
                    }
                }

                if (_BusinessCore.LevelRootForSEO == null || _BusinessCore.LevelRootForSEO.Type == (short)EnumLevelType.ROOT || lstLevels.Count == 0)
                {
                    for (int i = 0; i < ProductLevels.Count; i++)
                    {
                        pLevel = ProductLevels[i];
                        if (pLevel.Type == (short)EnumLevelType.ROOT) continue;
                        lstLevels.Add(pLevel);
                    }
                }


                int maxLevelDeep = 0;
                Level temp_pLevel = null;
                // Keeps the first level with the strictly greatest LevelDeep. Example: depths 2,
                // 3, 3 select the first level with depth 3. Because maxLevelDeep starts at 0, a
                // level with depth 0 or less is never chosen, and the root fallback applies.
                for (int i = 0; i < lstLevels.Count; i++)
                {
                    pLevel = lstLevels[i];
                    if (pLevel.LevelDeep > maxLevelDeep)
                    {
                        maxLevelDeep = pLevel.LevelDeep;
                        temp_pLevel = pLevel;
                    }
                }
                if (temp_pLevel != null) _DefaultLevelForSearch = temp_pLevel;
                //Pokud není defaultní kategorie nastavena, nastaví se defaultní kategorie ze seznamu kategorií
                if (_DefaultLevelForSearch == null) _DefaultLevelForSearch = _BusinessCore.GetLevelRoot();
            }
        }


        public int DefaultLevelID
        {
            get
            {
                SetDefaultLevelForSearchengine();
                // 1 is returned only when the default level is still null after the fallback to
                // GetLevelRoot.
                if (_DefaultLevelForSearch == null) return 1; else return _DefaultLevelForSearch.IDLevel;
            }
        }

        public string Url
        {
            get
            {
                // The URL is built only when _Url equals string.Empty. Any other value, including
                // null, is returned as already cached.
                if (_Url == string.Empty)
                {
                    // The friendly URL manager is tried first and writes its result into _Url
                    // through the out parameter. When there is no manager or it returns false,
                    // that value is replaced by a query-string URL built from PrimaryKey, always
                    // with the http scheme.
                    if (_BusinessCore.FriendlyUrlManager == null || !_BusinessCore.FriendlyUrlManager.CreateFriendlyURLForObject(this, true, null, null, null, true, _BusinessCore.DomainForSEO, false, out _Url))
                    {
                        if (String.IsNullOrEmpty(_BusinessCore.DomainForSEO))
                        {

                            _Url = "http://" + _BusinessCore.WebAppDomain + "/scripts/shop.aspx?action=doviewproductdetail&productid=" + PrimaryKey;
                        }
                        else
                        {
                            _Url = "http://" + _BusinessCore.DomainForSEO + "/scripts/shop.aspx?action=doviewproductdetail&productid=" + PrimaryKey;
                        }


                    }
                }
                return _Url;
            }
        }

        /// <summary>
        /// Kompletní cesta k thumbnailu produktu nastavená v metodě GetOverViewSet
        /// </summary>
        public string FullThumbnailPath
        {
            get
            {
                // Builds the URL in the same way as FullPicturePath, but under THUMBS_PROPERTY.
                string fullPicturePath = this.Thumbnail;
                try
                {
                    if (!String.IsNullOrEmpty(fullPicturePath) &&
                                   !fullPicturePath.StartsWith("http://") && !fullPicturePath.StartsWith("https://"))
                    {
                        if (String.IsNullOrEmpty(_BusinessCore.DomainForSEO))
                        {
                            fullPicturePath = UrlPath.GetAbsoluteUrl(UrlPath.Combine(new string[] { "~/catalogue",
                                                                                     "products",
                                                                                     THUMBS_PROPERTY,
                                                                                     fullPicturePath }));
                        }
                        else
                        {
                            fullPicturePath = UrlPath.GetAbsoluteUrl(UrlPath.Combine(new string[] { "~/catalogue",
                                                                                     "products",
                                                                                     THUMBS_PROPERTY,
                                                                                     fullPicturePath }),
                                                                     _BusinessCore.DomainForSEO);
                        }
                        if (System.Web.HttpContext.Current != null && System.Web.HttpContext.Current.Request != null)
                        {
                            fullPicturePath = System.Web.HttpContext.Current.Server.UrlPathEncode(fullPicturePath);
                        }
                    }
                }
                catch (Exception)
                {
                    //Nothing, zjišťuje se pod kontextem potenciálně příchozích/odchozích nebezpečných dat
                }

                return fullPicturePath;
            }
        }

        /// <summary>
        /// Uložená katalogová cena s DPH - vlastnost se nastaví v metodě GetOverViewSet
        /// </summary>
        public double CataloguePriceWithVat
        {
            get
            {
                // Returns the stored field as it is. No currency conversion or VAT calculation
                // happens here.
                return _CataloguePriceWithVat;
            }
        }

        /// <summary>
        /// Uložená cena - vlastnost se nastaví v metodě GetOverViewSet
        /// </summary>
        public double Price
        {
            get
            {
                // Returns the stored field without recalculating it.
                return _Price;
            }
        }

        /// <summary>
        /// Uložená cena s DPH - vlastnost se nastaví v metodě GetOverViewSet
        /// </summary>
        public double PriceWithVat
        {
            get
            {
                // Returns the stored field without recalculating it.
                return _PriceWithVat;
            }
        }

        #endregion

        #region Products and Categories ICompare Zoning        

        /// <summary>
        /// Cesta kategorie produktu; při speciálním importu přiřazuje produkt do kategorie dle cesty
        /// </summary>
        public string LevelPath
        {
            get
            {
                // With no active language, the path is an empty string.
                if (_BusinessCore.ActiveLanguage == null) return string.Empty;

                bool hasNonInherited = false;
                Level level = null;
                // Picks one assignment. The first becomes the candidate, and a later one replaces
                // it only with a lower Type value. While the candidate is non-inherited, inherited
                // assignments are skipped. The first non-inherited CATEGORY ends the search.
                for (int i = 0; i < Inlevels.Count; i++)
                {
                    Inlevels curInLevel = Inlevels[i];
                    if (level != null)
                    {
                        // po nalezení neděděné kategorie se děděné přeskakují
                        if (hasNonInherited && curInLevel.Inherited) continue;

                        // přednost má kategorie s nižším typem
                        if (curInLevel.Level.Type >= level.Type) continue;
                    }

                    level = curInLevel.Level;
                    hasNonInherited = !curInLevel.Inherited;

                    if (hasNonInherited && level.Type == (short)EnumLevelType.CATEGORY) break;
                }

                if (level == null) return string.Empty;
                // A product whose chosen level is the root has no path, so the getter returns an
                // empty string.
                if (level.Type == (short)EnumLevelType.ROOT) return string.Empty;

                List<string> list = new List<string>();
                list.Add(level.Name);

                LevelParentCollection parentLevels = level.ParentLevels;
                if (parentLevels == null) return string.Empty;

                // Root-type parents are left out. After Reverse, the level's own name comes last.
                // Example: level "Cars" with parents "Toys" and a root gives "Toys/Cars".
                foreach (Level parentLevel in parentLevels)
                {
                    if (parentLevel.Type == (short)EnumLevelType.ROOT) continue;
                    list.Add(parentLevel.Name);
                }

                list.Reverse();

                return string.Join("/", list.ToArray());
            }
            set
            {
                // The setter acts only during a special product import. Otherwise writes are
                // ignored.
                if (_BusinessCore.SpecialProductImport != null)
                {
                    // With AssignOnlyNew, products that are not newly inserted keep their
                    // categories, but are still marked as assigned.
                    if (_BusinessCore.SpecialProductImport.AssignOnlyNew && SaveState != EnumSaveState.INSERTED)
                    {
                        LevelPathAssigned = true;
                        return;
                    }

                    if (_BusinessCore.SpecialProductImport.DropOldInLevels)
                    {
                        // Old assignments under the main level are dropped only before the first
                        // path assignment for this product. Later paths, or a SignedAsDeleted call
                        // that already set the flag, add to the assignments without dropping them.
                        if (!LevelPathAssigned)
                        {
                            DropFromSelectedLevel();
                        }
                    }
                    // An empty path resolves to the import's MainLevel, so the product is still
                    // attached there.
                    Level curLevel = AssignLevelPath(value);
                    if (curLevel != null)
                        AddNewLevel(curLevel);
                    LevelPathAssigned = true;
                }
            }
        }

        private ProductLevelCollection InCategoriesForLevelPath
        {
            get
            {
                // The list is built once and cached. It holds non-inherited CATEGORY levels first,
                // then CATEGORIZATION levels, then DEPARTMENT levels, each group in Inlevels
                // order, and no other types. This order decides which level each LevelPathN index
                // refers to. Later changes to Inlevels do not rebuild it.
                if (_inCategoriesForLevelPath == null)
                {
                    _inCategoriesForLevelPath = new ProductLevelCollection(_BusinessCore, "inCategoriesForLevelPath", this);
                    //Filled jako parametr by vždy měl být true (jinak se neřeší správně)
                    _inCategoriesForLevelPath.ManuallyFilled = true;

                    int i;
                    Inlevels pic;

                    for (i = 0; i < Inlevels.Count; i++)
                    {
                        pic = Inlevels[i];
                        if (pic.Inherited) continue;
                        if (pic.Level.Type == (short)EnumLevelType.CATEGORY)
                        {
                            _inCategoriesForLevelPath.Add(pic.Level);
                        }
                    }

                    for (i = 0; i < Inlevels.Count; i++)
                    {
                        pic = Inlevels[i];
                        if (pic.Inherited) continue;
                        if (pic.Level.Type == (short)EnumLevelType.CATEGORIZATION)
                        {
                            _inCategoriesForLevelPath.Add(pic.Level);
                        }
                    }


                    for (i = 0; i < Inlevels.Count; i++)
                    {
                        pic = Inlevels[i];
                        if (pic.Inherited) continue;
                        if (pic.Level.Type == (short)EnumLevelType.DEPARTMENT)
                        {
                            _inCategoriesForLevelPath.Add(pic.Level);
                        }
                    }
                }
                return _inCategoriesForLevelPath;
            }
        }

        //Setup LevelPathN (N=1,2,3,..)
        private void setLevelPath(int index, string path)
        {
            // Acts only during a special product import. A null or empty path clears the slot
            // instead of resolving a level. Example: with two entries, writing LevelPath4 throws
            // EInvalidLevelPathIndex, and the message names 4 (index+1). Writing LevelPath3
            // appends. Writing LevelPath2 replaces index 1.
            if (_BusinessCore.SpecialProductImport != null)
            {
                Level pic = null;

                if (!string.IsNullOrEmpty(path))
                    pic = AssignLevelPath(path);

                //kontrola indexu soucasne vlozene kategorie
                if (InCategoriesForLevelPath.Count < index && pic != null)
                {
                    throw new EInvalidLevelPathIndex(string.Format("Přiřazuje se cesta kategorie do vlastnosti LevelPath{0}, ačkoliv předchozí je prázdná", (index + 1)));
                }
                else if (InCategoriesForLevelPath.Count == index && pic != null)
                {
                    //V sledovaném indexu není žádná kategorie, ale prosté se přidá
                    InCategoriesForLevelPath.Add(pic);
                }
                else if (pic != null)
                {
                    //Vyměna kategorie na indexu za novou
                    InCategoriesForLevelPath.RemoveItem(index);
                    InCategoriesForLevelPath.Insert(pic, index);
                }
                else if (pic == null && InCategoriesForLevelPath.Count > index)
                {
                    //Odebrání kategorie na indexu
                    InCategoriesForLevelPath.RemoveItem(index);
                }
            }
        }

        //Getup LevelPathN (N=1,2,3,..)
        public string LevelPath1
        {
            // LevelPath1 through LevelPath5 can be read and written. Each maps to a zero-based
            // index into InCategoriesForLevelPath.
            get
            {
                if (_BusinessCore.ActiveLanguage == null) return string.Empty;
                return getLevelPath(0);
            }
            set
            {
                setLevelPath(0, value);
            }
        }

        public string LevelPath2
        {
            get
            {
                if (_BusinessCore.ActiveLanguage == null) return string.Empty;
                return getLevelPath(1);
            }
            set
            {
                setLevelPath(1, value);
            }
        }

        public string LevelPath3
        {
            get
            {
                if (_BusinessCore.ActiveLanguage == null) return string.Empty;
                return getLevelPath(2);
            }
            set
            {
                setLevelPath(2, value);
            }
        }

        public string LevelPath4
        {
            get
            {
                if (_BusinessCore.ActiveLanguage == null) return string.Empty;
                return getLevelPath(3);
            }
            set
            {
                setLevelPath(3, value);
            }
        }

        public string LevelPath5
        {
            get
            {
                if (_BusinessCore.ActiveLanguage == null) return string.Empty;
                return getLevelPath(4);
            }
            set
            {
                setLevelPath(4, value);
            }
        }

        /// <summary>
        /// LevelPath6 through LevelPath10 are read-only. These slots can only be filled by the
        /// writable properties appending entries.
        /// </summary>
        public string LevelPath6
        {
            get
            {
                if (_BusinessCore.ActiveLanguage == null) return string.Empty;
                return getLevelPath(5);
            }
        }

        public string LevelPath7
        {
            get
            {
                if (_BusinessCore.ActiveLanguage == null) return string.Empty;
                return getLevelPath(6);
            }
        }

        public string LevelPath8
        {
            get
            {
                if (_BusinessCore.ActiveLanguage == null) return string.Empty;
                return getLevelPath(7);
            }
        }

        public string LevelPath9
        {
            get
            {
                if (_BusinessCore.ActiveLanguage == null) return string.Empty;
                return getLevelPath(8);
            }
        }

        public string LevelPath10
        {
            get
            {
                if (_BusinessCore.ActiveLanguage == null) return string.Empty;
                return getLevelPath(9);
            }
        }

        private string getLevelPath(int index)
        {
            // An index past the end of the list gives an empty string rather than an exception.
            if (InCategoriesForLevelPath.Count <= index) return string.Empty;

            List<string> list = new List<string>();
            Level curLevel = InCategoriesForLevelPath[index];
            list.Add(curLevel.Name);

            LevelParentCollection parentLevels = curLevel.ParentLevels;
            // A level whose parent collection is null yields an empty string, even though its own
            // name is known.
            if (parentLevels == null) return string.Empty;

            // Unlike LevelPath, this keeps parents of root type, so the root's name can appear at
            // the start of the joined path.
            for (int i = 0; i < parentLevels.Count; i++)
            {
                Level parentItem = parentLevels[i];
                list.Add(parentItem.Name);
            }

            list.Reverse();

            return string.Join("/", list.ToArray());
        }

        private void DropFromSelectedLevel()
        {
            Level pLevel;
            // Walks backwards so that Remove(i) shifts only entries that have already been
            // visited. It removes every assignment that is the import's MainLevel or lies beneath
            // it. MainLevel must not be null.
            for (int i = Inlevels.Count - 1; i >= 0; i--)
            {
                if (Inlevels[i].Level.IDLevel == _BusinessCore.SpecialProductImport.MainLevel.IDLevel) pLevel = Inlevels[i].Level; else pLevel = (Level)(Inlevels[i].Level.ParentLevels.FindByPrimaryKey(_BusinessCore.SpecialProductImport.MainLevel.IDLevel));
                if (pLevel != null) Inlevels.Remove(i);
            }
        }


        #endregion


        #region prices in specialPriceImport

        /// <summary>
        /// Cena importovaný ceny do zvolené cílové měny. Definice v nastavení importu cen
        /// </summary>
        public double ImportedPrice
        {
            get
            {
                // Reads the base price for the import's currency and price list. The result is
                // int.MinValue when no price-import conditions are set or no such price exists.
                if (_BusinessCore.SpecialPriceImportConds != null)
                {
                    Price p = ((ProductPriceCollection)Prices).FindBasePrice(
                        _BusinessCore.SpecialPriceImportConds.ImportedCurrency.IDCurrency,
                        _BusinessCore.SpecialPriceImportConds.ImportedPriceList.PrimaryKey
                    );
                    return p != null ? p.Value : int.MinValue;
                }
                else
                    return int.MinValue;
            }
            set
            {
                // Writes go through AddNewPrice for the configured currency and price list.
                // Outside a price import, the setter does nothing.
                if (_BusinessCore.SpecialPriceImportConds != null)
                {
                    Price p = AddNewPrice(
                        _BusinessCore.SpecialPriceImportConds.ImportedCurrency,
                        _BusinessCore.SpecialPriceImportConds.ImportedPriceList
                    );
                    p.Value = value;
                }
            }
        }
        #endregion

        #region Imported property
        /// <summary>
        /// The imported-property accessors forward a fixed zero-based slot to the shared get and
        /// set helpers. Min and max values exist only for slot 0, and Value1 to Value5 map to slots
        /// 0 to 4.
        /// </summary>
        public object ImportedPropertyMaxValue1
        {
            get
            {
                int i = 0;
                return GetImportedPropertyMaxValue(i);
            }
            set
            {
                int i = 0;
                SetImportedPropertyMaxValue(value, i);
            }
        }

        public object ImportedPropertyMinValue1
        {
            get
            {
                int i = 0;
                return GetImportedPropertyMinValue(i);
            }
            set
            {
                int i = 0;
                SetImportedPropertyMinValue(value, i);
            }
        }


        public object ImportedPropertyValue1
        {
            get
            {
                int i = 0;
                return GetImportedPropertyValue(i);
            }
            set
            {
                int i = 0;
                SetImportedPropertyValue(value, i);
            }
        }

        public object ImportedPropertyValue2
        {
            get
            {
                int i = 1;
                return GetImportedPropertyValue(i);
            }
            set
            {
                int i = 1;
                SetImportedPropertyValue(value, i);
            }
        }

        public object ImportedPropertyValue3
        {
            get
            {
                int i = 2;
                return GetImportedPropertyValue(i);
            }
            set
            {
                int i = 2;
                SetImportedPropertyValue(value, i);
            }
        }

        public object ImportedPropertyValue4
        {
            get
            {
                int i = 3;
                return GetImportedPropertyValue(i);
            }
            set
            {
                int i = 3;
                SetImportedPropertyValue(value, i);
            }
        }

        public object ImportedPropertyValue5
        {
            get
            {
                int i = 4;
                return GetImportedPropertyValue(i);
            }
            set
            {
                int i = 4;
                SetImportedPropertyValue(value, i);
            }
        }

        #endregion

    }
}
