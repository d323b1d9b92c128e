/*
 * Finds grouping values that are shared by two or more products but have no main product yet, and
 * creates one main product for each by cloning one of the grouped variants.
 * createMissingMainProducts runs the SQL built by getQueryForMissingMainProducts. For each row it
 * picks a template variant according to the rule's NewMainSetting source, using
 * getBandedProductByPrice as a fallback for the min-price source. It then sets the clone's
 * grouping value, catalogue number, type and a name taken from the common part of the variant
 * names, and saves it. The name helpers compare two names either as a shared prefix or word by
 * word. setAttributesOfMainProducts then sets flags on the main products listed for the rule in
 * the #AGMainProduct temporary table.
 */
using System;
using System.Collections.Generic;                
using System.Linq;
using System.Xml.Serialization;
using System.Data;
using System.Data.SqlClient;
using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.Modules.FriendlyURL;

namespace Quaretix.InShop.Modules.Custom.AutoGrouping {
    partial class AutoGrouping {

        /// <summary>
        /// Cuts the name at the last occurrence of SuffixStartingChar and trims trailing
        /// whitespace. For example, with '-' the name "Shirt Blue - XL" becomes "Shirt Blue". Null
        /// or empty input is returned as is.
        /// </summary>
        string removeSuffixFromName(string name, NewMainSetting newMainSetting){
            if (string.IsNullOrEmpty(name)) return name;
            string resultName = name;
            int suffixStartingCharIndex = resultName.LastIndexOf(newMainSetting.SuffixStartingChar);
            // The check is > 0, not >= 0, so a separator at position 0 leaves the name unchanged
            // instead of returning an empty string. When there is no separator, the result is -1
            // and the name is also returned unchanged.
            if (suffixStartingCharIndex > 0) {
                string nameWithoutSuffix = resultName.Substring(0, suffixStartingCharIndex).TrimEnd();
                return nameWithoutSuffix;
            }

            return name;
        }

        /// <summary>
        /// Looks for one variant with the given grouping value whose numOrderingQByPrice equals
        /// qPrice within 1e-9 and is positive. Variants whose ProductBase Type is 4 are excluded.
        /// Ties prefer non-forbidden, then non-hidden rows, then the lowest catalogue number.
        /// Callers treat a result &lt;= 0 as "no product found".
        /// </summary>
        int getBandedProductByPrice(GroupingRule rule, string strGroupingValue, double qPrice) {
            var banded = new ProductTables("BandedProduct", "BandedPB", "BandedLA", "BandedDefLA", "BandedISO");
                Language language = this._core.GetLanguage(rule.LanguageCode);
                // When the rule does not use the default language, -1 is put into the BandedDefLA
                // join condition instead of a real language ID.
                int DefLanguageID = -1;
                if (rule.UseDefLanguage) {
                    DefLanguageID = this._core.GetDefaultLanguageID();
                }
                string groupingWHERE = rule.getSqlGroupingWhereCondition(banded);

                // Prefixing with " AND " lets the rule condition be appended after the fixed
                // conditions in the WHERE clause.
                var ANDWHERE = string.Empty;
                if (!string.IsNullOrEmpty(groupingWHERE)) {
                    ANDWHERE = " AND " + groupingWHERE;
                    groupingWHERE = "WHERE " + groupingWHERE;
                }

            // The price is compared inside a small tolerance instead of with equality, because the
            // values are floating point. The grouping value and price go in as SQL parameters.
            // Only field expressions, rule conditions and language IDs are spliced into the text.
            string strQry = @"select TOP 1 BandedProduct.intIDProduct  
from Product as BandedProduct  
  INNER JOIN ISObject as BandedISO ON BandedISO.intIDISObject = BandedProduct.intIDISObject and BandedISO.bitIsDeleted=0 
  INNER JOIN ProductBase as BandedPB ON BandedPB.intIDProductBase = BandedProduct.intIDProductBase  
  LEFT JOIN  ProductBaseLangAttrs as BandedLA ON BandedLA.intIDProductBase = BandedProduct.intIDProductBase and BandedLA.intIDLanguage = {CURRENTLANGUAGEID} 
  LEFT JOIN  ProductBaseLangAttrs as BandedDefLA ON BandedDefLA.intIDProductBase = BandedProduct.intIDProductBase and BandedDefLA.intIDLanguage = {DEFAULTLANGUAGEID} 
WHERE (BandedProduct.numOrderingQByPrice <= @QPrice+0.000000001  AND BandedProduct.numOrderingQByPrice >= @QPrice-0.000000001)  AND BandedProduct.numOrderingQByPrice > 0 
  AND {GroupingValueField}=@strGroupingValue  
  {ANDWHERE}  
  AND IsNull(BandedPB.Type,0) <> 4  -- neni to hlavni vyrobek 
ORDER BY IsNull(BandedProduct.bitForbidden,0), IsNull(BandedProduct.bitHidden,0), BandedPB.strCatalogueNumber  
";
                // The field expression and the conditions are built from the Banded* aliases
                // passed in ProductTables, so those aliases must match the ones written in the
                // query text above.
                string groupingValueField = rule.getSqlGroupingValueField(banded);
                strQry = strQry.Replace("{GroupingValueField}", groupingValueField);
                strQry = strQry.Replace("{ANDWHERE}", ANDWHERE);
                strQry = strQry.Replace("{CURRENTLANGUAGEID}", language.IDLanguage.ToString());
                strQry = strQry.Replace("{DEFAULTLANGUAGEID}", DefLanguageID.ToString());

                var param = new List<SqlParameter>();                
                param.Add(new SqlParameter("QPrice", qPrice));
                param.Add(new SqlParameter("strGroupingValue", strGroupingValue));

                return this.execCountQuery(strQry, param, "getting banded id by price");
        }

