/*
 * Product property refinements attached to a parent product, built on ProductBindCollection. Query
 * conditions go through DynamicSql, and in exchange mode a matching ViewFilter condition too. The
 * Selectable property edits a Selectable filter in DynamicSql and caches the value in _Selectable;
 * getProductBindType reads that filter back to tell selectable properties, parameters and plain
 * refinements apart, while GetSelectableProps and GetParameters consult the cache. The Find and
 * Select methods scan loaded items in order; the Select and Get methods copy matches into new
 * ManuallyFilled collections, and ReadFromAllItems fills this one from a shared exchange
 * collection.
 */
using System;
using System.Collections.Generic;
using Quaretix.InShop.MicroCore;
using Quaretix.InShop.MicroCore.Catalogue.Properties;
using Quaretix.InShop.MicroCore.Catalogue.Products;

namespace Quaretix.InShop.BusinessLayer
{
	public class ProductPropertyRefinementCollection : ProductBindCollection
	{
        #region fields
        /// <summary>
        /// Created on the first call to GetProductPropertyTextValueRefinements and reused
        /// afterwards.
        /// </summary>
        private SubQueryPageCollection _subQueryPropertyTextValueRefinement;
        /// <summary>
        /// Null means no Selectable choice has been made; set by the Selectable setter and directly
        /// on the collections built by GetSelectableProps and GetParameters.
        /// </summary>
        private bool? _Selectable = null;
        #endregion

        #region constructors
        public ProductPropertyRefinementCollection(BusinessCore inpBussinessCore, string inpName, BaseBusinessObject Owner)
            : base(inpBussinessCore, inpName, Owner)
		{
        }

        public ProductPropertyRefinementCollection(BusinessCore inpBussinessCore, string inpName)
            : base (inpBussinessCore, inpName)
        {
        }

        public ProductPropertyRefinementCollection(BasicCollection inParentCollection)
            : base(inParentCollection)
        {
        }

        public ProductPropertyRefinementCollection(BusinessCore inpBussinessCore, ObjectAttributesList objAttrsList)
            : base(inpBussinessCore, objAttrsList)
        {            
        }
        #endregion

        protected override void AddBasicConditions()
        {
            // Base conditions go in first; in exchange mode only the AutoCreated = 0 condition is
            // added on top, keeping auto-created rows out.
            base.AddBasicConditions();            

            if (_BusinessCore.ForExchange)
            {
                AddFilterForAutoCreated();
            }                        
        }

        private void AddFilterForAutoCreated()
        {
            // The same AutoCreated = 0 condition goes into both DynamicSql and ViewFilter so the
            // data query and the view agree.
            var filter = this._DynamicSql.FilterRoot.AddFilterValue(this._BusinessCore.Config.GetConstraint("AutoCreated"));
            filter.CompareOperator = DynSql.EnumCompareOperator.ISEQUAL;
            filter.Value = 0;
            

            filter = this.ViewFilter.FilterRoot.AddFilterValue(this._BusinessCore.Config.GetConstraint("AutoCreated"));
            filter.CompareOperator = DynSql.EnumCompareOperator.ISEQUAL;
            filter.Value = 0;
        }        

        /// <summary>
        /// Reads all item from memory into this collection with the set default selectable filter.
        /// </summary>
        internal void ReadFromAllItems()
        {
            this.ReadFromAllItems(null);
        }

