/*
 * Bundles the filter state for a layout: a filter kind, two trees of constraints, an ordering list
 * and two search tables. The constructor sets the kind to UNDEFINED and starts with empty trees
 * and an empty ordering list. The Has properties check whether the top level of a tree, or the
 * ordering list, is non-empty. Clear empties the trees and the ordering but keeps the kind and
 * both search tables.
 */
using System.Collections;


namespace Quaretix.InShop.Modules
{
	public class LayoutFilters
	{
		#region -=== ENUM EnumFilterType ===-
		/// <summary>
		/// UNDEFINED is explicitly 0, so an unset field equals it; SEARCH and CATEGORY follow as 1
		/// and 2.
		/// </summary>
		public enum EnumFilterType
		{
			UNDEFINED = 0,
			SEARCH,
			CATEGORY          
		}
		#endregion
		#region -=== Member Variables ===-
		private EnumFilterType _FilterType;
		private InshopTreeContainer constraints;
		private InshopTreeContainer paramsConstraints;
		private ArrayList ordering;
		private InshopSearchTable _SearchTable;
		private InshopSearchTable _ParamSearchTable;
		#endregion
		#region -=== Properties ===-
		public EnumFilterType FilterType
		{
			get {return _FilterType;}
			set {_FilterType = value;}
		}

		public InshopTreeContainer Constraints
		{
		    get { return constraints; }
		    set { constraints = value; }
		}
		
		public InshopTreeContainer ParamsConstraints
		{
		    get { return paramsConstraints; }
		    set { paramsConstraints = value; }
		}
		
		public ArrayList Ordering
		{
		    get { return ordering; }
		    set { ordering = value; }
		}

		#endregion
		#region -=== Constructors ===-
		public LayoutFilters()
		{
		    paramsConstraints = new InshopTreeContainer();
		    constraints = new InshopTreeContainer();
		    ordering = new ArrayList();
		    _FilterType = EnumFilterType.UNDEFINED;
		}
		#endregion

		#region -=== Public functions - HasConstraints(), HasOrdering() ===-
		public bool HasConstraints
		{
			// Counts only top-level nodes, and throws if Constraints has been set to null.
			get{return (constraints.Nodes.Count > 0?true:false);}
		}
		
		public bool HasParamsConstraints
		{
			get{return (paramsConstraints.Nodes.Count > 0?true:false);}
		}

		public bool HasOrdering
		{
			get{return (ordering.Count > 0?true:false);}
		}
		#endregion

		#region -=== Misc operations - Clear() ===-
		public void Clear()
		{
			constraints.Nodes.Clear();
			paramsConstraints.Nodes.Clear();
			// Replaces the list instead of clearing it, so a list taken earlier from Ordering
			// keeps its items.
			ordering = new ArrayList();
		}

		public InshopSearchTable SearchTable
		{
			get {return _SearchTable;}
			set {_SearchTable = value;}
		}
		public InshopSearchTable ParamSearchTable
		{
			get {return _ParamSearchTable;}
			set {_ParamSearchTable = value;}
		}

		#endregion
	}
}
