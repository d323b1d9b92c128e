/*
 * Typed collection of Role objects built on BasicCollection. The constructors hand their arguments
 * to the base, including one that builds the collection from another collection; the indexer casts
 * what GetObject returns to Role, and Get_Module names the backing module.
 */
using System.Data.SqlClient;
using Quaretix.InShop.Misc;
using Quaretix.InShop.Modules;
using Quaretix.InShop.DatabaseLayer;

namespace Quaretix.InShop.BusinessLayer
{
	/// <summary>
	/// Summary description for RoleCollection.
	/// </summary>
	public class RoleCollection : BasicCollection
	{
		#region constructors

        public RoleCollection(BusinessCore inpBussinessCore, string inpName) :
            base(inpBussinessCore, inpName)
        {}
		public RoleCollection(BusinessCore inpBussinessCore, string inpName, BaseBusinessObject Owner) : base(inpBussinessCore, inpName, Owner) { }
		// Construktor kolekce prebraneho z jine
		public RoleCollection(BasicCollection inParentCollection) : base(inParentCollection) { }

		#endregion

		#region Public enumerators

		// Pristup pres index v kolekci
		public Role this[int index] { get { return (Role)this.GetObject(index); } }
		#endregion

		#region Protected/internal overrided methods
		/// <summary>
		/// The backing module is the account-group module under user accounts.
		/// </summary>
		internal override Quaretix.InShop.MicroCore.BaseModule Get_Module()
		{
			return _BusinessCore.MicroCore.Users.Accounts.AccountGroup;
		}
		#endregion
	}
}