        /// <summary>
        /// Creates one main product per grouping value returned by the missing-main query. Rows for
        /// which no usable template variant can be found are skipped and not counted. The number of
        /// products created is stored in result.AffectedCounts.NewMainProducts.
        /// </summary>
        private void createMissingMainProducts(GroupingRule rule, bool changes, DateTime dateFrom, int rulesCount, AutoGroupingResult result) {
            var friendlyManager = FriendlyURLManagerAccessor.Current;
            // Becomes true once any new product gets friendly names. The friendly URL reload is
            // then requested a single time after the loop, not once per product.
            bool newItemRequiresFurlManagerReload = false;

            var param = new List<SqlParameter>();
            var qry = this.getQueryForMissingMainProducts(rule, changes, dateFrom, rulesCount, param);
            param.Add(new SqlParameter("IDGroupingRule", rule.IDGroupingRule));
            this.logQuery(qry, "createMissingMainProducts");

            // Switches the core's active language to the rule's language. Product loading and the
            // later lookup by ActiveLanguage.IDLanguage then work in that language. The switch
            // stays in effect after this method returns.
            if (this._core.ActiveLanguage.Code != rule.LanguageCode && !string.IsNullOrEmpty(rule.LanguageCode)) 
                this._core.ActiveLanguage = this._core.GetLanguage(rule.LanguageCode);

            int i = 0;

            using (var ds = this._core.DBEngineMod.ExecuteDataset(CommandType.Text, qry, param.ToArray()))
            {
                // Row columns: 0 is the grouping value, 1 the lowest variant ID, 2 the marked ID,
                // 3 the lowest price, and 4 the selected-product slot. Column 5 is the highest
                // variant ID; FirstName and LastName are read by name. This order must match the
                // SELECT list built in getQueryForMissingMainProducts.
                for (int r = 0; r < ds.Tables[0].Rows.Count; r++) {
                    var row = ds.Tables[0].Rows[r];
                    var groupingValue = (string)row[0];
                    int bandedID1 = (int)row[1]; 
                    int bandedItemToUse = bandedID1;
                    // Column 5 is MaxBandedProductID. It serves below as the second product when a
                    // common name part is computed.
                    int selectedProductID = (int)row[5];
                    // Any source not handled here keeps the lowest variant ID as the template.
                    switch (rule.MainSetting.NewMainSetting.Source) {
                        case NewMainSetting.NewMainSourceEnum.markedbysignitem:
                            bandedItemToUse = (int)row[2];
                            // The marked ID is 0 when no variant carries the signing flag; without
                            // CreateNewOnlyWhenMarkedExists the lowest ID is used, otherwise the
                            // value is skipped.
                            if (bandedItemToUse == 0) {
                                if (!rule.MainSetting.CreateNewOnlyWhenMarkedExists)
                                    bandedItemToUse = bandedID1;
                                else {
                                    this.DebugMessage("..skipping new main item creation for value: {0}, no marked item found", groupingValue);
                                    continue;
                                }
                            }
                            break;

                        // preferuje odvozenou z prvniho katalogoveho cisla
                        case NewMainSetting.NewMainSourceEnum.firstcataloguenumber:
                            // Column 4 holds the ID supplied by the catalogue-number join. A value
                            // of 0 falls back to the lowest variant ID.
                            bandedItemToUse = (int)row[4];
                            if (bandedItemToUse == 0)
                                bandedItemToUse = bandedID1;
                            break;
                        case NewMainSetting.NewMainSourceEnum.minpriceitem:
                            {
                                // When MinQPrice is NULL, minPrice stays Int32.MinValue. The price
                                // lookup below then cannot match, because it requires
                                // numOrderingQByPrice > 0, so the lowest ID is used instead.
                                double minPrice = Int32.MinValue;
                                if (!row.IsNull(3)) minPrice = (double)row[3];
                                var minPriceIDProduct_ = row[4];
                                int minPriceIDProduct = 0;
                                // Column 4 is the min-price subquery result. It is NULL when no
                                // variant in the group has a positive price. A value that fails to
                                // convert also leaves 0.
                                if (minPriceIDProduct_ != null && minPriceIDProduct_ != DBNull.Value) {
                                    try {
                                        minPriceIDProduct = Convert.ToInt32(minPriceIDProduct_);
                                    } catch (Exception ex) {
                                    }
                                }
                                if (minPriceIDProduct > 0) 
                                    bandedItemToUse = minPriceIDProduct;
                                else {                                    
                                    // Fallback order: first a variant found by the exact minimum
                                    // price, then the lowest variant ID from column 1. The row is
                                    // skipped only if both give no positive ID.
                                    bandedItemToUse = this.getBandedProductByPrice(rule, groupingValue, minPrice);                                    
                                    if (bandedItemToUse <= 0) {
                                        var id1 = -1;
                                        try {
                                            id1 = Convert.ToInt32(row[1]);
                                            bandedItemToUse = id1;
                                        } catch (Exception ex) {
                                        }
                                        if (bandedItemToUse <= 0) {
                                            this.DebugMessage("..skipping new main item creation for value: {0}, no item with min price found. minPrice: {1}, minPriceIDProduct: {2}", groupingValue, minPrice, minPriceIDProduct);
                                            continue;
                                        }
                                    }
                                }
                                break;
                            }
                    }                    

                        // _lastPhase holds a description of the current step. The template's
                        // catalogue number is added to it once the product is loaded.
                        this._lastPhase = "creating Main product for " + groupingValue + "  by banded IDProduct: " + bandedItemToUse.ToString();
                        Product bandedProduct = new Product(this._core, bandedItemToUse);
                        this._lastPhase += ", catnum: " + bandedProduct.CatalogueNumber;
                        this.DebugMessage(this._lastPhase);

                        var newMainProduct = bandedProduct.CloneItem();

                        // The clone starts as a copy of the template. The grouping value from this
                        // row is written into the rule's grouping field, so the new product
                        // carries the group's value.
                        newMainProduct.SetValue(rule.MainSetting.GroupingValueField.ValueField, groupingValue);
                        // If the grouping field is not the catalogue number, a new number is
                        // derived from the grouping value. Otherwise the catalogue number was just
                        // set to the grouping value and may get a prefix. For example, prefix "M-"
                        // and value "ABC" give "M-ABC".
                        if (!rule.MainSetting.GroupingValueField.IsCatalogueNumber) {
                            newMainProduct.CatalogueNumber = rule.MainSetting.GetNewCatalogueNumber(groupingValue);                            
                        }else {                            
                            if (rule.MainSetting.NewMainSetting.UseCatalogueNumberPrefix)
                                newMainProduct.CatalogueNumber = rule.MainSetting.NewMainSetting.CatalogueNumberPrefix + newMainProduct.CatalogueNumber;
                        }

                        newMainProduct.Type = (short)EnumProductType.MAINGROUPINGPRODUCT;            
                        // Name modes: strip the suffix using the template's names; take the common
                        // part of two variant names; or, when neither is set, keep the template's
                        // name.
                        if (rule.MainSetting.NewMainSetting.RemoveSuffixFromName) {
                            this.removeSuffixFromName(newMainProduct, bandedProduct, rule.MainSetting.NewMainSetting);
                        }else if(rule.MainSetting.NewMainSetting.UseCommonPartOfName){
                            var banded1Name = row["FirstName"] as string;
                            var banded2Name = row["LastName"] as string;
                            // Per-language names are computed from a second loaded product in
                            // three cases: the clone has several language attributes, or either
                            // name from the SQL row is empty. The second product is the highest
                            // variant ID, or the lowest if the highest is the template. If both
                            // equal the template, the name is left unchanged.
                            if (newMainProduct.LanguageAttrs.Count > 1 || string.IsNullOrEmpty(banded1Name) || string.IsNullOrEmpty(banded2Name)){
                                int banded2Num = selectedProductID;
                                if (banded2Num == bandedItemToUse) {
                                    banded2Num = bandedID1;
                                }
                                if (banded2Num != bandedItemToUse) {
                                    Product banded2 = new Product(_core, banded2Num);                                    
                                    this.useCommonPartOfName(newMainProduct, banded2, rule.MainSetting.NewMainSetting);                                        
                                }
                            }
                            // FirstName and LastName are the alphabetically lowest and highest
                            // names in the group. Their common part overrides only the
                            // active-language name. With the simple method, "Shirt Blue XL" and
                            // "Shirt Red M" give "Shirt".
                            if (!string.IsNullOrEmpty(banded1Name) && !string.IsNullOrEmpty(banded2Name)){
                                var sName = this.getCommonNamePart(banded1Name, banded2Name, rule.MainSetting.NewMainSetting.CommonPartOfNameMethod, newMainProduct.CatalogueNumber);
                                if (!string.IsNullOrEmpty(sName)) {
                                    ProductBaseLangAttrs newMainlattr = newMainProduct.LanguageAttrs.FindValueByLanguage(this._core.ActiveLanguage.IDLanguage);
                                    if (newMainlattr != null) 
                                        newMainlattr.Name = sName;
                                }

                            }
                        }

                        // Friendly names are generated only when the manager exists, is enabled
                        // and has been initialized.
                        if (friendlyManager != null && friendlyManager.Enabled && friendlyManager.IsInitialized) {
                            this.DebugMessage("..calling GenerateAutoFriendlyNames for product");
                            friendlyManager.GenerateAutoFriendlyNames(newMainProduct);
                            this.DebugMessage("..GenerateAutoFriendlyNames for product finished");
                            newItemRequiresFurlManagerReload = true;
                        }

                        // Each attached pricing object is saved before the product itself is
                        // saved.
                        if (newMainProduct.ActionDiscount != null)
                            newMainProduct.ActionDiscount.Save();
                        if (newMainProduct.MarginToBuyingPrice != null)
                            newMainProduct.MarginToBuyingPrice.Save();
                        if (newMainProduct.DiscountToRecommendedPrice != null)
                            newMainProduct.DiscountToRecommendedPrice.Save();
                        if (newMainProduct.MinimalMarginToBuyingPrice != null)
                            newMainProduct.MinimalMarginToBuyingPrice.Save();
                        newMainProduct.Save();
                        // Only saved products are counted; rows skipped with continue are not
                        // included.
                        i++;
                        this.DebugMessage("..saved new main product with IDProduct={0}, cataloguenumber=\"{1}\"", newMainProduct.IDProduct, newMainProduct.CatalogueNumber);

                    }
                }
            result.AffectedCounts.NewMainProducts = i;
            this.LogMessage("Created {0} new main products.", i);

            // Issued once, and only if friendly names were generated for at least one new product.
            if (newItemRequiresFurlManagerReload)
                FriendlyURLManager.FriendlyUrlManagerReloadingRequired(_core.DBEngineMod);
        
        }

