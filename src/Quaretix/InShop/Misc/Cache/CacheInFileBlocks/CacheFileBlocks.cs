/*
 * Spreads cache data over eight GroupSameFileBlocks pools that share one directory, each built for
 * a different eBlockAlignment. Initialize must succeed before GetBlock or Dispose is called,
 * because both use every pool without a null check. GetBlock picks exactly one pool from the
 * requested size and passes the caller's timeout through by reference, so that pool can change it.
 */
using System;
using System.Collections.Concurrent;
using System.IO.MemoryMappedFiles;

namespace Quaretix.InShop.Misc.Cache.CacheInFileBlocks
{
    public class CacheFileBlocks :ICacheFileBlocks, IDisposable
    {
        GroupSameFileBlocks _gsfb256 = null;
        GroupSameFileBlocks _gsfb1024 = null;
        GroupSameFileBlocks _gsfb4096 = null;
        GroupSameFileBlocks _gsfb16384 = null;
        GroupSameFileBlocks _gsfb65536 = null;
        GroupSameFileBlocks _gsfb262144 = null;
        GroupSameFileBlocks _gsfb8388608 = null;
        GroupSameFileBlocks _gsfb33554432 = null;

        public CacheFileBlocks()
        {
        }

        /// <summary>
        /// Builds the pools in ascending alignment order, and the third argument differs for each
        /// pool. Any exception is swallowed and false is returned. Pools built before the failure
        /// stay assigned, while the later ones stay null.
        /// </summary>
        public bool Initialize(string directory)
        {

            try
            {
                // Nastaveni vsech block file tabluju

                _gsfb256 = new GroupSameFileBlocks(directory, eBlockAlignment.B256, 10000);
                _gsfb1024 = new GroupSameFileBlocks(directory, eBlockAlignment.B1024, 2000);
                _gsfb4096 = new GroupSameFileBlocks(directory, eBlockAlignment.B4096, 500);
                _gsfb16384 = new GroupSameFileBlocks(directory, eBlockAlignment.B16384, 100);
                _gsfb65536 = new GroupSameFileBlocks(directory, eBlockAlignment.B65536, 20);
                _gsfb262144 = new GroupSameFileBlocks(directory, eBlockAlignment.B262144, 10);
                _gsfb8388608 = new GroupSameFileBlocks(directory, eBlockAlignment.B8388608, 1);
                _gsfb33554432 = new GroupSameFileBlocks(directory, eBlockAlignment.B33554432, 1);


                return true;
            }
            catch 
            {

            }


            return false;
        }

        /// <summary>
        /// Takes the first pool whose limit the size meets. The five smallest pools are chosen by a
        /// strict comparison with the next alignment's size, so a size exactly equal to it moves up
        /// one pool. The three largest pools are chosen by their own FileSize, inclusive. A size
        /// above the last pool's FileSize matches no branch, so null is returned and the timeout is
        /// left untouched.
        /// </summary>
        public Block GetBlock(int dataSize, ref int timeout)
        {
            Block b = null;
            if (dataSize < Block.GetSizeEBlockAlignment(eBlockAlignment.B1024))
            {
                b = _gsfb256.GetBlock(dataSize, ref timeout);
            }
            else if (dataSize < Block.GetSizeEBlockAlignment(eBlockAlignment.B4096))
            {
                b = _gsfb1024.GetBlock(dataSize, ref timeout);
            }
            else if (dataSize < Block.GetSizeEBlockAlignment(eBlockAlignment.B16384))
            {
                b = _gsfb4096.GetBlock(dataSize, ref timeout);
            }
            else if (dataSize < Block.GetSizeEBlockAlignment(eBlockAlignment.B65536))
            {
                b = _gsfb16384.GetBlock(dataSize, ref timeout);
            }
            else if (dataSize < Block.GetSizeEBlockAlignment(eBlockAlignment.B262144))
            {
                b = _gsfb65536.GetBlock(dataSize, ref timeout); 
            }
            else if (dataSize <= _gsfb262144.FileSize)
            {
                // data se vejdou jako samostatna file do jednoho bloku
                b = _gsfb262144.GetBlock(dataSize, ref timeout); 
            }
            else if (dataSize <= _gsfb8388608.FileSize)
            {
                // data se vejdou jako samostatna file do jednoho bloku
                b = _gsfb8388608.GetBlock(dataSize, ref timeout);
            }
            else if (dataSize <= _gsfb33554432.FileSize)
            {
                // data se vejdou jako samostatna file do jednoho bloku
                b = _gsfb33554432.GetBlock(dataSize, ref timeout);
            }

            return b;
        }


        #region IDisposable Members

        /// <summary>
        /// Releases the pools in the order they were created and drops each reference.
        /// </summary>
        public void Dispose()
        {
            _gsfb256.Dispose();            
            _gsfb256 = null;
            _gsfb1024.Dispose();
            _gsfb1024 = null;
            _gsfb4096.Dispose();
            _gsfb4096 = null;
            _gsfb16384.Dispose();
            _gsfb16384 = null;
            _gsfb65536.Dispose();
            _gsfb65536 = null;
            _gsfb262144.Dispose();
            _gsfb262144 = null;
            _gsfb8388608.Dispose();
            _gsfb8388608 = null;
            _gsfb33554432.Dispose();
            _gsfb33554432 = null;
        }

        #endregion
    }
}
