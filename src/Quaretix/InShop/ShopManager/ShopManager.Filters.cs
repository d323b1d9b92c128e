/*
 * Builds the filter and sort state held by the shop manager and applies it to product collections.
 * Search and parametric search tables become trees of InshopTreeNode objects inside a
 * LayoutFilters: inner nodes hold a SelectConditionNode with a bind operator, and leaves hold a
 * SelectCondition. Ordering lists of OrderCondition either replace that filter's Ordering or are
 * merged into it. The Apply methods walk a tree through the recursive SetViewFilter overloads,
 * which hand each node to SetViewFilterValue and use the bind it returns as the parent for that
 * node's children. ActualOrdering and ActualOrderingType work out the effective sort, preferring
 * SearchFilters, then AppliedFilters, then configuration.
 */
using System;
using System.Collections;
using Quaretix.InShop.Modules;
using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.BusinessLayer.DynSql;
using Layout = Quaretix.InShop.LayoutModule;

namespace Quaretix.InShop.ShopManager
{
	public partial class ShopManager : IDisposable, Modules.IBaseShopManager
	{
		#region methods

		/// <summary>
		/// Metoda nastavuje pouzivatelske filtre na zbieranie produktov
		/// </summary>
		/// <param name="collection">Kolekcia produktov, pre ktoru sa nastavuje filter</param>
		public void ApplyAppliedFilters(BasicCollection collection)
		{
			// Runs only when AppliedFilters holds constraints. It uses the three-argument
			// SetViewFilter overload, with no FilterRoot, starting from the parent of the view
			// filter's FilterRoot as the bind and from the root of the applied constraint tree.
			if( AppliedFilters.HasConstraints ) SetViewFilter(collection, collection.ViewFilter.FilterRoot.Parent, AppliedFilters.Constraints.Root);
        }


		/// <summary>
		/// Vráti aktuálne nastavené zoradenie produktov
		/// </summary>
		public string ActualOrdering
		{
			get
			{
				// Sources are tried in a fixed order: SearchFilters ordering, then AppliedFilters
				// ordering, then configuration for the current display type, then the shop-wide
				// implicit ordering.
				string order = string.Empty;
				// A non-empty constraint found in SearchFilters is returned at once, so
				// AppliedFilters and configuration are never read.
				if(SearchFilters != null && SearchFilters.HasOrdering) // pre "SearchFilters"
				{
					for(int i = 0; i < SearchFilters.Ordering.Count; i++)
					{
						order = (((Layout.OrderCondition)SearchFilters.Ordering[0]).Constraint);
						if(!String.IsNullOrEmpty(order)) return order;
					}
				}
				// A non-empty value found here only ends the loop. It then passes the empty check
				// below and is returned at the end.
				if(AppliedFilters != null && AppliedFilters.HasOrdering) // pre "AppliedFilters"
				{		
					for(int i = 0; i < AppliedFilters.Ordering.Count; i++)
					{
						order = (((Layout.OrderCondition)AppliedFilters.Ordering[0]).Constraint);
						if(!String.IsNullOrEmpty(order)) break;
								
					}
				}
				// Configuration is read only when both filters gave nothing, either because they
				// have no ordering or because the constraint they hold is empty.
				if(String.IsNullOrEmpty(order))
				{
					#region nastavovanie implicitneho zoradenia
					// Both lookups pass a string type and string.Empty as the default argument.
					string implicitOrdering = (string)GetConfigValue("Basic1", "ImplicitOrdering", typeof(string), string.Empty);
					string actualOrdering = ActualProductListDisplayType;
					string owdOrdering = (string)GetConfigValue(actualOrdering, "Ordering", typeof(string), string.Empty);
					// The display type's own Ordering wins unless it is "inherited" in any letter
					// case, in which case the Basic1 ImplicitOrdering is used. For example, a
					// display value of "ProductPrice" gives "ProductPrice", while "Inherited"
					// gives the implicit value.
					if(owdOrdering.ToLower() != "inherited") order = owdOrdering;
					else order = implicitOrdering;
					
					#endregion
					
					// ProductName is the last fallback, but only for null. An empty configured
					// value passes through and is returned as an empty string.
					if(order == null) order = "ProductName";
				}
				return order;
			}
		}