        internal void ReadFromAllItems(bool? selectable)
        {
            // Outside exchange-all mode nothing is read.
            if (_BusinessCore.ExchangeAllMode)
            {
                // Null selectable uses the general exchange collection; true picks the
                // selectable-parameter one, false the parameter one.
                Type collType = typeof(ProductPropertyRefinementCollectionForExchange);
                if (selectable.HasValue)
                {
                    if (selectable.Value)
                        collType = typeof(ProductSelectableParameterCollectionForExchange);
                    else
                        collType = typeof(ProductParameterCollectionForExchange);
                }

                ProductPropertyRefinementCollectionForExchange allAssocs = this._BusinessCore.GetCollectionInAllExchangeMode(collType) as ProductPropertyRefinementCollectionForExchange;

                // The shared collection gets ForCurrentLang set before any of its items are read
                // in the loop below.
                if (!allAssocs.DynamicSql.ForCurrentLang)
                    allAssocs.DynamicSql.ForCurrentLang = true;

                // inRange turns true at the first item of this product; indices remembers the
                // positions of those items in allAssocs for later removal.
                bool inRange = false;
                List<int> indices = new List<int>();
                // Marked manually filled before any Add, as the other methods here that build
                // collections by hand do.
                this.ManuallyFilled = true;
                // The scan assumes allAssocs is ordered by IDProduct. Example with IDProducts [3,
                // 5, 5, 8] and parent key 5: index 0 is skipped, indices 1 and 2 are added, index
                // 3 ends the run, so 2 then 1 are cleared and the loop stops. With parent key 4,
                // index 1 (5 > 4) stops the loop and nothing is added.
                for (int index = 0; index < allAssocs.Count; index++)
                {
                    if (allAssocs[index].IDProduct == this.ParentObject.PrimaryKey)
                    {
                        inRange = true;
                        indices.Add(index);
                        this.Add(allAssocs[index]);
                    }
                    else
                    {
                        if (inRange)
                        {
                            // Removal goes from the highest index down so clearing one item does
                            // not shift the positions of those still to clear.
                            for (int i = indices.Count - 1; i >= 0; i--)
                                allAssocs.ClearItemFromMemoryAndList(indices[i]);
                            break;
                        }
                        else if (allAssocs[index].IDProduct > this.ParentObject.PrimaryKey)
                        {
                            break;
                        }
                    }
                }
            }
        }

		#region properties
		public new ProductPropertyRefinement this[int index]
		{
			get
			{
                return (ProductPropertyRefinement)GetObject(index);
			}
		}

        /// <summary>
        /// Returns the first item with that IDProperty, or null.
        /// </summary>
        public ProductPropertyRefinement FindByProperty(int IDProperty)
        {
            ProductPropertyRefinement par = null;
            for (int i = 0; i < this.Count; i++)
                if (this[i].IDProperty == IDProperty)
                    return this[i];
            return par;
        }

