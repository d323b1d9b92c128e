/*
 * Lists products and turns filter properties into conditions on two filter trees, ViewFilter and
 * DynamicSql. The simple filters add or reuse one value in each tree when switched on and remove
 * it when switched off, then store the new setting. UnpreparedOnly and FlagsFilter build an OR
 * group in each tree instead, and removeBindsForConstraints first deletes any group an earlier
 * assignment left behind. UnpreparedOnly reads UnpreparedType at the moment it is set, so the type
 * must be assigned first. The Get methods and QueryCollectionLang return sub-collections linked to
 * this one by a key column.
 */
using System;
using System.Data;
using System.Web;
using System.Runtime;
using System.Drawing.Imaging;

using Base = Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.BusinessLayer.DynSql;
using Quaretix.InShop.BusinessLayer.BusinessConfig;
using Quaretix.InShop.MicroCore;
using Quaretix.InShop.Misc.General;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;


namespace Quaretix.InShop.BusinessLayer {
	public class ProductCollection : BasicCollection {

        /// <summary>
        /// Chooses which missing-data check UnpreparedOnly applies; all ORs the four single checks
        /// together.
        /// </summary>
        public enum EnumUnpreparedType { all, name, description, picture, price }

        /// <summary>
        /// Read only when UnpreparedOnly is assigned; changing it later has no effect until
        /// UnpreparedOnly is set again.
        /// </summary>
        private EnumUnpreparedType _UnpreparedType;

		/// <summary>
		/// Created on the first read of QueryCollectionLang and reused after that.
		/// </summary>
		private SubQueryPageCollection queryCollectionLang = null;
		private int _IDQueryLanguage = int.MinValue;
		private int ProductLangID = int.MinValue;
		/// <summary>
		/// Holds the collection most recently built by GetProductLangs.
		/// </summary>
		private SubQueryPageCollection _ProductLangAttrs = null;
		/// <summary>
		/// These hold the last value assigned through the matching filter property setters below.
		/// </summary>
		private string _StartsWith = string.Empty;
		private string _CatNumStartsWith = string.Empty;
		private bool _ShowUnSorted = false;
		private bool _ShowChangedAndNotSent = false;
        private bool _UnpreparedOnly = false;
        private string _flagsFilter = string.Empty;

		public ProductCollection(BusinessCore inpBussinessCore, string Name):base (inpBussinessCore, Name) { 
		}
		public ProductCollection(BusinessCore inpBussinessCore, string Name, BaseBusinessObject Owner):base (inpBussinessCore, Name, Owner) { 
		}
		public ProductCollection(BasicCollection ParentCollection):base(ParentCollection) {
		}

        private void ReadProductProperties(int PageID) {
        }

		/// <summary>
		/// Builds a DynSql from the config, the collection type's name, the session account ID and
		/// int.MinValue. The last argument is the active language's ID, or 0 when no language is
		/// active.
		/// </summary>
		private DynSql.DynSql GetDynamicSql(Type CollectionType, string Name, int[] PrimaryKeys) {
			return new DynSql.DynSql(_BusinessCore.Config, CollectionType.Name, 
				_BusinessCore.UserSession.IDAccount, int.MinValue, 
				_BusinessCore.ActiveLanguage == null ? 0 : _BusinessCore.ActiveLanguage.IDLanguage);
		}

		/// <summary>
		/// Creates a new sub-collection on each call, linked to this collection through the
		/// idproduct column.
		/// </summary>
		public SubQueryPageCollection GetProperties() {
			return new SubQueryPageCollection(this, typeof(ProductPropertyRefinementCollection), "idproduct");
		}

		/// <summary>
		/// Like GetProperties, creates a new sub-collection on each call, linked through idproduct.
		/// </summary>
		public SubQueryPageCollection GetComponents() {
			return new SubQueryPageCollection(this, typeof(SelectedComponentCollection), "idproduct");
		}

