/*
 * Marks a patch row for removal when its Hidden or Forbidden attribute holds a boolean true; a
 * missing or non-bool value counts as not set.
 */
using System;

namespace Quaretix.InShop.BusinessLayer
{
    public class StoreStatePatchCollection : PatchCollection
    {
        public StoreStatePatchCollection(BasicCollection inParentCollection, Type collType, string PropertyName, LoadingModeEnum loadingMode) : base(inParentCollection, collType, PropertyName, loadingMode)
        {
        }


 
        public override bool NeedRemoveRow(MicroCore.BaseData patchData)
        {
            // getPatchAttrValue returns null when the attribute has no column in the row, so the
            // is-bool checks skip it and the method falls through to false.
            object val = getPatchAttrValue(patchData, "Hidden");
            bool b;
            if(val!=null && val is bool)
            {
                b = (bool)val;
                if (b)
                    return true;
            }
            val = getPatchAttrValue(patchData, "Forbidden");
            if (val != null && val is bool)
            {
                bool b2 = (bool)val;
                if (b2)
                    return true;
            }


            return false;
        
        }
    }
}