		/// <summary>
		/// Returns "DESC" or "ASC" for the first ordering entry, using the same source order as
		/// ActualOrdering: SearchFilters, then AppliedFilters, then configuration.
		/// </summary>
		public string ActualOrderingType
		{
			get
			{
				if(SearchFilters != null && SearchFilters.HasOrdering) // pre "SearchFilters"
				{
					// OrderType is a nullable bool. True maps to DESC, while false and null both
					// map to ASC. Only entry 0 is looked at.
					if( ((Layout.OrderCondition)SearchFilters.Ordering[0]).OrderType != null) return ((Layout.OrderCondition)SearchFilters.Ordering[0]).OrderType == true ? "DESC" : "ASC";
					else return "ASC";
				}
				else
					if(AppliedFilters != null && AppliedFilters.HasOrdering) // pre "AppliedFilters"
				{
					string conditionOrderingType;
					// Same mapping as for SearchFilters, applied when SearchFilters has no
					// ordering.
					if( ((Layout.OrderCondition)AppliedFilters.Ordering[0]).OrderType != null) conditionOrderingType = ((Layout.OrderCondition)AppliedFilters.Ordering[0]).OrderType == true ? "DESC" : "ASC";
					else conditionOrderingType = "ASC";
					return conditionOrderingType;
				}
				else
				{
					#region setting up default values
					// Configuration is used only when neither filter has any ordering. The
					// shop-wide Basic1 IsDescOrdering flag gives the starting direction.
					string orderingType = Convert.ToBoolean(GetConfigValue("Basic1", "IsDescOrdering")) ? "DESC" : "ASC";
					string implicitOrdering = (string)GetConfigValue("Basic1", "ImplicitOrdering");
					bool orderingTypeDESC = orderingType == "DESC";
					string actualOrdering = ActualProductListDisplayType;
					string owdOrdering = (string)GetConfigValue(actualOrdering, "Ordering");
					string owdOrderingType = Convert.ToBoolean(GetConfigValue(actualOrdering, "IsDescOrdering", typeof(bool), false)) ? "DESC" : "ASC";
					// A display type with its own Ordering also takes its own IsDescOrdering flag,
					// which defaults to false. With "inherited" the Basic1 direction is kept.
					if(owdOrdering.ToLower() != "inherited")
					{
						orderingType = owdOrderingType;
					}
					else
					{
						orderingType = orderingType;
					}
					// For these four index orderings the chosen direction is flipped. For example,
					// display ordering ProductSaleIndex with IsDescOrdering false yields DESC. The
					// test looks only at the display type's Ordering value, so an inherited
					// implicit ordering is never flipped.
					if(owdOrdering.ToLower() == "productpopularityindex" || owdOrdering.ToLower() == "productsaleindex" || owdOrdering.ToLower() == "productvisitsindex" || owdOrdering.ToLower() == "productballotindex")
					{
						if(orderingType == "ASC") orderingType =  "DESC";
						else orderingType = "ASC";
					}
					#endregion
					return orderingType;
				}
			}
		}

		#region Nastavenie vyhladavacieho filtra

		/// <summary>
		/// Nastavi zoradenie a obmedzenie, podla parametrov vyhladavania
		/// </summary>
		/// <param name="searchTable">Tabulka constraintov, ktorymi sa obmedzuju produkty</param>
		public void SetSearchFilters(InshopSearchTable searchTable)
		{
			// A null ordering list makes the helper put back the Ordering reference it read before
			// clearing the filter, so the current sort is kept.
			SetAdHocFilters(SearchFilters, searchTable, null);
		}

		/// <summary>
		/// Nastavi zoradenie a obmedzenie, podla parametrov vyhladavania
		/// </summary>
		/// <param name="searchTable">Tabulka constraintov, ktorymi sa obmedzuju produkty</param>
		public void SetSearchFilters(InshopSearchTable searchTable, ArrayList orderingList)
		{
			// A non-null ordering list replaces SearchFilters' Ordering outright after the
			// constraint tree is rebuilt.
			SetAdHocFilters(SearchFilters, searchTable, orderingList);
		}

		/// <summary>
		/// Nastavi zoradenie, podla parametrov vyhladavania
		/// </summary>
		public void SetSearchFilters(ArrayList orderingList)
		{
			// Merges the ordering position by position into the existing list instead of replacing
			// it. The constraint trees are not touched.
			SetAdHocFilters(SearchFilters, orderingList);
		}

		/// <summary>
		/// Nastavi vyhľadávací filter pre produkty vyhl&#225;dan&#233; v master dtb a v param dtb
		/// </summary>
		public void SetSearchFilters(InshopSearchTable searchTable, InshopSearchTable paramSearchTable, ArrayList orderingList)
		{
			// Fills both trees at once: searchTable goes into Constraints and paramSearchTable
			// goes into ParamsConstraints.
			SetAdHocFilters(SearchFilters, searchTable, paramSearchTable, orderingList);
		}

		#endregion
		#region Aplikovanie vyhladavacieho filtra

		/// <summary>
		/// Testuje, či existuj&#250; nastavenia v SearchFilters pre param&#233;trick&#233; vyhľad&#225;vanie
		/// </summary>
		public bool IsParamSearch()
		{
			// False when SearchFilters is null, so callers can test before calling
			// ApplyParamSearch.
			return (SearchFilters != null && SearchFilters.HasParamsConstraints);
		}

		/// <summary>
		/// Testuje, či existuj&#250; nastavenia v SearchFilters pre param&#233;trick&#233; vyhľad&#225;vanie okrem dan&#233;ho parametru
		/// </summary>
		public bool IsParamSearch(Property exceptProperty)
		{
			// With a null property this gives the same answer as IsParamSearch().
			return (SearchFilters != null && hasParamsConstraintsExcept(SearchFilters, exceptProperty));
		}

		/// <summary>
		/// Copied onto a collection by the ApplyParamSearch overloads for BasicCollection when that
		/// collection has IsCombinedPropertyKeyQueryEnabled.
		/// </summary>
		private string _combinedPropertyKey;
		private int _combinedPropertyCount;
		public string CombinedPropertyKey { get { return _combinedPropertyKey; } set { _combinedPropertyKey = value; } }

		public int CombinedPropertyCount { get { return _combinedPropertyCount; } set { _combinedPropertyCount = value; } }