		public int IDQueryLanguage { 
			get { return _IDQueryLanguage; }
			set { _IDQueryLanguage = value; }
		}
		/// <summary>
		/// Collection of text attributes for some Product
		/// </summary>
		public SubQueryPageCollection QueryCollectionLang {
			get {
				// Lazily created and linked through IDLevel; later reads return the same instance.
				if (queryCollectionLang == null) 
					queryCollectionLang = new SubQueryPageCollection(this, typeof(ProductBaseLangAttrsCollection), "IDLevel");
				return queryCollectionLang;
			}
		}
		/// <summary>
		/// Collection of text attributes for some Product
		/// </summary>
		/// <param name="IDProduct">ID of actual Product</param>
		public SubQueryPageCollection GetProductLangs(int IDProduct) {
			// Returns the stored collection only when it exists and ProductLangID equals
			// IDProduct. Otherwise it builds a new one.
			if (_ProductLangAttrs != null && ProductLangID == IDProduct) return _ProductLangAttrs;

			_ProductLangAttrs = new SubQueryPageCollection(this, typeof(LevelLangAttrsCollection), "IDLevel");
			// The new collection's IDLanguage constraint is set equal to the given ID.
			WhereFilterValue wfv = _ProductLangAttrs.DynamicSql.FilterRoot.AddFilterValue(_BusinessCore.Config.GetConstraint("IDLanguage"));
			wfv.Value = IDProduct;
			wfv.CompareOperator = EnumCompareOperator.ISEQUAL;
			return _ProductLangAttrs;
		}

		#region FilterOperators------------------------

