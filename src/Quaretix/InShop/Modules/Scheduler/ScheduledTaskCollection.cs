/*
 * Collection type for scheduled tasks that adds no behaviour of its own; each constructor passes
 * its arguments unchanged to the matching BasicCollection constructor.
 */
using System;
using System.Windows.Forms;
using Quaretix.InShop.BusinessLayer;

namespace Quaretix.InShop.Modules.Scheduler
{
    public class ScheduledTaskCollection : BasicCollection
    {
        public ScheduledTaskCollection(BasicCollection ParentCollection) : base(ParentCollection)
        { }
        public ScheduledTaskCollection(BusinessCore inpBussinessCore, String inpName) : base(inpBussinessCore, inpName)
        { }

        /// <summary>
        /// Variant that also hands an Owner business object to the base constructor as is.
        /// </summary>
        public ScheduledTaskCollection(BusinessCore inpBussinessCore, String inpName, BaseBusinessObject Owner) : base(inpBussinessCore, inpName, Owner)
        { }

     }
}