		/// <summary>
		/// Testuje, či existuj&#250; nastavenia v SearchFilters pre param&#233;trick&#233; vyhľad&#225;vanie okrem dan&#233;ho parametru
		/// </summary>
		/// <param name="SearchFilters">Koleckia, na ktor&#250; sa bude aplikova&#357;</param>
		/// <returns>True ak existuje nastavenia v searchFilters</returns>
		private bool hasParamsConstraintsExcept(LayoutFilters SearchFilters, Property property)
		{
			// A null property means nothing is excluded, so any param constraint counts.
			if(property == null) return SearchFilters.HasParamsConstraints;
			else
			{
				// An empty or missing param tree gives false. Otherwise the first top-level node
				// whose subtree names another property ends the search with true.
				if(SearchFilters.ParamsConstraints != null && SearchFilters.ParamsConstraints.Nodes.Count > 0)
				{
					foreach (Modules.InshopTreeNode node in SearchFilters.ParamsConstraints.Nodes)
					{
						if(hasPropertyExcept(node, property)) return true;
					}
				}
				return false;
			}
		}

		/// <summary>
		/// Najde node pre inu nez danu property
		/// </summary>
		private bool hasPropertyExcept(Modules.InshopTreeNode node, Property property)
		{	
			// Depth-first search. A SelectCondition on PropertyID whose PossibleValues differs, as
			// a whole string, from the excluded property's ID counts as another property. For
			// example, when excluding property 12, a leaf with "15" returns true and a leaf with
			// "12" does not.
			if(node.Data is Layout.SelectCondition) 
			{
				Layout.SelectCondition sc = node.Data as Layout.SelectCondition;
				
				if( sc.Constraint == "PropertyID" && !(sc.PossibleValues == property.IDProperty.ToString() ) )
				{
					return true;
				}
			}
			
			// Children are searched whatever the node's own data is. Conditions on constraints
			// other than PropertyID never match on their own.
			if(node.Nodes != null)
			{
				foreach (Modules.InshopTreeNode childNode in node.Nodes)
				{
					if(hasPropertyExcept(childNode, property))
					{
						return true;
					}
				}
			}

			return false;
		}

		/// <summary>
		/// Vykoná vyhľad&#225;vanie podľa nastaven&#253;ch parametrov v SearchFilters
		///	  ak s&#250; v SearchFilters nastaven&#233; iba constrainty pre normaln&#233; vyhľad&#225;vanie, nastaví listovacie filtre
		/// </summary>
		/// <param name="collection">Kolekcia, na ktor&#250; sa bude aplikova&#357;</param>
		public void ApplyParamSearch(BasicCollection collection)
		{
			// Uses the manager's own SearchFilters.
			ApplyParamSearch(SearchFilters, collection);
		}

		public void ApplyParamSearch(Modules.LayoutFilters searchFilters, BasicCollection collection)
		{
			// Does nothing without param constraints. Otherwise the param tree is written under
			// the view filter's ParamFilterRoot, starting with that root's Parent as the bind.
			if(searchFilters.HasParamsConstraints)
			{
				SetViewFilter(collection, collection.ViewFilter.ParamFilterRoot, collection.ViewFilter.ParamFilterRoot.Parent, searchFilters.ParamsConstraints.Root);
				// The key is copied only after the filter tree has been written, and only for
				// collections that opt in.
				if (collection.IsCombinedPropertyKeyQueryEnabled)
				{
					collection.CombinedPropertyKey = CombinedPropertyKey;
				}
			}
		}

		public void ApplyParamSearch(Modules.LayoutFilters searchFilters, SubQueryCollection collection)
		{
			// Same walk as the BasicCollection overload, but it targets the dynamic SQL's
			// ParamsFilterRoot and does not copy the combined property key.
			if(searchFilters.HasParamsConstraints)
			{
				SetViewFilter(collection, collection.DynamicSql.ParamsFilterRoot, collection.DynamicSql.ParamsFilterRoot.Parent, searchFilters.ParamsConstraints.Root);
			}
		}
		/// <summary>
		/// Vykoná vyhľad&#225;vanie podľa nastaven&#253;ch parametrov v SearchFilters, ale ignoruje daný param
		///	  ak s&#250; v SearchFilters nastaven&#233; iba constrainty pre normaln&#233; vyhľad&#225;vanie, nastaví listovacie filtre
		/// </summary>
		/// <param name="collection">Kolekcia, na ktor&#250; sa bude aplikova&#357;</param>
		public void ApplyParamSearch(BasicCollection collection, Property exceptProperty)
		{
			// SearchFilters must be set here. The excluded property is passed down the whole
			// recursion, so every node is offered to SetViewFilterValue together with it.
			if(SearchFilters.HasParamsConstraints)
			{
				SetViewFilter(collection, collection.ViewFilter.ParamFilterRoot, collection.ViewFilter.ParamFilterRoot.Parent, SearchFilters.ParamsConstraints.Root, exceptProperty);
				if (collection.IsCombinedPropertyKeyQueryEnabled)
				{
					collection.CombinedPropertyKey = CombinedPropertyKey;
				}
			}
		}

		private string getCombinedPropertyKey(Modules.InshopTreeNode inshopTreeNode)
		{
			string combKey = string.Empty;
			return combKey;
		}


		/// <summary>
		/// Aplikuje searching filtre do BasicCollection
		/// </summary>
		/// <param name="collection">Kolekcia, na ktor&#250; sa bude aplikova&#357;</param>
		public void ApplySearchFilters(BasicCollection collection)
		{
			// Default call: both trees are applied and no only or omit name lists are used.
			ApplySearchFilters(collection, true, true, null, null);
		}

