using System;
using System.Web;
using System.Runtime.CompilerServices;

namespace Quaretix.InShop.Misc.Cache
{
    /// <summary>
    /// Typy cache
    /// </summary>
    public enum CacheType
    {
        /// <summary>
        /// Data v pameti
        /// </summary>
        Memory,

        /// <summary>
        /// Data oddelene, index na disku
        /// </summary>
        Disk,

        /// <summary>
        /// Data v souvislem proudu
        /// </summary>
        DiskStream,

        /// <summary>
        /// Jmena volajicich: Web a AUTOINCREASE = Memory, Svr a LowMemory = DiskStream
        /// </summary>
        Web = Memory,
        AUTOINCREASE = Memory,
        Svr = DiskStream,
        LowMemory = DiskStream
    }

    /// <summary>
    /// Priorita polozky v cache (1 az 10, viz CacheItem.Priority)
    /// </summary>
    public enum CacheEntryPriorityLevel
    {
        NORMAL = 5
    }

    /// <summary>
    /// Typy formekru
    /// </summary>
    public enum FormatterType
    {
        /// <summary>
        /// Klasicky
        /// </summary>
        BinaryFormatter,
        /// <summary>
        /// Datasety jsou ve strukture binarni kopie sloupcu ve zdroji
        /// </summary>
        DataSetFormatter
    }

    /// <summary>
    /// Callback ziskani objektu
    /// </summary>
    public delegate object GetData(CacheItem item);
    /// <summary>
    /// Same signature as GetData, but a distinct delegate type, so the two are not interchangeable
    /// without conversion.
    /// </summary>
    public delegate object GetPartData(CacheItem item);
    public delegate object GetTypeData(CacheItem item, Type typeInstance);
    /// <summary>
    /// fromIndex and itemsCount select a range of the data; typeInstance is the type that is
    /// expected.
    /// </summary>
    public delegate object GetIndexData(CacheItem item, int fromIndex, int itemsCount, Type typeInstance);

}
