namespace Quaretix.InShop.Misc.Cache.CacheInFileBlocks
{
    /// <summary>
    /// Výčet zarovnání bloků. V žádném případě neměnit hodnoty enumů!
    /// </summary>
    public enum eBlockAlignment
    {
        /// <summary>
        /// K-bytové bloky
        /// </summary>
        B256 = 256,
        /// <summary>
        /// Each value is the block size in bytes, a power of two from 256 B up to 256 KB.
        /// </summary>
        B512 = 512,
        B1024 = 1024,
        B2048 = 2048,
        B4096 = 4096,
        B8192 = 8192,
        B16384 = 16384,
        B32768 = 32768,
        B65536 = 65536,
        B131072 = 131072,
        B262144 = 262144,

        /// <summary>
        /// M-bytové bloky
        /// </summary>
        B8388608 = 8 * 1024 * 1024,
        /// <summary>
        /// Computed as 8 * 1024 * 1024 = 8388608 and 32 * 1024 * 1024 = 33554432, matching the
        /// member names.
        /// </summary>
        B33554432 = 32 * 1024 * 1024
    }
}