		/// <summary>
		/// Aplikuje searching filtre do BasicCollection
		/// </summary>
		/// <param name="collection">Kolekcia, na ktor&#250; sa bude aplikova&#357;</param>
		/// <param name="withConstraints">Pou&#378;iť obmedzenia, naplnen&#233; zo searchingu</param>
		/// <param name="withParamConstraints">Pou&#378;iť obmedzenia, naplnen&#233; zo searchingu, ktor&#233; vytiahlo parametrick&#233; vyhľad&#225;vanie</param>
		/// <param name="onlyConstraints">Pou&#378;iť iba tieto obmedzenia</param>
		/// <param name="omitConstraints">Nepou&#378;iť tieto obmedzenia</param>
		public void ApplySearchFilters(BasicCollection collection,bool withConstraints, bool withParamConstraints, string[] onlyConstraints, string[] omitConstraints)
		{
			ApplyFilters( collection, this.SearchFilters, withConstraints, withParamConstraints, onlyConstraints, omitConstraints);
		}

		public void ApplyFilters(BasicCollection collection, LayoutFilters filters, bool withConstraints, bool withParamConstraints, string[] onlyConstraints, string[] omitConstraints)
		{
			// The outer check only skips the work when the filter is empty. The inner flags decide
			// which tree is actually written.
			if(filters.HasConstraints || filters.HasParamsConstraints)
			{
				// The plain constraint tree goes under FilterRoot with the only and omit lists.
				// The param tree goes under ParamFilterRoot without them, so those lists never
				// affect param constraints.
				if(withConstraints && filters.HasConstraints) SetViewFilter(collection, collection.ViewFilter.FilterRoot, collection.ViewFilter.FilterRoot.Parent, filters.Constraints.Root, onlyConstraints, omitConstraints);
				if(withParamConstraints && filters.HasParamsConstraints) SetViewFilter(collection, collection.ViewFilter.ParamFilterRoot, collection.ViewFilter.ParamFilterRoot.Parent, filters.ParamsConstraints.Root);
			}
		}

		#endregion
		#region Nastavenie klauzuly WHERE a ORDER BY

		/// <summary>
		/// Nastavi constrainty z databazy do stromu obmedzeni
		/// </summary>
		/// <param name="selectParentCondNode">Potomok kore&#328;ov&#233;ho uzla, z databazy</param>
		/// <param name="rootNode">Koreňov&#253; uzol</param>
		private void SetDbConstraints(Layout.SelectConditionNode selectParentCondNode, Modules.InshopTreeNode rootNode)
		{
			// Skips a null node and any node whose ID, as text, is already found in the tree
			// container, so a database condition node is attached at most once. The ID text is
			// also used as the new node's key.
			if((selectParentCondNode != null) && (rootNode.TreeContainer.FindNode(selectParentCondNode.IDSelectConditionNode.ToString()) == null))
			{
				// vytvorenie "bindovaceho" uzla
				Modules.InshopTreeNode node = new Modules.InshopTreeNode(selectParentCondNode, selectParentCondNode.IDSelectConditionNode.ToString());
				// prechod a vytvorenie vykonavacich zaznamov
				Layout.SelectConditionForParentCollection objSelectCondColl = new Layout.SelectConditionForParentCollection(this.businessCore, "SelectConditionForParentCollection", selectParentCondNode);
				// Each stored condition for this node becomes a leaf, in the order the collection
				// returns them.
				for(int i = 0; i < objSelectCondColl.Count; i++)
				{
					Modules.InshopTreeNode nodeLeaf = new Modules.InshopTreeNode((Layout.SelectCondition)objSelectCondColl[i]);
					node.Nodes.Add(nodeLeaf);
				}
				// rekurzivne pre potomkov
				Layout.SelectConditionNodeForParentCollection objSelectSubCondColl = new Layout.SelectConditionNodeForParentCollection(this.businessCore, "SelectConditionNodeForParentCollection", selectParentCondNode);
				// Child condition nodes are built recursively beneath this node first. The node is
				// attached to rootNode only after its whole subtree exists.
				for (int i = 0; i < objSelectSubCondColl.Count; i++)
				{
					SetDbConstraints(objSelectSubCondColl[i], node);
				}
				rootNode.Nodes.Add(node);
			}
		}

		/// <summary>
		/// Povie ktoré usporiadania sa maj&#250; aplikova&#357; a ako
		/// </summary>
		private void SetDbOrdering(Layout.OrderConditionForFilterCollection orderCondColl, ArrayList list)
		{
			// Appends each order condition not already in the list and keeps the order in which
			// they first appear. A null collection leaves the list unchanged.
			if(orderCondColl != null)
			{
				for(int i = 0; i < orderCondColl.Count; i++)
				{
					if(!list.Contains((Layout.OrderCondition)orderCondColl[i]))
						list.Add((Layout.OrderCondition)orderCondColl[i]);
				}
			}
		}

		public void SetAdHocFilters(LayoutFilters layoutFilter, InshopSearchTable searchTable, InshopSearchTable paramSearchTable, System.Collections.ArrayList orderingList)
		{
			// The current ordering is captured first because both branches below clear the filter.
			ArrayList savedOrderingList = layoutFilter.Ordering;
			layoutFilter.SearchTable = searchTable;
			layoutFilter.ParamSearchTable = paramSearchTable;
			// With no search table the filter is simply cleared, and the saved or given ordering
			// is set again on the next line either way.
			if(searchTable != null) SetAdHocFilters(layoutFilter, searchTable, orderingList);
			else 
			{
				layoutFilter.Clear();
			}
			// A null ordering list restores the captured reference. A non-null list replaces it.
			if (orderingList == null) layoutFilter.Ordering = savedOrderingList;
			else layoutFilter.Ordering = orderingList;

			// Each param item adds its own subtree under the param root, in table order. A null
			// param table adds nothing.
			Modules.InshopTreeNode root = layoutFilter.ParamsConstraints.Root;
			if(paramSearchTable != null)
			{
				foreach(InshopSearchTableItem item in paramSearchTable)
				{
					SetAdHocConstraints(item, root);
				}
			}
		}

