/*
 * Pairs a list of expression items with a flag saying whether the expression is a shop tag; the
 * list is stored as passed.
 */
using System.Collections;

namespace Quaretix.InShop.Modules
{
	/// <summary>
	/// Summary description for RPNExpression.
	/// </summary>
	public class RPNExpression
	{
		private ArrayList _List;
		private bool _IsShopTag;

		public ArrayList List
		{
			get {return _List;}
			set {_List = value;}
		}
		public bool IsShopTag
		{
			get {return _IsShopTag;}
			set {_IsShopTag = value;}
		}

		public RPNExpression(ArrayList list,bool isshoptag)
		{
			_List = list;
			_IsShopTag = isshoptag;
		}

	}
}