        /// <summary>
        /// Vynecha ruzne cast nazvu aby zustalo jen spolecne
        /// </summary>
        private void useCommonPartOfName(Product mainProduct, Product banded2, NewMainSetting newMainSetting) {
            // Passes the main product as its own first source, so its current names, copied from
            // the template, are compared with banded2's names.
            useCommonPartOfName(mainProduct, mainProduct, banded2, newMainSetting);
        }

        /// <summary>
        /// For each language attribute of the main product, replaces the name with the common part
        /// of banded1's and banded2's names in that language. Languages that banded2 lacks are left
        /// unchanged, as are languages whose common part comes out empty.
        /// </summary>
        private void useCommonPartOfName(Product mainProduct, Product banded1, Product banded2, NewMainSetting newMainSetting) {            
            for (int lattrIndex = 0; lattrIndex < mainProduct.ProductLangAttrs.Count; lattrIndex++) {
                var lattr = mainProduct.ProductLangAttrs[lattrIndex];
                ProductBaseLangAttrs banded1LangAttr;
                // When the main product is also the first source, its own attribute is used
                // directly instead of being looked up again.
                if (mainProduct == banded1)
                    banded1LangAttr = lattr;
                else
                    banded1LangAttr = banded1.ProductLangAttrs.FindValueByLanguage(lattr.IDLanguage);
                ProductBaseLangAttrs banded2LangAttr = banded2.ProductLangAttrs.FindValueByLanguage(lattr.IDLanguage);
                if (banded2LangAttr != null) {
                    var parent1Name = banded1LangAttr.Name;
                    var parent2Name = banded2LangAttr.Name;
                    var sName = this.getCommonNamePart(parent1Name, parent2Name, newMainSetting.CommonPartOfNameMethod, mainProduct.CatalogueNumber);
                    if (!string.IsNullOrEmpty(sName)) {
                        // Only words at the end of the common part are removed here.
                        if (newMainSetting.RemoveBalastWords){
                            bool removeFromEndOnly = true;
                            sName = this.removeBalastWords(sName, newMainSetting.BalastWords, removeFromEndOnly);
                        }
                        // The appendix is added only when the common part differs from banded1's
                        // full name.
                        if (sName != parent1Name && newMainSetting.UseCommonPartOrNameAppendix) 
                            sName = sName + " " + this.getCommonNameAppendix(lattr.IDLanguage);
                        lattr.Name = sName;
                    }
                }
            }
            
        }