		private void SetAdHocFilters(LayoutFilters layoutFilter, InshopSearchTable searchTable, ArrayList orderingList)
		{
			// The steps run in order: keep the ordering reference, clear the filter, rebuild
			// constraints from each item, then either replace the ordering or put the kept one
			// back.
			Modules.InshopTreeNode root = layoutFilter.Constraints.Root;
			ArrayList savedOrderingList = layoutFilter.Ordering;
			layoutFilter.SearchTable = searchTable;
			layoutFilter.Clear();
			foreach(InshopSearchTableItem item in searchTable) SetAdHocConstraints(item, root);
			// A null list restores the reference captured before Clear rather than leaving
			// whatever Clear produced.
			if(orderingList != null) layoutFilter.Ordering = orderingList;
			else                     layoutFilter.Ordering = savedOrderingList;
		}

		public void SetAdHocFilters(LayoutFilters layoutFilter, InshopSearchTable searchTable)
		{
			Modules.InshopTreeNode root = layoutFilter.Constraints.Root;
			layoutFilter.SearchTable = searchTable;
			// Unlike the other overloads, only the constraint tree's top-level nodes are removed.
			// Ordering and param constraints stay as they are, and a null table leaves the tree
			// empty.
			layoutFilter.Constraints.Nodes.Clear();
			if (searchTable != null)
			{
				foreach(InshopSearchTableItem item in searchTable) SetAdHocConstraints(item, root);
			}
		}

		private void SetAdHocFilters(LayoutFilters layoutFilter, ArrayList orderingList)
		{
			//neni co menit
			if(orderingList == null || orderingList.Count == 0) return;
			// Merges by index. Positions past the end of the current ordering are appended using
			// the incoming objects themselves. Existing entries are changed in place, and an empty
			// incoming constraint or a null type keeps the current value. For example, current
			// [Name ASC] with incoming [("", DESC), (Price, null)] gives [Name DESC, Price null].
			for(int i = 0; i < orderingList.Count; i++)
			{
				// Count - 1 < i means position i does not exist yet in the current ordering.
				if(layoutFilter.Ordering.Count - 1 < i)
				{
					layoutFilter.Ordering.Add((Layout.OrderCondition)orderingList[i]);
				}
				else
				{
					//iba ak prisla ina hodnota ako v layoutFilter
					if(((Layout.OrderCondition)orderingList[i]).Constraint != string.Empty && ((Layout.OrderCondition)layoutFilter.Ordering[i]).Constraint != ((Layout.OrderCondition)orderingList[i]).Constraint)
					{
						((Layout.OrderCondition)layoutFilter.Ordering[i]).Constraint = ((Layout.OrderCondition)orderingList[i]).Constraint;
					}
					//iba ak prisla ina hodnota ako v layoutFilter
					if(((Layout.OrderCondition)orderingList[i]).OrderType != null && (((Layout.OrderCondition)layoutFilter.Ordering[i]).OrderType == null || ((Layout.OrderCondition)layoutFilter.Ordering[i]).OrderType != ((Layout.OrderCondition)orderingList[i]).OrderType))
					{
						((Layout.OrderCondition)layoutFilter.Ordering[i]).OrderType = ((Layout.OrderCondition)orderingList[i]).OrderType;
					}
				}
			}
		}

		public void SetOrderingConstraint(string constraint)
		{
			Layout.OrderCondition layoutFilterOrdering;
			ArrayList newLayoutFilterOrdering = new ArrayList();
			// Each ';' part becomes one OrderCondition with its position and no order type, and
			// the list is handed to SetAppliedFilters. For example, "ProductName;ProductPrice"
			// gives entries at positions 0 and 1.
			string[] constraints = constraint.Split(';');
			for(int i = 0; i < constraints.Length; i++)
			{
				layoutFilterOrdering = new Layout.OrderCondition(constraints[i], i);
				newLayoutFilterOrdering.Add(layoutFilterOrdering);
			}
            SetAppliedFilters(newLayoutFilterOrdering);
		}

		public void SetOrderingConstraint(string constraint, bool notoverride)
		{
			Layout.OrderCondition layoutFilterOrdering;
			ArrayList newLayoutFilterOrdering = new ArrayList();
			string[] constraints = constraint.Split(';');
			for(int i = 0; i < constraints.Length; i++)
			{
                // Positions beyond the current applied ordering count as empty, so they always
                // take the new constraint.
                string oldConstr = AppliedFilters.Ordering.Count > i ? ((Layout.OrderCondition)AppliedFilters.Ordering[i]).Constraint : string.Empty;
				// Without notoverride every new part is used. With notoverride, an existing
				// non-empty constraint wins unless it equals the new one ignoring case.
				if(!notoverride || ( oldConstr == string.Empty || oldConstr.Equals(constraints[i],System.StringComparison.OrdinalIgnoreCase)))
				    layoutFilterOrdering = new Layout.OrderCondition(constraints[i], i);
                else layoutFilterOrdering = new Layout.OrderCondition(oldConstr, i);
				newLayoutFilterOrdering.Add(layoutFilterOrdering);
			}
            SetAppliedFilters(newLayoutFilterOrdering);
		}

