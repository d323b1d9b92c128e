/*
 * Typed collection of Subject objects built on BasicCollection.
 */
using System;

using Quaretix.InShop.MicroCore;
using Quaretix.InShop.MicroCore.Catalogue;

namespace Quaretix.InShop.BusinessLayer
{
	#region SubjectCollection
    public class SubjectCollection : BasicCollection
	{
		#region constructor
		public SubjectCollection(BusinessCore inpBussinessCore, String inpName) : base(inpBussinessCore, inpName)
		{
		}

        internal override MicroCore.BaseModule Get_Module()
        {
            return (_BusinessCore.MicroCore.Catalogue.Prices.Currency);
        }

		#endregion
		#region public members
        /// <summary>
        /// Casts the element returned by GetObject to Subject, so an element of another type throws
        /// InvalidCastException.
        /// </summary>
        public Subject this[Int32 index]
		{
			get
			{
				return (Subject)GetObject(index);
			}
		}
		#endregion
	}
	#endregion

}
