using System;

namespace Quaretix.InShop.Misc.Cache.CacheInFileBlocks
{
    /// <summary>
    /// Rozhrani bloku
    /// </summary>
    public interface ICacheFileBlocks : IDisposable
    {
        /// <summary>
        /// Metoda provede inicializaci instance nad adresarem
        /// </summary>
        /// <param name="directory">adresar, kde se nachazi objekty k cache</param>
        /// <returns>True pokud inicializace probehla OK</returns>
        bool Initialize(string directory);

        /// <summary>
        /// Metoda vraci volny blok s prostorem neobsazeneho dat pro objekt dane velikosti
        /// </summary>
        /// <param name="dataSize">Velikost pozadovaneho prostoru pro objekt</param>
        /// <returns>Blok obsahujici objekt daného rozmeru</returns>
        Block GetBlock(int dataSize, ref int timeout);
    }
}