		public void SetOrderingType(string orderingType)
		{
			Layout.OrderCondition layoutFilterOrdering;
			ArrayList newLayoutFilterOrdering = new ArrayList();
			// Each part must be text that Convert.ToBoolean accepts, such as "true" or "False";
			// anything else throws FormatException. The constraints stay empty, so
			// SetAppliedFilters receives entries that carry only a direction.
			string[] orderings = orderingType.Split(';');
			for(int i = 0; i < orderings.Length; i++)
			{
				layoutFilterOrdering = new Layout.OrderCondition(string.Empty, i);
				layoutFilterOrdering.OrderType = new bool?(Convert.ToBoolean(orderings[i]));
				newLayoutFilterOrdering.Add(layoutFilterOrdering);
			}
			SetAppliedFilters(newLayoutFilterOrdering);
		}

		public void SetOrderingType(string orderingType, bool notoverride)
		{
			Layout.OrderCondition layoutFilterOrdering;
			ArrayList newLayoutFilterOrdering = new ArrayList();
			string[] orderings = orderingType.Split(';');
			for(int i = 0; i < orderings.Length; i++)
			{
				layoutFilterOrdering = new Layout.OrderCondition(string.Empty, i);
				// With notoverride a type is set only where AppliedFilters has no entry or a null
				// type at that position; everywhere else OrderType stays null. This overload
				// converts through ConvertToSystemType instead of Convert.ToBoolean.
				if(!notoverride || (AppliedFilters.Ordering.Count <= i || ((Layout.OrderCondition)AppliedFilters.Ordering[i]).OrderType == null)) layoutFilterOrdering.OrderType = new bool?((bool)ConvertToSystemType(orderings[i], typeof(bool)));
				newLayoutFilterOrdering.Add(layoutFilterOrdering);
			}
			SetAppliedFilters(newLayoutFilterOrdering);
		}

		public void SetOrderingConstraintAndType(string constraint, string orderingType, bool notoverride)
		{
			Layout.OrderCondition layoutFilterOrdering;
			ArrayList newLayoutFilterOrdering = new ArrayList();
			string[] constraints = constraint.Split(';');
			string[] orderings = orderingType.Split(';');
			// The loop runs over the constraint parts. orderings[i] is read only when a type is to
			// be set, so having fewer type parts than constraint parts throws
			// IndexOutOfRangeException at that point.
			for(int i = 0; i < constraints.Length; i++)
			{
				string oldConstr = AppliedFilters.Ordering.Count > i ? ((Layout.OrderCondition)AppliedFilters.Ordering[i]).Constraint : string.Empty;
				// Same constraint rule as SetOrderingConstraint with notoverride.
				if(!notoverride || ( oldConstr == string.Empty || oldConstr.Equals(constraints[i],System.StringComparison.OrdinalIgnoreCase)))
					layoutFilterOrdering = new Layout.OrderCondition(constraints[i], i);
				else layoutFilterOrdering = new Layout.OrderCondition(oldConstr, i);
				// Same type rule as SetOrderingType with notoverride, so the constraint and the
				// direction are decided independently.
				if(!notoverride || (AppliedFilters.Ordering.Count <= i || ((Layout.OrderCondition)AppliedFilters.Ordering[i]).OrderType == null))
					layoutFilterOrdering.OrderType = new bool?(Convert.ToBoolean(orderings[i]));
				newLayoutFilterOrdering.Add(layoutFilterOrdering);
			}
			SetAppliedFilters(newLayoutFilterOrdering);
		}

		private void SetAdHocConstraintsOld(ArrayList arrSearchConstraints, ArrayList arrSearchPhrase, int intSearchOperator, Modules.InshopTreeNode rootNode)
		{
			// vytvorenie "bindovaceho" uzla
			Modules.InshopTreeNode node = null;

            // Unless the first phrase is a bind operator, an AND node is added under rootNode and
            // everything that follows goes beneath it.
            if(!Enum.IsDefined(typeof(EnumBindOperator), arrSearchPhrase[0]))
			{
				node = new Modules.InshopTreeNode(new Layout.SelectConditionNode(EnumBindOperator.AND));
				rootNode.Nodes.Add(node);
			}
			else
			{
				node = rootNode;
			}

			// Each operator phrase adds a nested node that later phrases go under. Every other
			// phrase becomes a leaf built by SetAdHocLeaves with the one shared search operator.
			for(int i = 0; i < arrSearchPhrase.Count; i++)
			{
				if(Enum.IsDefined(typeof(EnumBindOperator), arrSearchPhrase[i]))
				{
					Modules.InshopTreeNode nodeOperator = new Modules.InshopTreeNode(new Layout.SelectConditionNode((EnumBindOperator)Enum.Parse(typeof(EnumBindOperator), arrSearchPhrase[i].ToString().ToUpper())));
					node.Nodes.Add(nodeOperator);
					node = nodeOperator;
				}
				else
				{
					node.Nodes.Add(SetAdHocLeaves(arrSearchConstraints, arrSearchPhrase[i].ToString(), intSearchOperator));
				}
			}
		}

		public static void SetAdHocConstraints(InshopSearchTableItem item, Modules.InshopTreeNode rootNode)
		{
			SetAdHocConstraintsToNode(item, rootNode);
		}