        /// <summary>
        /// ISEQUAL is checked first, so a collection carrying both kinds of Selectable filter
        /// reports true; the filter's value is not looked at.
        /// </summary>
        private bool? isSetSelectableFilter()
        {
            var filter = this.DynamicSql.FilterRoot.IsAppliedConstr("Selectable", DynSql.EnumCompareOperator.ISEQUAL);
            bool neg = false;

            if (filter == null)
            {
                filter = this.DynamicSql.FilterRoot.IsAppliedConstr("Selectable", DynSql.EnumCompareOperator.NONEQUAL);
                neg = true;
            }

            if (filter != null)
            {
                if (neg)
                    return false;
                else
                    return true;
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Setting null removes both Selectable filters. Setting true or false flips an existing
        /// filter, or adds one comparing Selectable with 1. The cached _Selectable always takes the
        /// new value.
        /// </summary>
        public bool? Selectable
		{
			// Returns only the cached value; a Selectable filter added by other means does not
			// show here, though getProductBindType does see it.
			get
			{
                return this._Selectable;
			}
            set
            {
                DynSql.WhereFilterValue filter;

                // Null removes the ISEQUAL and the NONEQUAL Selectable filter that IsAppliedConstr
                // finds, one of each.
                if (!value.HasValue) //prazdno, odstranit jen Equal a NotEqual filtry nad Selectable (pokud existuji?)
                {
                    filter = this.DynamicSql.FilterRoot.IsAppliedConstr("Selectable", DynSql.EnumCompareOperator.ISEQUAL);
                    if (filter != null)
                    {
                        this.DynamicSql.FilterRoot.RemoveFilterValue(filter);
                    }
                    
                    filter = this.DynamicSql.FilterRoot.IsAppliedConstr("Selectable", DynSql.EnumCompareOperator.NONEQUAL);
                    if (filter != null)
                    {
                        this.DynamicSql.FilterRoot.RemoveFilterValue(filter);
                    }
                }
                else
                {
                    // An existing filter only has its operator flipped and keeps its value; for
                    // example, setting false on Selectable = 1 gives Selectable != 1.
                    filter = this.DynamicSql.FilterRoot.IsAppliedConstr("Selectable", DynSql.EnumCompareOperator.ISEQUAL);
                    if (filter != null)
                    {
                        if (value.Value)
                            filter.CompareOperator = DynSql.EnumCompareOperator.ISEQUAL;
                        else
                            filter.CompareOperator = DynSql.EnumCompareOperator.NONEQUAL;
                    }
                    else
                    {
                        filter = this.DynamicSql.FilterRoot.IsAppliedConstr("Selectable", DynSql.EnumCompareOperator.NONEQUAL);
                        if (filter != null)
                        {
                            if (value.Value)
                                filter.CompareOperator = DynSql.EnumCompareOperator.ISEQUAL;
                            else
                                filter.CompareOperator = DynSql.EnumCompareOperator.NONEQUAL;
                        }
                        else
                        {
                            filter = this.DynamicSql.FilterRoot.AddFilterValue(this._BusinessCore.Config.GetConstraint("Selectable"));
                            if (value.Value)
                                filter.CompareOperator = DynSql.EnumCompareOperator.ISEQUAL;
                            else
                                filter.CompareOperator = DynSql.EnumCompareOperator.NONEQUAL;
                            // Only a newly added filter gets the value 1, so true reads Selectable
                            // = 1 and false reads Selectable != 1.
                            filter.Value = 1;
                        }
                    }
                }
                this._Selectable = value;
            }
		}
        #endregion

        /// <summary>
        /// Lets ProductBindCollection read this collection through product segmentation when its
        /// other segmentation conditions hold.
        /// </summary>
        protected override bool getSegmentationPossible()
        {
            return true;
        }

        public override ProductBindCollection.EnumProductBindType? getProductBindType()
        {
            // Decided by the filter, not by _Selectable: an ISEQUAL Selectable filter gives
            // SelectableProperties (25), NONEQUAL gives Parameters (24), none gives
            // ProductPropertyRefinement (23).
            bool? isSel = this.isSetSelectableFilter();
            if (isSel.HasValue)
            {
                if (isSel.Value)
                    return EnumProductBindType.SelectableProperties;
                else
                    return EnumProductBindType.Parameters;
            }
            else
            {
                return EnumProductBindType.ProductPropertyRefinement;
            }
        }


        public ProductPropertyRefinement FindByPropertyName(string propertyName)
        {
            for (int i = 0; i < this.Count; i++)
            {
                ProductPropertyRefinement p = this[i];
                // Case-insensitive by lower-casing both sides; a null name on either side throws.
                if (p.PropertyName.ToLower() == propertyName.ToLower())
                    return p;
            }
            return null;
        }

        public ProductPropertyRefinement FindByPropertyUniqueID(string uid)
        {
            for (int i = 0; i < this.Count; i++)
            {
                ProductPropertyRefinement p = this[i];
                // Compared the same case-insensitive way as FindByPropertyName, here on the
                // property's UniqueID.
                if (p.Property.UniqueID.ToLower() == uid.ToLower())
                    return p;
            }
            return null;
        }

        public ProductPropertyRefinement FindFirstByPropertyKind(short kind)
        {
            for (int i = 0; i < this.Count; i++)
            {
                ProductPropertyRefinement p = this[i];
                // Items whose Kind is 0 or less are skipped, so a kind of 0 or below never
                // matches.
                if (p.Property.Kind > 0)
                {
                    if (p.Property.Kind == kind)
                        return p;

                }
            }
            return null;
        }

        
        /// <summary>
        /// The copy keeps this collection's parent object when there is one. Items with Kind 0 or
        /// less are left out even if kinds contains that value; for example kinds {2, 5} keeps
        /// items of Kind 2 or 5 in their original order.
        /// </summary>
        public new ProductPropertyRefinementCollection SelectByPropertyKinds(short[] kinds)
        {
            ProductPropertyRefinementCollection selectedCol = null;
            if (this.ParentObject != null)
                selectedCol = new ProductPropertyRefinementCollection(this._BusinessCore, "ProductPropertyRefinementCollectionByKinds", this.ParentObject);
            else
                selectedCol = new ProductPropertyRefinementCollection(this._BusinessCore, "ProductPropertyRefinementCollectionByKinds");

            selectedCol.ManuallyFilled = true;
            for (int i = 0; i < this.Count; i++)
            {
                ProductPropertyRefinement prop = this[i];
                if (prop.Property.Kind > 0)
                {
                    int ind = Array.IndexOf<short>(kinds, prop.Property.Kind);
                    if (ind != -1)
                    {
                        selectedCol.Add(prop);
                    }
                }
            }
            return selectedCol;
        }
        
        
        /// <summary>
        /// A selectable collection returns itself and a parameter collection throws. When
        /// _Selectable is null, items are filtered one by one by their own Selectable flag into a
        /// new collection whose _Selectable is set directly, so no Selectable filter is added to
        /// its DynamicSql.
        /// </summary>
        public ProductPropertyRefinementCollection GetSelectableProps()
        {
            if (this._Selectable.HasValue && this._Selectable.Value)
                return this;
            else
            {
                if (this._Selectable.HasValue && !this._Selectable.Value)
                {
                    throw new InvalidOperationException("Cannot return selectable properties from parameters collection");
                }
                ProductPropertyRefinementCollection selected = new ProductPropertyRefinementCollection(this._BusinessCore, "SelectableProps", this._ParentObject);
                selected.ManuallyFilled = true;
                selected._Selectable = true;
                for (int i = 0; i < this.Count; i++)
                {
                    ProductPropertyRefinement pr = this[i];
                    if (pr.Selectable)
                        selected.Add(pr);
                }
                return selected;                
            }
        }

        /// <summary>
        /// Mirror of GetSelectableProps: a parameter collection returns itself, a selectable one
        /// throws, and otherwise the non-selectable items are copied into a new collection with
        /// _Selectable false; the new collection carries the name SelectableProps here as well.
        /// </summary>
        public ProductPropertyRefinementCollection GetParameters()
        {
            if (this._Selectable.HasValue && !this._Selectable.Value)
                return this;
            else
            {
                if (this._Selectable.HasValue && this._Selectable.Value)
                {
                    throw new InvalidOperationException("Cannot return parameters from selectable properties collection");
                }
                ProductPropertyRefinementCollection selected = new ProductPropertyRefinementCollection(this._BusinessCore, "SelectableProps", this._ParentObject);
                selected.ManuallyFilled = true;
                selected._Selectable = false;
                for (int i = 0; i < this.Count; i++)
                {
                    ProductPropertyRefinement pr = this[i];
                    if (!pr.Selectable)
                        selected.Add(pr);
                }
                return selected;
            }
        }

        internal ProductPropertyRefinementCollection SelectMinPriority(int minPriority)
        {            
            // The copy has no parent object. The bound is inclusive: with minPriority 5,
            // properties of priority 5 and above are kept and priority 4 is dropped.
            ProductPropertyRefinementCollection newCol = new ProductPropertyRefinementCollection(this._BusinessCore, "ProductPropertyRefinementCollectionWithMinPriority");
            newCol.ManuallyFilled = true;
            for (int i = 0; i < this.Count; i++)
            {
                ProductPropertyRefinement prop = this[i];
                if (prop.Property.Priority >= minPriority)
                {
                    newCol.Add(prop);
                }
            }
            return newCol;
        }

        internal SubQueryPageCollection GetProductPropertyTextValueRefinements()
        {
            if (this._subQueryPropertyTextValueRefinement == null)
            {
                // The sub-query over text value refinements links through
                // IDProductPropertyRefinement and, once created, is returned on each later call.
                this._subQueryPropertyTextValueRefinement =new SubQueryPageCollection(this, typeof(ProductPropertyTextValueRefinementCollection), "IDProductPropertyRefinement");
            }
            return this._subQueryPropertyTextValueRefinement;
        }
    }
}