        /// <summary>
        /// With fromEndOnly, each listed word is checked once, in list order. The word is removed
        /// when the name ends with a space or comma followed by it, and then one trailing ',', '.'
        /// or '-' is removed. For example, "Shirt cotton, set" with the word "set" becomes "Shirt
        /// cotton". Otherwise every space-separated word whose lowercase form appears in the list
        /// is dropped. The list therefore needs lowercase entries to match.
        /// </summary>
        private string removeBalastWords(string name, string[] words, bool fromEndOnly) {
            string result = name;
            if (fromEndOnly) {
                foreach (var s in words) {
                    if (result.EndsWith(" " + s) || result.EndsWith("," + s)) {
                        // Removes the word plus the one character in front of it, a space or a
                        // comma, then trims.
                        result = result.Substring(0, result.Length - s.Length-1).Trim();
                        if (result.EndsWith(",") || result.EndsWith(".") || result.EndsWith("-")) result = result.Substring(0, result.Length-1).Trim();
                    }
                }
            } else {
                char[] delims = new char[] {' '};
                string[] wordsInName = name.Split(delims, StringSplitOptions.RemoveEmptyEntries);
                result = string.Empty;
                foreach (var s in wordsInName) {
                    int fIndex = Array.IndexOf(words, s.ToLower());
                    bool ignore = fIndex != -1;
                    if (!ignore) {
                        if (!string.IsNullOrEmpty(result)) result += " ";
                        result += s;
                    }
                }            
            }

            // A final pass strips one trailing ',', '.' or '-' left after removal.
            if (result.EndsWith(",") || result.EndsWith(".") || result.EndsWith("-")) result = result.Substring(0, result.Length-1).Trim();

            return result;
        }

        /// <summary>
        /// Returns an empty string for every language.
        /// </summary>
        string getCommonNameAppendix(int IDLanguage) {            
            return string.Empty;
        }

        /// <param name="method">simple - bere se spolecna cast od zacatku. pokud je napr ruzna od 3. slova tak ho z nazvu odstrani, omitdifwords - vynecha ruzne slovo a nazev bere a konce nazvu</param>
        string getCommonNamePart(string name, string otherName, string method, string mainCatNum) {
            // The method name is matched case-insensitively. Empty, "simple" and any unknown value
            // all use the prefix comparison.
            string result = name;
            switch (method.ToLower()) {
                case "":
                case "simple":
                default:
                    result =  getCommonNamePart_Simple(name, otherName);
                    break;
                 case "omitdifwords":
                    result =  getCommonNamePart_OmitDifferentWords(name, otherName, mainCatNum);
                    break;
            }
            return result;
        }