		private static void SetAdHocConstraintsToNode(InshopSearchTableItem item, Modules.InshopTreeNode rootNode)
		{
			Modules.InshopTreeNode node = rootNode;
			int intSearchOperator = item.Operator;
			ArrayList phrases = item.Phrases;
			// An operator item becomes one bind node under rootNode, and its child items recurse
			// beneath that node, so nested operator items produce nested groups.
			if(item is Modules.InshopSearchTableOperator)
			{
				Modules.InshopSearchTableOperator operatorItem = item as Modules.InshopSearchTableOperator;
				// Parse ignores case here, so a bind operator written in lowercase is accepted.
				EnumBindOperator bindOperator = (EnumBindOperator)Enum.Parse(typeof(EnumBindOperator), operatorItem.BindOperator,true);
				Layout.SelectConditionNode condOperatorNode = new Layout.SelectConditionNode(bindOperator);
				Modules.InshopTreeNode nodeOperator = new Modules.InshopTreeNode(condOperatorNode);
				rootNode.Nodes.Add(nodeOperator);
				foreach(InshopSearchTableItem childItem in operatorItem.Items)
				{
					SetAdHocConstraintsToNode(childItem, nodeOperator);
				}
			}
			else
			{
				// When the phrase list does not start with a bind operator name, "AND" is inserted
				// in front, so every leaf ends up under a bind node.
				if(phrases.Count > 0)
				{
					if(!Enum.IsDefined(typeof(EnumBindOperator), phrases[0]))phrases.Insert(0, "AND");
				}

				for(int i = 0; i < phrases.Count; i++)
				{

					// An EnumSearchOperator entry adds no node. It only switches the operator used
					// for the leaves that follow. For example, [AND, "red", op, "blue"] builds
					// "red" with item.Operator and "blue" with op.
					if(phrases[i] is Layout.EnumSearchOperator)
					{
						intSearchOperator = (int)phrases[i];
						continue;
					}

					string strPhrase = phrases[i].ToString();

					// Each operator phrase opens a new nested bind node, and the leaves and
					// operators that follow go under it. For example, "AND red OR blue" gives
					// AND(red, OR(blue)) rather than a flat list.
					if(Enum.IsDefined(typeof(EnumBindOperator), strPhrase))
					{
						EnumBindOperator bindOperator = (EnumBindOperator)Enum.Parse(typeof(EnumBindOperator), strPhrase,true);
						Layout.SelectConditionNode condOperatorNode = new Layout.SelectConditionNode(bindOperator);
						Modules.InshopTreeNode nodeOperator = new Modules.InshopTreeNode(condOperatorNode);
						node.Nodes.Add(nodeOperator);
						node = nodeOperator;
					}
					else
					{
						Modules.InshopTreeNode leaf = SetAdHocLeaves(item.Constraints, strPhrase, intSearchOperator);
						if(node != null) node.Nodes.Add(leaf);
						else rootNode.Nodes.Add(leaf);
					}
				}
			}

		}
		/// <summary>
		/// Zhromaždí terminálne bunky, ktoré určujú literály v WHERE klauzule
		/// </summary>
		/// <param name="arrSearchConstraints">Vyhľad&#225;van&#233; constrainty</param>
		/// <param name="strSearchItem">Vyhľad&#225;van&#225; položka</param>
		/// <param name="intSearchOperator">Vyhľad&#225;vac&#237; oper&#225;tor</param>
		/// <returns>Jeden uzol</returns>
		private static Modules.InshopTreeNode SetAdHocLeaves(ArrayList arrSearchConstraints, string strSearchItem, int intSearchOperator)
		{
			Modules.InshopTreeNode node = null;

			// With one constraint and any operator other than NOTEQLIKE, a single leaf is
			// returned. Several constraints make an OR group with one condition per constraint.
			// NOTEQLIKE always makes an AND group, even for a single constraint.
			if(arrSearchConstraints.Count > 1 || intSearchOperator == (int)Layout.EnumSearchOperator.NOTEQLIKE)
			{
				if(intSearchOperator == (int)Layout.EnumSearchOperator.NOTEQLIKE)
				{
					node = new Modules.InshopTreeNode(new Layout.SelectConditionNode(EnumBindOperator.AND));

					for(int i = 0; i < arrSearchConstraints.Count; i++)
					{
						Layout.SelectCondition condition = new Layout.SelectCondition(arrSearchConstraints[i].ToString(), strSearchItem, intSearchOperator, false);
						Modules.InshopTreeNode leaf = new Modules.InshopTreeNode(condition);
						node.Nodes.Add(leaf);
					}
				}
				else
				{
					// For example, constraints [Name, Code] with phrase "abc" give OR(Name "abc",
					// Code "abc").
					node = new Modules.InshopTreeNode(new Layout.SelectConditionNode(EnumBindOperator.OR));

					for(int i = 0; i < arrSearchConstraints.Count; i++)
					{
						Layout.SelectCondition condition = new Layout.SelectCondition(arrSearchConstraints[i].ToString(), strSearchItem, intSearchOperator, false);
						Modules.InshopTreeNode leaf = new Modules.InshopTreeNode(condition);
						node.Nodes.Add(leaf);
					}
				}
			}
			else
			{
				// Needs at least one constraint: an empty list is valid only with NOTEQLIKE, where
				// it yields an empty AND node; otherwise index 0 throws
				// ArgumentOutOfRangeException.
				node = new Modules.InshopTreeNode(new Layout.SelectCondition(arrSearchConstraints[0].ToString(), strSearchItem, intSearchOperator));
			}

			return node;
		}

