/*
 * Contract for a delivery point with names, a unique id, location and contact fields, detail
 * lookup by name, text matching and comparison.
 */
using System;

namespace Quaretix.InShop.Modules
{
	public interface IDeliveryPoint: Quaretix.InShop.Modules.IInShopItem, IComparable
	{
		string Name {get;}
		string Title {get;}
		string SortName {get;}
		string UniqueID {get;}
		string CountryCode {get;set;}
		string Kraj {get;set;}
		string Okres {get;set;}
		string ContactInfo {get;set;}
		string getDetail(string name);
		bool Match(string text);
	}
}
