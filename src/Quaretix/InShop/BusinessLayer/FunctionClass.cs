/*
 * Supplies the FunctionClass constructors, each passing its arguments straight to ISObjectBase;
 * the two that take no key or attributes also pass the FUNCTION object type first.
 */
using Quaretix.InShop.MicroCore;
using Quaretix.InShop.BusinessLayer.BusinessConfig;

namespace Quaretix.InShop.BusinessLayer
{
	public partial class FunctionClass : ISObjectBase
    {
        internal FunctionClass(BusinessCore inBusinessCore, int PrimaryKey) : base (inBusinessCore, PrimaryKey){}
        protected FunctionClass(BusinessCore inBusinessCore, ObjectAttributes objAttrs) : base (inBusinessCore, objAttrs){}
		public FunctionClass (BusinessCore inBusinessCore, ObjectData Data, string Property) : base (inBusinessCore, Data, Property) {}
        /// <summary>
        /// 6 is passed to the base as the object type for function classes.
        /// </summary>
        public FunctionClass(BusinessCore inBusinessCore) : base((int)ISObjectTypeEnum.FUNCTION, inBusinessCore) { }
        /// <summary>
        /// The external ID, nest ID and InvokeErrorOnMissing flag go to the base unchanged, after
        /// the FUNCTION type.
        /// </summary>
        public FunctionClass(BusinessCore inBusinessCore, string inExternalID, int NestID, bool InvokeErrorOnMissing) 
            : base((int)ISObjectTypeEnum.FUNCTION, inBusinessCore, inExternalID, NestID, InvokeErrorOnMissing) { }
	}
}