		#endregion
        #region Nastavenie vyhľad&#225;vacieho filtra

		/// <summary>
		/// Všeobecn&#225; rekurzia pre nastavenie v&#253;razu dot&#225;zu do SQL
		/// </summary>
		private void SetViewFilter(BasicCollection coll, FilterRoot filterRoot, FilterBindOperator parentBind, Modules.InshopTreeNode parentNode)
		{
			// Forwards with null only and omit lists.
			SetViewFilter(coll, filterRoot, parentBind, parentNode, null, null);
		}

		private void SetViewFilter(SubQueryCollection coll, FilterRoot filterRoot, FilterBindOperator parentBind, Modules.InshopTreeNode parentNode)
		{
			SetViewFilter(coll, filterRoot, parentBind, parentNode, null, null);
		}

		/// <summary>
		/// Všeobecn&#225; rekurzia pre nastavenie v&#253;razu dot&#225;zu do SQL
		/// </summary>
		/// <param name="onlyConstraints">Nastav viewfilter len s danymi nazvami - ak null, tak nenastavovat nic</param>
		/// <param name="omitConstraints">Neuvazuj tieto nazvy pre viewfilter</param>
		private void SetViewFilter(BasicCollection coll, FilterRoot filterRoot, FilterBindOperator parentBind, Modules.InshopTreeNode parentNode, string[] onlyConstraints, string[] omitConstraints)
		{
			// Pre-order walk. The node itself goes to SetViewFilterValue first, and the bind it
			// returns becomes the parent bind for every child, so the shape of the filter tree is
			// mirrored in the query expression. A null node ends that branch.
			if(parentNode != null)
			{
				parentBind = SetViewFilterValue(coll, filterRoot, parentBind, parentNode,(Property)null,onlyConstraints,omitConstraints);
				if(parentNode.Nodes.Count > 0)
				{
					for(int i = 0; i < parentNode.Nodes.Count; i++) SetViewFilter(coll, filterRoot, parentBind, parentNode.Nodes[i],onlyConstraints,omitConstraints);
				}
			}
		}

		private void SetViewFilter(SubQueryCollection coll, FilterRoot filterRoot, FilterBindOperator parentBind, Modules.InshopTreeNode parentNode, string[] onlyConstraints, string[] omitConstraints)
		{
			if(parentNode != null)
			{
				// Same pre-order walk, but for a SubQueryCollection, whose roots come from its
				// dynamic SQL.
				parentBind = SetViewFilterValue(coll, filterRoot, parentBind, parentNode,(Property)null,onlyConstraints,omitConstraints);
				if(parentNode.Nodes.Count > 0)
				{
					for(int i = 0; i < parentNode.Nodes.Count; i++) SetViewFilter(coll, filterRoot, parentBind, parentNode.Nodes[i],onlyConstraints,omitConstraints);
				}
			}
		}

		/// <summary>
		/// Všeobecn&#225; rekurzia pre nastavenie v&#253;razu dot&#225;zu do SQL, ale ignoruje dan&#253; parameter
		/// </summary>
		/// <param name="exceptProperty">Ignoruj dan&#253; parameter</param>
		private void SetViewFilter(BasicCollection coll, FilterRoot filterRoot, FilterBindOperator parentBind, Modules.InshopTreeNode parentNode, Property exceptProperty)
		{
			if(parentNode != null)
			{
				// The excluded property travels down the whole walk, while the only and omit lists
				// stay null.
				parentBind = SetViewFilterValue(coll, filterRoot, parentBind, parentNode, exceptProperty, null, null);
				if(parentNode.Nodes.Count > 0)
				{
					for(int i = 0; i < parentNode.Nodes.Count; i++) SetViewFilter(coll, filterRoot, parentBind, parentNode.Nodes[i], exceptProperty);
				}
			}
		}

		/// <summary>
		/// Všeobecn&#225; rekurzia pre nastavenie dot&#225;zov na ORDER BY v&#253;raz
		/// </summary>
		private void SetViewFilter(BasicCollection coll, FilterBindOperator parentBind, Modules.InshopTreeNode parentNode)
		{
			if(parentNode != null)
			{
				// Uses the SetViewFilterValue overload without a FilterRoot. The returned bind is
				// again the parent for the children.
				parentBind = SetViewFilterValue(coll, parentBind, parentNode);
				if(parentNode.Nodes.Count > 0)
				{
					for(int i = 0; i < parentNode.Nodes.Count; i++) SetViewFilter(coll, parentBind, parentNode.Nodes[i]);
				}
			}
		}

		/// <summary>
		/// Rozhoduje, čo sa má v danom uzle robiť (pokračovanie vo WHERE/ORDER BY)
		/// </summary>
		/// <param name="collection">Kolekcia produktov, ktorú to ovplyvňuje</param>
		/// <param name="filterRoot">Uzol výrazu dotazu do DB</param>
		/// <param name="parentBind">Node z WHERE výrazu</param>
		/// <param name="parentNode">Node stromu filtrov</param>
		/// <returns>Node pre WHERE výraz</returns>
        private FilterBindOperator SetViewFilterValue(BasicCollection collection, FilterRoot filterRoot, FilterBindOperator parentBind, Modules.InshopTreeNode parentNode)
		{
			// Forwards with no excluded property and no only or omit lists.
			return SetViewFilterValue(collection, filterRoot, parentBind, parentNode, null, null, null);
		}
		#endregion
        #endregion
    }
}