        /// <summary>
        /// vraci spolecnou cast prvniho retezce ze zacatku strings. 
        /// </summary>
        string getCommonNamePart_Simple(string name, string otherName) {
            // Walks the delimiter positions in name. At each one it compares name's prefix with
            // otherName's prefix of the same length, or with all of otherName if that is shorter.
            // It stops at the first mismatch and returns the last matching prefix, without its
            // delimiter. For example, "Shirt Blue, XL" and "Shirt Red, M" give "Shirt". A name
            // with no delimiter that differs from otherName gives an empty string, and callers
            // then keep the old name.
            if (name == otherName) return name;
            char[] delims = new char[] {' ', ',', '/', '(', ')', '.', '-', '|' };
            int lastDelimIndex =-1;
            string commonName = string.Empty;
            while (true) {
                var nDelimIndex = name.IndexOfAny(delims, lastDelimIndex+1);
                if (nDelimIndex == -1) {
                    break;
                }else {
                    string p1 = name.Substring(0, nDelimIndex);
                    string p2 = otherName;
                    if (nDelimIndex < otherName.Length)
                        p2 = otherName.Substring(0, nDelimIndex);
                    if (p1 != p2) break;
                    commonName = p1;
                    lastDelimIndex = nDelimIndex;
                }
            }
            return commonName;
        }

        /// <summary>
        /// Compares space-separated words position by position, ignoring case, up to the shorter
        /// word count. Two offsets let one extra word in either name be skipped so that later words
        /// line up. For example, "Shirt Blue Cotton" and "Shirt Red Cotton" give "Shirt Cotton".
        /// First words that differ but both start with mainCatNum contribute the catalogue code.
        /// Trailing words of unequal-length names are then matched from the end.
        /// </summary>
        string getCommonNamePart_OmitDifferentWords(string name, string otherName, string mainCatNum) {
            if (name == otherName) return name;
            char[] delims = new char[] {' '};
            string[] name1Parts = name.Split(delims, StringSplitOptions.RemoveEmptyEntries);
            string[] name2Parts = otherName.Split(delims, StringSplitOptions.RemoveEmptyEntries);            
            var commonName = string.Empty;
            int lastWordEndOnIndex = -1;            
            int lastCommonWordIndex = -1;
            int commonWordsCount = 0;
            int doSwapPartsFromIndex=0;
            int skipWordsIndex = 0;
            var minPartsCount = Math.Min(name1Parts.Length, name2Parts.Length);
            for (int i = 0; i < minPartsCount; i++) {
                if (i + doSwapPartsFromIndex >= name1Parts.Length) break;
                if (i + skipWordsIndex >= name2Parts.Length) break;
                var word1 = name1Parts[i + doSwapPartsFromIndex];
                var word2 = name2Parts[i + skipWordsIndex];
                if (word1.ToLower() == word2.ToLower()) {
                    if (!string.IsNullOrEmpty(commonName)){
                        // lastWordEndOnIndex grows by each compared word's length plus one, so it
                        // is positive from the second position on.
                        if (lastWordEndOnIndex > 0)
                            commonName += ' ';
                    }
                    commonName += word1;
                    lastCommonWordIndex = i;
                    commonWordsCount++;
                }else {
                    bool doOutputWord = false;    
                    // At the first position, both words may start with the main catalogue number.
                    // If so, the number itself is output. If that matches only after dots are
                    // removed, the shared code prefix from getCommonCodePart is output instead.
                    if (i == 0) {
                        if (word1.StartsWith(mainCatNum) && word2.StartsWith(mainCatNum)) {
                            commonName += mainCatNum;
                            lastCommonWordIndex = i;
                            doOutputWord = true;
                        }else {
                            if (word1.Replace(".","").StartsWith(mainCatNum) && word2.Replace(".","").StartsWith(mainCatNum)) {
                                var tailWord = this.getCommonCodePart(word1, word2, mainCatNum, '.');
                                commonName += tailWord;
                                lastCommonWordIndex = i;
                                doOutputWord = true;
                            }
                        }
                        //zkusit, jestli se nepreda kod a hned na druhem slove se nestakaji, pak se preda i hlavni kod a vynecha tato slova nebo 
                        if (doOutputWord && minPartsCount > 2) {
                            if (name1Parts[1] != name2Parts[1]) {
                                if (name1Parts[2] == name2Parts[1]) {
                                    doSwapPartsFromIndex = 1;
                                }else if (name2Parts[2] == name1Parts[1])
                                    skipWordsIndex = 1;
                            }
                        }
                        if (doOutputWord)
                            commonWordsCount++;
                    }
                    // An unmatched word is skipped when the next word of one name equals the
                    // current word of the other, which advances that name's offset. This check is
                    // case-sensitive, unlike the main comparison.
                    if (!doOutputWord) {
                        var skipWord = false; //jde vynechat slovo rozdilne? 
                        if (i + doSwapPartsFromIndex + 1 < name1Parts.Length) {
                            if (name1Parts[i + doSwapPartsFromIndex + 1] == word2) {
                                doSwapPartsFromIndex++;
                                skipWord = true;
                            }
                        }
                        if (!skipWord && i + skipWordsIndex + 1 < name2Parts.Length) {
                            if (name2Parts[i + skipWordsIndex + 1] == word1) {
                                skipWordsIndex++;
                                skipWord = true;
                            }
                        }
                        
                    }
                }
                // Advances even for unmatched words, because the value is used only as the "past
                // the first word" test above.
                lastWordEndOnIndex += word1.Length + 1;
            }

            // For each word of the length difference, compares the words aligned from the end of
            // both names. Only words after the last common position are considered, and equal ones
            // are prepended to tail, so they keep their original order.
            if (name1Parts.Length != name2Parts.Length) {
                var diff = Math.Abs(name1Parts.Length - name2Parts.Length);
                var tail = string.Empty;
                for(int diffI = 0; diffI < diff; diffI++) {
                    int name1Index = name1Parts.Length-1 - diffI;
                    int name2Index = name2Parts.Length-1 - diffI;
                    if (name1Index > lastCommonWordIndex && name2Index > lastCommonWordIndex) {
                        var word1 = name1Parts[name1Index];
                        var word2 = name2Parts[name2Index];
                        if (word1 == word2){
                            if (!string.IsNullOrEmpty(tail))
                                tail = " " + tail;
                            tail = word1 + tail;
                            commonWordsCount++;
                        }
                    }
                }
                if (!string.IsNullOrEmpty(tail) && !string.IsNullOrEmpty(commonName))
                    tail = " " + tail;
                commonName += tail;

            }
            // With at most one common word, a name longer than two words and a result under five
            // characters, the full first name is used instead.
            if (commonWordsCount <= 1) {
                if (name1Parts.Length > 2) {//vyjma pripadu kdy po porovnani kodu gen cat. cisla 2 slova zustanou spolecna, tj. ze oba obsazuji kod
                    if (commonName.Length < 5)
                        commonName = name;
                }
            }
            return commonName;
        }


