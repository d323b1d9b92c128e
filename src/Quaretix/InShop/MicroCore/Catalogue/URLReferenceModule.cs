using System;
using Quaretix.InShop.BusinessLayer;

namespace Quaretix.InShop.MicroCore.Catalogue
{
    /// <summary>
    /// Requests on URL references.
    /// </summary>
    public class URLReferenceModule : BaseModule
    {
        public URLReferenceModule(MicroCoreModule inMicroCoreModule)
            : base(inMicroCoreModule)
        { }

        /// <summary>
        /// Saves the reference under the holder (its ISObject) and returns its ID.
        /// </summary>
        public int StoreURLReference(URLReference inpURLReference, int inpURLReferenceHolderID, ref int outURLReferenceID)
        {
            try
            {
                inpURLReference.IDISobject = inpURLReferenceHolderID;
                inpURLReference.Save(false);
                outURLReferenceID = inpURLReference.IDURLReference;
                return RESULT_STATE.FINISHED;
            }
            catch (Exception ex)
            {
                _MicroCore.WriteError(ex);
                return RESULT_STATE.FAILED;
            }
        }
    }
}
