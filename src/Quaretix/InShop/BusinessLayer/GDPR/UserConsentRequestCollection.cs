/*
 * Collection types for user consent requests, all built on BasicCollection. The general type keeps
 * its owner-taking constructor protected, and the ForConsent subclass exposes that constructor
 * publicly, typed to a UserConsent owner.
 */
using System;

namespace Quaretix.InShop.BusinessLayer.GDPR
{
    /// <summary>
    /// General collection for subclasses
    /// </summary>
    public class UserConsentRequestCollection : BasicCollection
    {
        public UserConsentRequestCollection(BusinessCore core, String Name)
            : base(core, Name)
        { }
        public UserConsentRequestCollection(BasicCollection parentCollection)
            : base(parentCollection)
        { }
        protected UserConsentRequestCollection(BusinessCore core, String Name, BaseBusinessObject Owner)
            : base(core, Name, Owner)
        { }
    }



    public class UserConsentRequestCollectionForConsent : UserConsentRequestCollection
    {
        public UserConsentRequestCollectionForConsent(BusinessCore core, String Name)
            : base(core, Name)
        { }
        public UserConsentRequestCollectionForConsent(BasicCollection parentCollection)
            : base(parentCollection)
        { }
        /// <summary>
        /// The owner is passed through to the protected base constructor typed as
        /// BaseBusinessObject.
        /// </summary>
        public UserConsentRequestCollectionForConsent(BusinessCore core, String Name, UserConsent Owner)
            : base(core, Name, Owner )
        { }
    }

}