        /// <param name="mainCatNum"> napr. LKV?B-KK????-LMV??-LK </param>
        /// <param name="ignoredChars">znaky, ke kterym se neprovadi kontrola s mainCatNum</param>
        string getCommonCodePart(string w1, string w2, string mainCatNum, params char[] ignoredChars) {
            // Walks w1's characters and compares them with w2, ignoring case. Each character that
            // is not ignored consumes one character of the mainCatNum pattern, where '?' matches
            // anything. The method returns the prefix up to the first difference, or up to and
            // including the character that completes the pattern. For example, pattern "12?" with
            // "12.5A" and "12.5B", ignoring '.', gives "12.5".
            if (w1 == w2) return w1;
            int mainCatNumEndAt = 0;
            for (int i = 0; i < w1.Length; i++) {
                char c1 = w1.ToLower()[i];
                char c2 = w2.ToLower()[i];
                bool bIgnore = false;  //chyba, kdyz vychozi je napr 1234.? a w1=1541 a w2=1242 tak se prida jen 1 ale spolecne chars do i+1 jsou 2
                if (c1 != c2) {
                    return w1.Substring(0, i);                    
                }
                if (ignoredChars != null) {
                    bIgnore = Array.IndexOf(ignoredChars, c1) != -1;
                }
                if (!bIgnore) {
                    char mainChar = mainCatNum.ToLower()[mainCatNumEndAt];
                    mainCatNumEndAt++;
                    if (mainChar != '?' && c1 != mainChar){//ukoncit loop kdyz je znak neshodny a je to povoleny znak a neni to odkaz
                        return w1.Substring(0, i);                    
                    }
                    if (mainCatNumEndAt >= mainCatNum.Length) {
                        return w1.Substring(0, i+1);                    
                    }
                }
            }
            
            return w1;
        }
       
        string getQueryForMissingMainProducts(GroupingRule rule, bool changes, DateTime dateFrom, int rulesCount, List<SqlParameter> parameters) {

                if (changes) {
                    parameters.Add(new SqlParameter("DateFrom", dateFrom));
                }

                string qry = string.Empty;

                var banded = new ProductTables("BandedProduct", "BandedPB", "BandedPLA", "BandedPDLA", "BandedISO");
                var main = new ProductTables("MainProduct", "MainPB", "MainPLA", "MainPDLA", "MainISO");

                
                string groupingValueField = rule.getSqlGroupingValueField(banded);

                // The signing flag column is "bit" plus this field, so the default is bitSign1.
                string MainSigningField = rule.MainSetting.NewMainSetting.SigningField;
                if (string.IsNullOrEmpty(MainSigningField)) 
                    MainSigningField = "Sign1";

                // By default the selected-product slot is the constant 0. The min-price source
                // replaces it with a correlated subquery. The first-catalogue-number source lets
                // getJoinToSelectedItemByCatalogueNumber change it by ref and supply the matching
                // join.
                string SELECTEDPRODUCTID = "0 as SelectedProductID";
                string MinPriceProductID= string.Empty;
                if (rule.MainSetting.NewMainSetting.Source == NewMainSetting.NewMainSourceEnum.minpriceitem) {
                    // Picks, per grouping value, the first non-forbidden, non-hidden variant with
                    // the lowest positive price, ties broken by catalogue number. The result is
                    // NULL when no variant has a positive price. The language placeholders inside
                    // are filled later, because the subquery is inserted before the language IDs
                    // are replaced.
                    MinPriceProductID = @"( --min price item is first ordered by price for each grouping value 
   Select TOP 1 BandedProduct2.intIDProduct  
   FROM Product as BandedProduct2  
         INNER JOIN ISObject as BandedISO2 ON BandedISO2.intIDISObject = BandedProduct2.intIDISObject and BandedISO2.bitIsDeleted=0 
         INNER JOIN ProductBase as BandedPB2 ON BandedPB2.intIDProductBase = BandedProduct2.intIDProductBase 
         LEFT JOIN ProductBaseLangAttrs as BandedPLA2 ON BandedPLA2.intIDProductBase = BandedProduct2.intIDProductBase and BandedPLA2.intIDLanguage = {CURRENTLANGUAGEID} 
         LEFT JOIN ProductBaseLangAttrs as BandedPDLA2 ON BandedPDLA2.intIDProductBase = BandedProduct2.intIDProductBase and BandedPDLA2.intIDLanguage = {DEFAULTLANGUAGEID} 
   WHERE BandedISO2.bitIsDeleted=0   
         AND {GroupingValueField2} = GroupedItems.GroupingValue  
         {ANDWHERE2}  
         AND BandedProduct2.numOrderingQByPrice > 0 
   ORDER BY IsNull(BandedProduct2.bitForbidden,0), IsNull(BandedProduct2.bitHidden,0), BandedProduct2.numOrderingQByPrice, BandedPB2.strCatalogueNumber  
) as MinPriceBandedProductID 
";
                    var banded2 = new ProductTables("BandedProduct2", "BandedPB2", "BandedPLA2", "BandedPDLA2", "BandedISO2");
                string groupingWHERE2 = rule.getSqlGroupingWhereCondition(banded2);
                
                // The subquery uses its own placeholders because {GroupingValueField} in the main
                // text is replaced before the subquery is inserted into it.
                var groupingValueField2 = rule.getSqlGroupingValueField(banded2);
                var ANDWHERE2 = string.Empty;
                if (!string.IsNullOrEmpty(groupingWHERE2)) {
                    ANDWHERE2 = " AND " + groupingWHERE2;
                    groupingWHERE2 = "WHERE " + groupingWHERE2;
                }
                MinPriceProductID = MinPriceProductID.Replace("{GroupingValueField2}", groupingValueField2);
                MinPriceProductID = MinPriceProductID.Replace("{ANDWHERE2}", ANDWHERE2);

                SELECTEDPRODUCTID = MinPriceProductID;
}

