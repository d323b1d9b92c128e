using System.Web;

namespace Quaretix.InShop.Misc.Cache
{
    /// <summary>
    /// Umozni vymazat instanci cache
    /// </summary>
    internal interface IClearCacheManager
    {
        /// <summary>
        /// True, pokud bylo vymazani povoleno
        /// </summary>
        bool CanClearInstance();
        

        /// <summary>
        /// Provede vymazani instance
        /// </summary>
        /// <param name="bFreeResources">Pokud je true, provede i uvolneni externich zdroju</param>
        void ClearInstance(bool bFreeResources);
    }
}
