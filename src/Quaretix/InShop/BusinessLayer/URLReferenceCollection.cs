/*
 * Wraps the base collection's GetObject in typed URLReference access and offers lookups by
 * reference type, Guid or description. Each lookup scans from index 0 and returns the first match
 * or null.
 */
using System;

namespace Quaretix.InShop.BusinessLayer
{
/// <summary>
/// Vlastní kolekce pro
/// v tomto pripade: URL reference
/// </summary>
	public class URLReferenceCollection : ProductBindCollection
	{
		#region constructor
		public URLReferenceCollection(BusinessCore inpBussinessCore,string inpName)
		    : base(inpBussinessCore, inpName)
		{
		}
		public URLReferenceCollection(BusinessCore inpBussinessCore, string inpName, BaseBusinessObject Owner)
		    : base(inpBussinessCore, inpName, Owner)
		{		    
		}
        public URLReferenceCollection(BasicCollection ParentCollection)
		    : base(ParentCollection)
		{		    
		}
		#endregion constructor
		
		public URLReference this[int index] 
		{
			get
			{
				// The cast throws InvalidCastException if the stored object is not a URLReference.
				return (URLReference)GetObject(index);
			}
		}
		public URLReference FindFirstUrlReference(int ReferenceType)
		{
			// A linear scan, so duplicates resolve to the lowest index; an empty collection
			// returns null.
			for (int i=0;i<Count;i++)
			{
				if (this[i].ReferenceType == ReferenceType) return this[i];
			}
			return null;
		}
		public URLReference FindFirstUrlReference(Quaretix.InShop.BusinessLayer.URLReference.EnumUrlReferenceType ReferenceType)
		{
			// Converts the enum to int so both overloads share one scan.
			return FindFirstUrlReference((int) ReferenceType);
		}
		
		#region ProductBindCollection
		protected override bool getSegmentationPossible()
		{
			// Answers the base class's hook with true for every instance.
			return true;
		}
		#endregion ProductBindCollection
        /// <summary>
        /// Vyhleda referenci podle URLReference.Guid.
        /// Na rozdil od AssociatedMediaFileCollection.FindByGuid nema prehazovani 
        /// resp hledani v odkazenem prvku.
        /// </summary>
        /// <param name="guid">guid hledane reference</param>
        /// <returns>url reference nebo null</returns>
        public URLReference FindByGuid(string guid)
        {
            for( int i=0 ; i < Count ; ++i )
            {
                URLReference ls_url = this[i];
                // The == comparison is exact and case-sensitive, so "ABC" does not match "abc".
                if (ls_url.Guid == guid)
                {
                    return ls_url;
                }
            }
            return null;
        }

		public URLReference FindByDescription(string description)
		{
			for (int ls_idx = 0; ls_idx < Count; ls_idx++)
			{
				// Ignores case with culture rules, so "Manual" matches "manual"; two null
				// descriptions also compare equal.
				if( String.Compare(this[ls_idx].Description, description, true)==0)
					return this[ls_idx];
			}
			return null;
		}
	}
}