                // The column order here defines the row indexes that createMissingMainProducts
                // reads.
                qry = "SELECT GroupedItems.GroupingValue, GroupedItems.MinBandedProductID, GroupedItems.MarkedBandedProductID, GroupedItems.MinQPrice, {SELECTEDPRODUCTID}, GroupedItems.MaxBandedProductID, GroupedItems.FirstName, GroupedItems.LastName \n";
                qry += "From   \n"; 
                qry += "    ( \n";
                    
                    //banded
                        qry += "     SELECT {GroupingValueField} as GroupingValue, \n"; 
                        qry += "            Min(BandedProduct.intIDProduct) as MinBandedProductID, \n";
                        qry += "            Max(BandedProduct.intIDProduct) as MaxBandedProductID, \n";
                        // This is the highest ID among flagged variants, or 0 when none is
                        // flagged.
                        qry += "            Max(case when BandedProduct.bit"+MainSigningField+"=1 then BandedProduct.intIDProduct else 0 end) as MarkedBandedProductID, \n";
                    qry += "            Min(BandedProduct.numOrderingQByPrice) as MinQPrice,  \n";
                    // The latest change or creation date in the group, used by the change-mode
                    // filter.
                    qry += "            Max( IsNull(BandedISO.datChangedOn, BandedISO.datCreatedOn)) as datLastChangedOn,  \n";
                    qry += "            Min( BandedPB.strCatalogueNumber) as FirstCatalogueNumber,  \n";
                    // These are the alphabetically lowest and highest names in the group. The
                    // current-language name falls back to the default-language name.
                    qry += "            Min( IsNull(BandedPLA.strName, BandedPDLA.strName)) as FirstName,  \n";
                    qry += "            Max( IsNull(BandedPLA.strName, BandedPDLA.strName)) as LastName  \n";
                    qry += "     From Product as BandedProduct \n";
                    qry += "         INNER JOIN ISObject as BandedISO ON BandedISO.intIDISObject = BandedProduct.intIDISObject and BandedISO.bitIsDeleted=0 \n";
                    qry += "         INNER JOIN ProductBase as BandedPB ON BandedPB.intIDProductBase = BandedProduct.intIDProductBase \n";
                    qry += "         LEFT JOIN ProductBaseLangAttrs as BandedPLA ON BandedPLA.intIDProductBase = BandedProduct.intIDProductBase and BandedPLA.intIDLanguage = {CURRENTLANGUAGEID} \n";
                    qry += "         LEFT JOIN ProductBaseLangAttrs as BandedPDLA ON BandedPDLA.intIDProductBase = BandedProduct.intIDProductBase and BandedPDLA.intIDLanguage = {DEFAULTLANGUAGEID} \n";
                    qry += "     WHERE BandedISO.bitIsDeleted=0   \n";                        
                    qry += "        {ANDWHERE} \n";

                    qry += "     GROUP BY {GroupingValueField}  \n";
                    // Keeps only grouping values shared by at least two variants.
                    qry += "     HAVING Count(BandedProduct.intIDProduct)>1 \n";

                qry += "   ) as GroupedItems   \n";
                // The nested join makes a main product count only if it is not deleted. The IS
                // NULL test below then keeps grouping values that have no such main product.
                qry += "   LEFT JOIN (Product as MainProduct \n"; //1..1                         
                    qry += "         INNER JOIN ISObject as MainISO ON MainISO.intIDISObject = MainProduct.intIDISObject  and MainISO.bitIsDeleted=0  \n";
                    qry += "         INNER JOIN ProductBase as MainPB ON MainPB.intIDProductBase = MainProduct.intIDProductBase \n";
                    qry += "         LEFT JOIN ProductBaseLangAttrs as MainPLA ON MainPLA.intIDProductBase = MainProduct.intIDProductBase and MainPLA.intIDLanguage = {CURRENTLANGUAGEID} \n";
                    qry += "         LEFT JOIN ProductBaseLangAttrs as MainPDLA ON MainPDLA.intIDProductBase = MainProduct.intIDProductBase and MainPDLA.intIDLanguage = {DEFAULTLANGUAGEID} \n";
                qry += "      ) ON {MainGroupingFieldPrefix}GroupedItems.GroupingValue = {MainGroupingField}  \n";                
                qry += "  {JOINTOSELECTEDITEM} WHERE MainProduct.intIDProduct IS NULL  --jeste neexistuje takovy hlavni vyrobek \n";
                qry += "      {ANDCHANGECONDITION}\n";