		/// <summary>
		/// Prefix filter on product name: "abc" becomes the LIKE value "abc%". An existing LIKE
		/// value on ProductName is reused rather than duplicated. Null or empty removes that value
		/// from both trees.
		/// </summary>
		public string StartsWith {
			get { return _StartsWith; }
			set {
				WhereFilterValue wfv;
				// ViewFilter and DynamicSql receive the same change, so both trees carry matching
				// conditions.
				if (value != string.Empty && value != null) {
					wfv = ViewFilter.FilterRoot.IsAppliedConstr("ProductName", EnumCompareOperator.LIKE);
					if (wfv == null) wfv = ViewFilter.FilterRoot.AddFilterValue(_BusinessCore.Config.GetConstraint("ProductName"));
					wfv.CompareOperator = EnumCompareOperator.LIKE;
					wfv.Value = value + "%";

					wfv = DynamicSql.FilterRoot.IsAppliedConstr("ProductName", EnumCompareOperator.LIKE);
					if (wfv == null) wfv = DynamicSql.FilterRoot.AddFilterValue(_BusinessCore.Config.GetConstraint("ProductName"));
					wfv.CompareOperator = EnumCompareOperator.LIKE;
					wfv.Value = value + "%";
				} else {
					wfv = ViewFilter.FilterRoot.IsAppliedConstr("ProductName", EnumCompareOperator.LIKE);
					if (wfv != null) ViewFilter.FilterRoot.RemoveFilterValue(wfv);

					wfv = DynamicSql.FilterRoot.IsAppliedConstr("ProductName", EnumCompareOperator.LIKE);
					if (wfv != null) DynamicSql.FilterRoot.RemoveFilterValue(wfv);
				}
				_StartsWith = value;
			}
		}
		/// <summary>
		/// Same pattern as StartsWith, on ProductCatalogueNumber; for example "12" becomes "12%".
		/// </summary>
		public string CatalogueNumberStartsWith {
			get { return _CatNumStartsWith; }
			set {
				WhereFilterValue wfv;
				if (value != string.Empty && value != null) {
					wfv = ViewFilter.FilterRoot.IsAppliedConstr("ProductCatalogueNumber", EnumCompareOperator.LIKE);
					if (wfv == null) wfv = ViewFilter.FilterRoot.AddFilterValue(_BusinessCore.Config.GetConstraint("ProductCatalogueNumber"));
					wfv.CompareOperator = EnumCompareOperator.LIKE;
					wfv.Value = value + "%";

					wfv = DynamicSql.FilterRoot.IsAppliedConstr("ProductCatalogueNumber", EnumCompareOperator.LIKE);
					if (wfv == null) wfv = DynamicSql.FilterRoot.AddFilterValue(_BusinessCore.Config.GetConstraint("ProductCatalogueNumber"));
					wfv.CompareOperator = EnumCompareOperator.LIKE;
					wfv.Value = value + "%";
				} else {
					wfv = ViewFilter.FilterRoot.IsAppliedConstr("ProductCatalogueNumber", EnumCompareOperator.LIKE);
					if (wfv != null) ViewFilter.FilterRoot.RemoveFilterValue(wfv);

					wfv = DynamicSql.FilterRoot.IsAppliedConstr("ProductCatalogueNumber", EnumCompareOperator.LIKE);
					if (wfv != null) DynamicSql.FilterRoot.RemoveFilterValue(wfv);
				}
				_CatNumStartsWith = value;
			}
		}
		/// <summary>
		/// When true, ensures one UnSorted ISEQUAL value with an empty-string value in each tree.
		/// When false, removes it from both trees.
		/// </summary>
		public bool ShowUnSorted {
			get { return _ShowUnSorted; }
			set {
				WhereFilterValue wfv;
				if (value) {
					wfv = ViewFilter.FilterRoot.IsAppliedConstr("UnSorted", EnumCompareOperator.ISEQUAL);
					if (wfv == null) wfv = ViewFilter.FilterRoot.AddFilterValue(_BusinessCore.Config.GetConstraint("UnSorted"));
					wfv.CompareOperator = EnumCompareOperator.ISEQUAL;
					wfv.Value = string.Empty;

					wfv = DynamicSql.FilterRoot.IsAppliedConstr("UnSorted", EnumCompareOperator.ISEQUAL);
					if (wfv == null) wfv = DynamicSql.FilterRoot.AddFilterValue(_BusinessCore.Config.GetConstraint("UnSorted"));
					wfv.CompareOperator = EnumCompareOperator.ISEQUAL;
					wfv.Value = string.Empty;
				} else {
					wfv = ViewFilter.FilterRoot.IsAppliedConstr("UnSorted", EnumCompareOperator.ISEQUAL);
					if (wfv != null) ViewFilter.FilterRoot.RemoveFilterValue(wfv);

					wfv = DynamicSql.FilterRoot.IsAppliedConstr("UnSorted", EnumCompareOperator.ISEQUAL);
					if (wfv != null) DynamicSql.FilterRoot.RemoveFilterValue(wfv);
				}
				_ShowUnSorted = value;
			}
		}
	    /// <summary>
	    /// When true, ensures one ChangedAndNotSend value equal to 1 in each tree. When false,
	    /// removes it from both trees.
	    /// </summary>
	    public bool ShowChangedAndNotSent
	    {
	        get { return _ShowChangedAndNotSent; }
	        set
	        {
	            WhereFilterValue wfv;
	            if (value)
	            {
	                wfv = ViewFilter.FilterRoot.IsAppliedConstr("ChangedAndNotSend",
	                                                                                   EnumCompareOperator.ISEQUAL);
	                if (wfv == null)
	                    wfv = ViewFilter.FilterRoot.AddFilterValue(
	                        _BusinessCore.Config.GetConstraint("ChangedAndNotSend"));
	                wfv.CompareOperator = EnumCompareOperator.ISEQUAL;
	                wfv.Value = 1;

	                wfv = DynamicSql.FilterRoot.IsAppliedConstr("ChangedAndNotSend",
	                                                                                   EnumCompareOperator.ISEQUAL);
	                if (wfv == null)
	                    wfv = DynamicSql.FilterRoot.AddFilterValue(
	                        _BusinessCore.Config.GetConstraint("ChangedAndNotSend"));
	                wfv.CompareOperator = EnumCompareOperator.ISEQUAL;
	                wfv.Value = 1;
	            }
	            else
	            {
	                wfv = ViewFilter.FilterRoot.IsAppliedConstr("ChangedAndNotSend",
	                                                                                   EnumCompareOperator.ISEQUAL);
	                if (wfv != null) ViewFilter.FilterRoot.RemoveFilterValue(wfv);

	                wfv = DynamicSql.FilterRoot.IsAppliedConstr("ChangedAndNotSend",
	                                                                                   EnumCompareOperator.ISEQUAL);
	                if (wfv != null) DynamicSql.FilterRoot.RemoveFilterValue(wfv);
	            }
	            _ShowChangedAndNotSent = value;
	        }
	    }

	    public ProductCollection.EnumUnpreparedType UnpreparedType {
            get { return _UnpreparedType; }
            set { _UnpreparedType = value; }
        }

