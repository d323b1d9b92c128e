using System;
using System.IO;

namespace Quaretix.InShop.Misc.Cache
{
    /// <summary>
    /// Zkraceny interface, pro ziskani zdroje pro disk insntance z datovych provideru
    /// </summary>
    public interface IDiscCacheItem
    {
        /// <summary>
        /// Zapisuje data do streamu a vraci do stejneho pole dat pro index.
        /// </summary>
        /// <param name="dataStream">Stream, kam se zapisuji data prvku</param>
        /// <param name="indexStream">Stream, kam se zapisuji data indexu do pole byte :)</param>
        /// <param name="startIndex">Start index v novem poli byte, od ktereho budeme v indexech delat zmenu</param>
        /// <param name="countIndexes">Pocet indexu v novem poli byte, dlke kolika dat budeme delat zmeny</param>
        void SaveToStream(Stream dataStream, Stream indexStream, out int startIndex, out int countIndexes);

        /// <summary>
        /// Metoda vytvori prazdnou kopii
        /// </summary>
        object CreateEmptyCopy(DateTime dateInserted);

        /// <summary>
        /// Pokud false, nikdy se nebudou delat kopie do memory
        /// </summary>
        bool SaveToMemoryAllowed();
    }

    /// <summary>
    /// Zkraceny interface, pro ziskani zdroje pro disk insntance z datovych provideru
    /// </summary>
    public interface IDiscCacheItemEx : IDiscCacheItem
    {
        /// <summary>
        /// Metoda vezme data pro ulozen do memory - pouziti hlavne u datasetu, kde chci mit vzdy v memory pomocny headers.
        /// Tato metoda se nevola pokud metoda SaveToMemoryAllowed vraci false
        /// </summary>
        object SavePartDataToMemory();
    }
}