                string groupingWHERE = rule.getSqlGroupingWhereCondition(banded);

                var ANDWHERE = string.Empty;
                if (!string.IsNullOrEmpty(groupingWHERE)) {
                    ANDWHERE = " AND " + groupingWHERE;
                    groupingWHERE = "WHERE " + groupingWHERE;
                }

                string ANDCHANGECONDITION = string.Empty;
                string CHANGECONDITION = string.Empty;
                if (changes && dateFrom > DateTime.MinValue) {
                    CHANGECONDITION = "GroupedItems.datLastChangedOn > @DateFrom";
                    ANDCHANGECONDITION = " AND " + CHANGECONDITION + "  -- zahrnout jen seskupene hodnoty, kde doslo ke zmene  \n";
                }

                // Replacement order matters. Text inserted later, such as the selected-product
                // subquery, still gets its language placeholders filled at the end.
                qry = qry.Replace("{GroupingValueField}", groupingValueField);
                qry = qry.Replace("{WHERE}", groupingWHERE);
                qry = qry.Replace("{ANDWHERE}", ANDWHERE);
                qry = qry.Replace("{ANDCHANGECONDITION}", ANDCHANGECONDITION);

                string joinToSelectedItem = string.Empty;
                if (rule.MainSetting.NewMainSetting.Source == NewMainSetting.NewMainSourceEnum.firstcataloguenumber) {
                    joinToSelectedItem = this.getJoinToSelectedItemByCatalogueNumber(rule, ref SELECTEDPRODUCTID, string.Empty);                    
                }
                qry = qry.Replace("{SELECTEDPRODUCTID}", SELECTEDPRODUCTID);

                string MainGroupingField = rule.getSqlMainGroupingField(main, false);
                string MainGroupingFieldPrefix = rule.getSqlMainGroupingFieldPrefix();
                
                qry = qry.Replace("{MainGroupingField}", MainGroupingField);
                qry = qry.Replace("{MainGroupingFieldPrefix}", MainGroupingFieldPrefix);
                qry = qry.Replace("{JOINTOSELECTEDITEM}", joinToSelectedItem);


                Language language = this._core.GetLanguage(rule.LanguageCode);
                qry = qry.Replace("{CURRENTLANGUAGEID}", language.IDLanguage.ToString());

                int DefLanguageID = -1;
                if (rule.UseDefLanguage) {
                    DefLanguageID = this._core.GetDefaultLanguageID();
                }
                qry = qry.Replace("{DEFAULTLANGUAGEID}", DefLanguageID.ToString());

                return qry;
        }

        /// <summary>
        /// When SetSaleForbidden is on, sets bitSaleForbidden on this rule's main products listed
        /// in #AGMainProduct. Only products that are not yet forbidden, not deleted and have at
        /// least one CoupledProduct row are affected. In test mode the same rows are selected
        /// instead of updated. The temporary table must already exist on the connection.
        /// </summary>
        void setAttributesOfMainProducts(GroupingRule rule, AutoGroupingResult result) {

                string strQry = string.Empty;

                string flagsToSet = string.Empty;
                string whereClause = string.Empty;

                this.DebugMessage("setAttributesOfMainProducts, SetSaleForbidden=" + rule.MainSetting.SetSaleForbidden);

                if (rule.MainSetting.SetSaleForbidden) {
                    // Each flag to set adds a condition to the OR list, so only rows where some
                    // flag still differs are touched.
                    flagsToSet = this.append(flagsToSet, "bitSaleForbidden=1", ", ");
                    whereClause = this.append(whereClause, "bitSaleForbidden <> 1", " or ");
                }

                if (!string.IsNullOrEmpty(flagsToSet)) {
                    if (!string.IsNullOrEmpty(whereClause))
                        whereClause = "WHERE (" + whereClause + ")";
                    if (!this._testMode)
                        strQry = 
@"UPDATE Product  
   SET " + flagsToSet + @"  
FROM Product as MainProduct  
  INNER JOIN #AGMainProduct  ON #AGMainProduct.intIDProduct = MainProduct.intIDProduct and #AGMainProduct.IDGroupingRule=@IDGroupingRule 
  INNER JOIN ProductBase as MainPB ON MainPB.intIDProductBase = MainProduct.intIDProductBase  
  INNER JOIN ISObject as MainISO ON MainISO.intIDISObject = MainProduct.intIDISObject and MainISO.bitIsDeleted=0  
" + whereClause + @" 
  and exists(Select * from CoupledProduct where CoupledProduct.intIDProduct = MainProduct.intIDProduct) ";
                    else
                        strQry =
@"Select MainProduct.intIDProduct, MainPB.strCatalogueNumber  
FROM Product as MainProduct  
  INNER JOIN #AGMainProduct  ON #AGMainProduct.intIDProduct = MainProduct.intIDProduct and #AGMainProduct.IDGroupingRule=@IDGroupingRule 
  INNER JOIN ProductBase as MainPB ON MainPB.intIDProductBase = MainProduct.intIDProductBase  
  INNER JOIN ISObject as MainISO ON MainISO.intIDISObject = MainProduct.intIDISObject and MainISO.bitIsDeleted=0  
" + whereClause + @" 
  and exists(Select * from CoupledProduct where CoupledProduct.intIDProduct = MainProduct.intIDProduct) ";

                    int cnt = this.execQuery(strQry, rule.IDGroupingRule, "setAttributesOfMainProducts");
                    this.DebugMessage("Flag SaleForbidden set to {0} main products.", cnt);
            }else
                this.DebugMessage("setAttributesOfMainProducts: No changes required");

        }
      
    }
}
