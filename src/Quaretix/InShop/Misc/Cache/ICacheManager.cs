using System;
using System.Web;
using System.Collections;
using System.Collections.Generic;

namespace Quaretix.InShop.Misc.Cache
{
    /// <summary>
    /// Interface pro vytvoreni instance CacheManager v memory a disk implementaci
    /// </summary>
    internal interface ICacheManager : IDisposable
    {
        /// <summary>
        /// Provede inicializaci
        /// </summary>
        /// <param name="sharedObjects">Objekty mezi instancemi</param>
        /// <param name="cacheSettings">Nastaveni oblasti</param>
        void Initialize(CacheSharedObjects sharedObjects, CacheSettings cacheSettings);


        /// <summary>
        /// Provede reinicializaci instance.
        /// 
        /// Metoda se vola v pripade manipulace s nastavenim, kdy je zmenen adresar, 
        /// a tim padem musi instance znovu zpristupnit soubory odpovidajici nove 
        /// adrese.
        ///  
        /// Do te doby, nez je reinicializace dokoncena musi blokovat pristup do niektere
        /// ze svych metod (UseInstance).
        /// </summary>
        /// <remarks>
        /// Aby nedochazelo k zablokovani cele instance simple_lockem po celou dobu
        /// reinicializace, predpoklada se, ze bude instance vyuzivat nejakeho jineho
        /// mechanismu k udrzeni celistvosti dat v dobe, kdy je reinicializace
        /// provadena.
        /// 
        /// Za predpokladu, ze reinicializace probiha sekvencne musi UseInstance vratit
        /// hodnotu indikujici, ze je instance pripravena k vraceni dat.
        /// </remarks>
        void ReInit();
        
        /// <summary>
        /// Metoda slouzi ke vytvoreni polozky cache pro obsluhu v memory a disk implementaci
        /// </summary>
        CacheItem CreateCacheItem(string objectType, string id, int userID, int languageID, int userRoleID, int userGroupID, int sessionID, int priority, DateTime invalidateTime, CacheType cacheType, bool randomData);
        /// <summary>
        /// Metoda slouzi pro ziskani shalow kopie (bez objektu) polozek v memory nebo disk cache
        /// </summary>
        Hashtable GetShallowCopyItems();
        /// <summary>
        /// Vrati serazene pole klicu dle prirazene hodnoty ve score poli. Serazeno dle score max na min
        /// </summary>
        /// <param name="items">Kopie polozek tabulky, ktere chci vratit serazene</param>
        /// <param name="sortedKeys">Vracene pole klicu podle scory</param>
        /// <param name="sortedScore">Vracene pole serazenych score</param>
        void GetSortedScoreArrayListKeys(Hashtable items, ref string[] sortedKeys, ref int[] sortedScore);
        /// <summary>
        /// Metoda slouzi k ziskani klicu od text search keys na index search key
        /// </summary>
        /// <returns>Pole klicu, se shodnym typem textsearch klice</returns>
        List<string> GetCopyKeysByType(int hashType); 
        /// <summary>
        /// Metoda proda kus objektu do memory a disk implentace
        /// </summary>
        /// <param name="key">Klic pod kterym je zaznam ulozen</param>
        /// <param name="item">Polozka item</param>
        /// <param name="data">Data, ktera bych chtel cachovat</param>
        /// <param name="timeout">SQL timeout</param>
        /// <param name="tracer">Tracer message</param>
        /// <returns>true, k pridani doslo, jinak false</returns>
        bool AddCacheItem(string key, CacheItem item, object data, ref int timeout, CacheTracer tracer);
        /// <summary>
        /// Metoda odstrani kus objektu do memory a disk implentace
        /// </summary>
        /// <param name="key">Klic</param>
        /// <param name="timeout">SQL timeout</param>
        /// <param name="tracer">Trace message</param>
        /// <returns>true, k pridani doslo, jinak false</returns>
        bool RemoveCacheItem(string key, ref int timeout, CacheTracer tracer);

        /// <summary>
        /// Metoda ziska objekt z memory a disk implentace
        /// </summary>
        /// <param name="timeout">SQL timeout</param>
        /// <param name="tracer">Trace message</param>
        object GetObject(string objectType, string id, int userID, int languageID, int userRoleID, int userGroupID, int sessionID, Type typeInstance, int fromIndex, int itemsCount, ref int timeout, CacheTracer tracer, bool returnCacheDataMaker);

        /// <summary>
        /// Provede shrink cache dle nastaveni
        /// </summary>
        void ShrinkCache();

        /// <summary>
        /// Umi vratit a nastavit adresar, kde je cache uchovana (nebo bude pri reinicializaci)
        /// </summary>
        string CacheDirectory { get;set;}

        /// <summary>
        /// Umí vrátit, kolik prvků v cache je
        /// </summary>
        long CacheItemCount { get; }
    }
}
