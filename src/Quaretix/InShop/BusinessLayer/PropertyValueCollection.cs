/*
 * A BasicCollection of property values. Its one added operation, UpdateProductCounts, copies
 * product counts from a filtered collection onto the matching items of this one. Items are matched
 * by value: NumericValue for PropertyNumericValue and StringValue for PropertyStringValue. The
 * method first builds a value-to-count dictionary from the filtered collection. It then walks this
 * collection and writes each item's count, using zero when the value is missing from the
 * dictionary.
 */
using System.Collections.Generic;

namespace Quaretix.InShop.BusinessLayer
{
	/// <summary>
	/// Description of PropertyValueCollection.
	/// </summary>
	public class PropertyValueCollection : BasicCollection
	{
		public PropertyValueCollection(BusinessCore inpBussinessCore,
                                       string Name)
			: base(inpBussinessCore, Name)
		{}
		
		public PropertyValueCollection(BusinessCore inpBussinessCore,
                                       string Name, BaseBusinessObject Owner)
			: base(inpBussinessCore, Name, Owner)
		{}
		
		public PropertyValueCollection(BasicCollection ParentCollection) : base(ParentCollection)
		{}

        /// <summary>
        /// Použít při načítání hodnot filtrů, aktulizuje ProductCount podle odpovídající odfiltrované kolekce
        /// </summary>
        /// <param name="filteredValueCollection">odpovídající kolekce parametrů načtena s aktiví všech filtrů</param>
        public void UpdateProductCounts(PropertyValueCollection filteredValueCollection)
        {
            //dictionary klic-pocet
            Dictionary<object, int> count = new Dictionary<object, int>();
            //naloadovat pocty z odfiltrovanych
            int index = 0;
            BaseBusinessObject p;
            object key;
            int productCount;
            // Only the first count seen for a value is kept, so later duplicates in the filtered
            // collection are ignored. Items of neither type, and items whose value is null, add no
            // entry.
            for (; index < filteredValueCollection.Count; index++)
            {
                p = filteredValueCollection[index] as BaseBusinessObject;
                key = null;
                productCount = 0;
                if (p is PropertyNumericValue)
                {
                    key = ((PropertyNumericValue)p).NumericValue;
                    productCount = ((PropertyNumericValue)p).ProductCount;
                }
                else if (p is PropertyStringValue)
                {
                    key = ((PropertyStringValue)p).StringValue;
                    productCount = ((PropertyStringValue)p).ProductCount;
                }
                if (key != null)
                {
                    if (!count.ContainsKey(key))
                        count.Add(key, productCount);
                }
            }
            index = 0;
            // Every numeric or string item here has its count overwritten. Example: filtered
            // {"Red": 4} applied to items "Red" and "Blue" sets Red to 4 and Blue to 0.
            for (; index < this.Count; index++)
            {
                p = this[index] as BaseBusinessObject;
                key = null;
                productCount = 0;
                if (p is PropertyNumericValue)
                    key = ((PropertyNumericValue)p).NumericValue;
                else if (p is PropertyStringValue)
                    key = ((PropertyStringValue)p).StringValue;

                if (key != null)
                {
                    if (count.ContainsKey(key))
                        productCount = count[key];
                }
                // Items of any other type keep their count untouched; the zero default applies
                // only to the two handled types.
                if (p is PropertyNumericValue)
                    ((PropertyNumericValue)p).ProductCount = productCount;
                else if (p is PropertyStringValue)
                    ((PropertyStringValue)p).ProductCount = productCount;
            }
        }
	}
}
