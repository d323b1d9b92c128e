using System;


namespace Quaretix.InShop.Misc.Cache
{
    /// <summary>
    /// Třída slouží k získání dat z cache, v některých případech bez ohledu na Type, nebo Index, nebo Part
    /// </summary>
    public class CacheDataMaker
    {
        CacheItem _item = null;
        GetData _getData = null;
        GetTypeData _getTypeData = null;
        GetIndexData _getIndexData = null;
        GetPartData _getPartData = null;

        public CacheDataMaker(CacheItem item, GetData gData, GetTypeData gTypeData, GetIndexData gIndexData, GetPartData gPData)
        {
            _item = item;
            // Each delegate is wrapped in a new delegate instance; a null delegate leaves that
            // accessor returning null.
            if (gData != null) _getData = new GetData(gData);
            if (gTypeData != null) _getTypeData = new GetTypeData(gTypeData);
            if (gIndexData != null) _getIndexData = new GetIndexData(gIndexData);
            if (gPData != null) _getPartData = new GetPartData(gPData); 
        }

        #region properties

        public bool DataDeleted
        {
            get
            {
                // A handle with no item counts as deleted, so callers drop it.
                if (_item == null) return true;
                else return _item.DataDeleted;
            }
        }

        #endregion
     
        public bool CompareDataIdentify(string objectType, string id, int userID, int languageID, int userRoleID, int userGroupID, int sessionID)
        {
            // Checks all seven key parts; type and id are compared by string hash, as stored.
            if (_item == null) return false;
            else if
                (_item.ObjectType == objectType.GetHashCode() && _item.ID == id.GetHashCode() &&
                _item.UserID == userID && _item.LanguageID == languageID && _item.UserRoleID == userRoleID && _item.UserGroupID == userGroupID && _item.SessionID == sessionID) return true;
            return false;
        }

        /// <summary>
        /// Vrací data, kdy není dulezity Type, ani Index
        /// </summary>
        /// <returns></returns>
        public object GetData()
        {
            // Returns null both when the accessor is missing and when the data is gone, so callers
            // cannot tell the two apart.
            if (_getData != null) return _getData(_item);
            else return null;
        }

        /// <summary>
        /// Vrací data, pokud je dulezity Type, ale není dulezity Index
        /// </summary>
        /// <returns></returns>
        public object GetTypeData(Type typeInstance)
        {
            if (_getTypeData != null) return _getTypeData(_item, typeInstance);
            else return null;
        }

        /// <summary>
        /// Vrací data, pokud je dulezity Type i Index
        /// </summary>
        /// <returns></returns>
        public object GetIndexData(int fromIndex, int itemsCount, Type typeInstance)
        {
            if (_getIndexData != null) return _getIndexData(_item, fromIndex, itemsCount, typeInstance);
            else return null;
        }

        /// <summary>
        /// Vrací data, pokud je dulezity Index ale data jsou ulozena v kuskach
        /// </summary>
        /// <returns></returns>
        public object GetPartData()
        {
            // The in-memory manager passes a part accessor that always returns null.
            if (_getPartData != null) return _getPartData(_item);
            else return null;
        }

    }
}