        /// <summary>
        /// Setting true or false always removes a group holding any of the four missing-data
        /// constraints first. Only true then adds a fresh OR group to each tree. For example, with
        /// UnpreparedType price and true, each tree gets a group holding IsPriceMissing = 1.
        /// </summary>
        public bool UnpreparedOnly {
            get { return _UnpreparedOnly; }
            set {
                string concattedConstraints = "IsNameMissing;IsDescriptionMissing;IsPictureMissing;IsPriceMissing";
                WhereFilterValue wfv;

                // Yields the four constraint names that removeBindsForConstraints searches for.
                string[] constraintsToFind = concattedConstraints.Split(';');

                removeBindsForConstraints(constraintsToFind);

                if (value) {
                    // A new group is created and filled, so repeated calls keep at most one such
                    // group per tree.
                    FilterBindOperator fboDyn = DynamicSql.FilterRoot.AddFilterOperator(DynSql.EnumBindOperator.OR);
                    FilterBindOperator fboView = ViewFilter.FilterRoot.AddFilterOperator(DynSql.EnumBindOperator.OR);

                    setUnpreparedFilter(fboDyn, UnpreparedType);
                    setUnpreparedFilter(fboView, UnpreparedType);
                }
                _UnpreparedOnly = value;
            }
        }

        /// <summary>
        /// Each single case adds one ISEQUAL 1 value to root. The all case, and any other enum
        /// value through default, recurses four times into the same root. That makes an OR group of
        /// name, description, picture and price missing.
        /// </summary>
        private void setUnpreparedFilter(FilterBindOperator root, EnumUnpreparedType type) {
            ConstraintDef cd;
            WhereFilterValue wfv;
            switch (type) {
                case EnumUnpreparedType.name:
                    cd = _BusinessCore.Config.GetConstraint("IsNameMissing");
                    wfv = root.AddFilterValue(cd);
                    wfv.CompareOperator = EnumCompareOperator.ISEQUAL;
                    wfv.Value = 1;
                    break;
                case EnumUnpreparedType.description:
                    cd = _BusinessCore.Config.GetConstraint("IsDescriptionMissing");
                    wfv = root.AddFilterValue(cd);
                    wfv.CompareOperator = EnumCompareOperator.ISEQUAL;
                    wfv.Value = 1;
                    break;
                case EnumUnpreparedType.picture:
                    cd = _BusinessCore.Config.GetConstraint("IsPictureMissing");
                    wfv = root.AddFilterValue(cd);
                    wfv.CompareOperator = EnumCompareOperator.ISEQUAL;
                    wfv.Value = 1;
                    break;
                case EnumUnpreparedType.price:
                    cd = _BusinessCore.Config.GetConstraint("IsPriceMissing");
                    wfv = root.AddFilterValue(cd);
                    wfv.CompareOperator = EnumCompareOperator.ISEQUAL;
                    wfv.Value = 1;
                    break;
                case EnumUnpreparedType.all:
                default:
                    setUnpreparedFilter(root, EnumUnpreparedType.name);
                    setUnpreparedFilter(root, EnumUnpreparedType.description);
                    setUnpreparedFilter(root, EnumUnpreparedType.picture);
                    setUnpreparedFilter(root, EnumUnpreparedType.price);
                    break;
            }
        }
	    
        /// <summary>
        /// Returns the nested group holding the first constraint found with an Equal comparison, or
        /// null when none is present. Values placed directly in the root are not such a group.
        /// </summary>
        private FilterBindOperator findBindForConstraints(FilterRoot filterRoot, string[] constraints) {
            FilterBindOperator result = null;
            foreach (string cstr in constraints) {
                WhereFilterValue wfv = filterRoot.IsAppliedConstr(cstr, EnumCompareOperator.ISEQUAL, true);
                // A value whose parent is the root itself is skipped and the search moves on to
                // the next name. This keeps values held directly in the root out of the removal.
                if (wfv != null && wfv.Parent != filterRoot) return wfv.Parent;
            }
            return null;
        }

        /// <summary>
        /// Removes the group left by an earlier call from both the DynamicSql and the ViewFilter tree.
        /// </summary>
        private void removeBindsForConstraints(string[] constraints) {
            // At most one group per tree is removed per call: the first group found.
            FilterBindOperator fbo = findBindForConstraints(DynamicSql.FilterRoot, constraints);
            if (fbo != null) DynamicSql.FilterRoot.RemoveFilterOperator(fbo);
            fbo = findBindForConstraints(ViewFilter.FilterRoot, constraints);
            if (fbo != null) ViewFilter.FilterRoot.RemoveFilterOperator(fbo);
        }
	    /// <summary>
	    /// The filters are rebuilt from the new value before the raw string is stored. Null or
	    /// empty leaves no flag group.
	    /// </summary>
	    public string FlagsFilter {
            get { return _flagsFilter; }
            set { setFlagsFilter(value); _flagsFilter = value; }
	    }

