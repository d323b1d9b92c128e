using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.MicroCore;

namespace Quaretix.InShop.Modules.Enquiry
{
	/// <summary>
	/// One enquiry record of the enquiry collection; its data come from the collection's query.
	/// </summary>
	public class Enquiry : BaseBusinessObject
	{
		public Enquiry(BusinessCore inBusinessCore, ObjectData Data, string Property) : base(inBusinessCore, Data, Property) { }

		public Enquiry(BusinessCore inBusinessCore, ObjectAttributes objAttrs) : base(inBusinessCore, objAttrs) { }
	}
}
