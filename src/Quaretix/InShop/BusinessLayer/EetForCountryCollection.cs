
/*
 * Typed collection of EetForCountry items built on BasicCollection. The constructors only pass
 * their arguments to the base, the indexer casts what the base stores, and Get_Module names the
 * module behind the collection.
 */
namespace Quaretix.InShop.BusinessLayer
{
	/// <summary>
	/// Summary description for EetForCountryCollection.
	/// </summary>
	public class EetForCountryCollection : BasicCollection
	{
		#region constructors

        public EetForCountryCollection(BusinessCore inpBussinessCore, string inpName) :
            base(inpBussinessCore, inpName)
        {}
        internal EetForCountryCollection(BusinessCore inpBusinessCore, string inpName, EetProvider owner) : base(inpBusinessCore, inpName, owner) { }
        // Construktor kolekce prebraneho z jine
		internal EetForCountryCollection(BasicCollection inParentCollection) : base(inParentCollection) { }
		#endregion

		#region Public enumerators

		// Pristup pres index v kolekci
        public EetForCountry this [ int index ]
		{
			get{ return (EetForCountry) GetObject(index);}
		}

		#endregion

		#region Protected/internal overrided methods
		/// <summary>
		/// The backing module is the currency module under catalogue prices.
		/// </summary>
		internal override Quaretix.InShop.MicroCore.BaseModule Get_Module()
		{
            return _BusinessCore.MicroCore.Catalogue.Prices.Currency;
		}

		#endregion
	}
}
