/*
 * ManufacturerCollection variant whose owner must be a Level, handed to the protected owning
 * constructor; it adds no behaviour of its own.
 */
using System;

namespace Quaretix.InShop.BusinessLayer
{
    /// <summary>
    /// Collection of business object ProducerCollection in Level.
    /// </summary>
    public class ManufacturerInLevelCollection : ManufacturerCollection
    {
        public ManufacturerInLevelCollection(BusinessCore inpBussinessCore, String inpName, Level Owner) : base(inpBussinessCore, inpName, Owner) { }
        public ManufacturerInLevelCollection(BasicCollection ParentCollection)
            : base(ParentCollection)
        { }
    }
}