        private void setFlagsFilter(string flags) {
            string[] newFlags = null;
            // Input is lower-cased and split on commas without trimming, so "Sale,Tip" gives
            // "sale" and "tip", but "sale, tip" gives " tip", which matches no flag.
            if (!string.IsNullOrEmpty(flags)) newFlags = flags.ToLower().Split(',');
            else newFlags = new string[] { };

	        // Only these seventeen names are recognised; any other entry in the input is ignored.
	        string[] otherFlags = {"action", "tip", "sale", "isnew", "preparing", "hidden", "pricehidden",
	                                   "sign1", "sign2", "sign3", "sign4", "sign5", "sign6", "sign7", 
	                                   "sign8", "sign9", "sign10"};

	        // A group left by an earlier call is removed from both trees first. New OR groups are
	        // only created when a flag is selected, so a call that selects no flag adds no group.
	        string[] flagConstraints = new string[otherFlags.Length * 2];
	        // Each flag is listed twice, plain and with the Product prefix, for example "sale" and
	        // "Productsale". A group built from either constraint name is found and removed. The
	        // array ends up with thirty-four names.
	        for (int i = 0; i < otherFlags.Length; i++) {
	            flagConstraints[2 * i] = otherFlags[i];
	            flagConstraints[2 * i + 1] = "Product" + otherFlags[i];
	        }
	        removeBindsForConstraints(flagConstraints);
	        FilterBindOperator fboDyn = null;
	        FilterBindOperator fboView = null;
	        for (int i = 0; i < otherFlags.Length; i++) {
	            string oflag = otherFlags[i];
	            // Exact, case-sensitive match against the lower-cased input entries.
	            bool isSelected = Array.IndexOf(newFlags, oflag) != -1;
	            ConstraintDef cd = _BusinessCore.Config.GetConstraint(oflag);
                // Falls back to the Product-prefixed constraint. A flag with neither constraint
                // configured is skipped entirely.
                if (cd == null) cd = _BusinessCore.Config.GetConstraint("Product" + oflag);
	            
	            if (cd != null) {
                    // Describes the constraint with an "=" operator, for looking up existing
                    // values through FindExactWhereValue.
                    WhereConstraint constraint = new WhereConstraint();
                    constraint.Constraint = cd.Name;
                    constraint.Operator = "=";

                    if (isSelected) {
                        // Each group is created at the first selected flag, so one call adds at
                        // most one group per tree. For example, "tip,sale" gives tip = 1 OR sale =
                        // 1 in each.
                        if (fboDyn == null) fboDyn = DynamicSql.FilterRoot.AddFilterOperator(DynSql.EnumBindOperator.OR);
                        if (fboView == null) fboView = ViewFilter.FilterRoot.AddFilterOperator(DynSql.EnumBindOperator.OR);

                        // The lookup prevents a second value when the same flag appears twice, as
                        // in "sale,sale".
                        WhereFilterValue wfv = fboDyn.FindExactWhereValue(constraint, 1);
                        if (wfv == null) {
                            wfv = fboDyn.AddFilterValue(cd);
                            wfv.Value = 1;
                            wfv.CompareOperator = EnumCompareOperator.ISEQUAL;
                        }

                        wfv = fboView.FindExactWhereValue(constraint, 1);
                        if (wfv == null) {
                            wfv = fboView.AddFilterValue(cd);
                            wfv.Value = 1;
                            wfv.CompareOperator = EnumCompareOperator.ISEQUAL;
                        }

                    } else {
                        if (fboDyn != null) {
                            WhereFilterValue wfv = fboDyn.FindExactWhereValue(constraint , 1);
                            if (wfv != null) fboDyn.RemoveFilterValue(wfv);
                        }
                        if (fboView != null) {
                            WhereFilterValue wfv = fboView.FindExactWhereValue(constraint , 1);
                            if (wfv != null) fboView.RemoveFilterValue(wfv);
                        }
                    }
	            }
	        }
	    }
		#endregion

    }

}
