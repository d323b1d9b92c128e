/*
 * Hands out fixed-size regions (blocks) of disk-backed memory-mapped files for a file cache.
 * GroupSameFileBlocks keeps an ordered list of FileBlocks files that share one alignment and
 * capacity. Its GetBlock walks that list from the first file and appends a new file only when no
 * existing one supplies a block. Each FileBlocks carves blocks from its file front to back, and a
 * block handed back through BlockToFile goes into a FileBlocksAlignmentTable for reuse. A
 * millisecond timeout passed by reference is shared across the steps and set to zero when a wait
 * runs out.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.IO.MemoryMappedFiles;
using System.Linq;
using System.Threading;

namespace Quaretix.InShop.Misc.Cache.CacheInFileBlocks
{
    /// <summary>
    /// Pool of freed blocks keyed by their unit count (MultipleBlockAlignment), so a freed block is
    /// reused only by a request for exactly the same number of units.
    /// </summary>
    public class FileBlocksAlignmentTable
    {
        LockHashTable _lHashAlignment = null;
        int _initStackSize = 100;

        public FileBlocksAlignmentTable()
        {
            _lHashAlignment = new LockHashTable();
        }
        public FileBlocksAlignmentTable(int initStackSize)
        {
            _initStackSize = initStackSize;
            _lHashAlignment = new LockHashTable();
        }

        public void AddBlock(Block block)
        {
            LockStack<Block> lsT = null;
            // Blocks of a size already seen are pushed onto its stack; the first block of a new
            // size goes through Upgrade with a fresh stack, and the stack it returns receives the
            // push.
            if ((lsT = (LockStack<Block>)_lHashAlignment.Read(block.MultipleBlockAlignment)) != null)
            {
                lsT.Push(block);  
            }
            else
            {
                lsT = (LockStack<Block>)_lHashAlignment.Upgrade(block.MultipleBlockAlignment, new LockStack<Block>(_initStackSize));
                lsT.Push(block);
            }
        }

        public Block GetBlock(int multipleBlockAlignment)
        {
            LockStack<Block> lsT = null;
            if ((lsT = (LockStack<Block>)_lHashAlignment.Read(multipleBlockAlignment)) != null)
            {
                return lsT.Pop();          
            }

            // No block of this size was ever freed; FileBlocks.GetBlock then carves a new one from
            // the file.
            return null;
        }

        public void Clear()
        {
            _lHashAlignment.Clear();
        }

    }

    /// <summary>
    /// One memory-mapped file of _fileFreeAlignmentBlocks units of (int)_blockAlignment bytes each;
    /// blocks are never split or merged, only reused whole.
    /// </summary>
    public class FileBlocks : IDisposable
    {
        eBlockAlignment _blockAlignment;
        string _fullFileName;
        MemoryMappedFile _mmf;

        long _fileFreeAlignmentBlocks;
        long _filePosition;
        /// <summary>
        /// Manual-reset event, set when Inicialize finishes, whether it succeeds or not; GetBlock
        /// waits on it because the group lists this object before its file exists.
        /// </summary>
        EventWaitHandle _ewFileReady = null;
        object _lock = new object();
        LockBool _lbFileIsFull = new LockBool(false);
        FileBlocksAlignmentTable _fbaFreeTable = null;

        public FileBlocks(string directory, int numberIdentify, eBlockAlignment blockAlignment, int multipleBlockAlignment)
        {
            _ewFileReady = new EventWaitHandle(false, EventResetMode.ManualReset);
            // The GUID keeps two instances with the same numberIdentify apart, such as the spare
            // object made by a thread that loses the race in GroupSameFileBlocks.
            _fullFileName = Path.Combine(directory, blockAlignment.ToString(), numberIdentify.ToString() + '_' + Guid.NewGuid().ToString() + ".dat");
            _fbaFreeTable = new FileBlocksAlignmentTable();
            _blockAlignment = blockAlignment;
            _fileFreeAlignmentBlocks = multipleBlockAlignment;
            _filePosition = 0;
        }

        public string PathFile
        {
            get
            {
                return _fullFileName;
            }
        }

        public MemoryMappedFile MappedFile
        {
            get
            {
                return _mmf;
            }
        }
        
        public void Inicialize()
        {
            try
            {
                CheckDirectoryExist(Path.GetDirectoryName(_fullFileName));
                CreateFile((int)_blockAlignment * _fileFreeAlignmentBlocks, _blockAlignment);
            }
            catch 
            {
                // Marks the file full before rethrowing, so callers waiting on the ready event get
                // no blocks from a file that was never mapped.
                _lbFileIsFull.Bool = true;
                throw;
            }
            finally
            {
                _ewFileReady.Set();
            }
        }

        /// <summary>
        /// Returns true once the file is ready, even when block is null because the file is full or
        /// has too little room. Returns false only on timeout, and then sets timeout to 0 so the
        /// group's loops stop.
        /// </summary>
        public bool GetBlock(int multipleBlockAlignment, ref int timeout, out Block block)
        {
            bool retVal = false;
            block = null;

            if (_ewFileReady.WaitOne(timeout))
            {
                retVal = true;
                block = _fbaFreeTable.GetBlock(multipleBlockAlignment);
                if (block == null)
                {
                    block = CreateBlock(multipleBlockAlignment);

                }
            }
            else
            {
                timeout = 0;
            }

            return retVal;
        }

        private Block CreateBlock(int multipleBlockAlignment)
        {
            if (!_lbFileIsFull.Bool)
            {
                long tmpFilePosition = -1;
                lock (_lock)
                {
                    // E.g. with (int)_blockAlignment of 4096 and 10 free units, a 3-unit request
                    // gets position 0, leaves 7 units and moves the position to 12288; a later
                    // 8-unit request gets null.
                    if (_fileFreeAlignmentBlocks >= multipleBlockAlignment)
                    {
                        tmpFilePosition = _filePosition;
                        _fileFreeAlignmentBlocks -= multipleBlockAlignment;
                        _filePosition += (int)_blockAlignment * multipleBlockAlignment;
                        // Only an exact drop to zero marks the file full; while a few units
                        // remain, each request still takes the lock to check.
                        if (_fileFreeAlignmentBlocks == 0) _lbFileIsFull.Bool = true;
                    }
                }
                if (tmpFilePosition != -1)
                {
                    return new Block(this, tmpFilePosition, _blockAlignment, multipleBlockAlignment);
                }
            }
            return null;
        }

        /// <summary>
        /// Only records the block for reuse; its space in the file is not given back to
        /// _filePosition.
        /// </summary>
        public void BlockToFile(Block block)
        {
            _fbaFreeTable.AddBlock(block);
        }

        void CheckDirectoryExist(string directory)
        {
            if (!Directory.Exists(directory))
            {
                Directory.CreateDirectory(directory);
            }
        }

        void CreateFile(long maxFileSize, eBlockAlignment blockAlignment)
        {

            FileInfo fi = new FileInfo(_fullFileName);

            if (fi.Exists) fi.Delete(); // pokud existuje, smazat

            // FileMode.Create with capacity maxFileSize sizes the file to its full capacity up
            // front.
            _mmf = MemoryMappedFile.CreateFromFile(_fullFileName, FileMode.Create, null, maxFileSize);
        }

        private void DeleteFile()
        {
            if (_mmf != null)
            {
                _mmf.Dispose();
                _mmf = null;
            }
            // Delete errors are swallowed so that a failed delete does not make Dispose throw.
            try
            {
                FileInfo fi = new FileInfo(_fullFileName);
                if (fi.Exists) fi.Delete(); // pokud existuje, smazat
            }
            catch (Exception)
            {
            }
        }

        #region IDisposable Members

        public void Dispose()
        {
            DeleteFile();
        }

        #endregion
    }


    /// <summary>
    /// Ordered list of FileBlocks that all share one alignment and a capacity of
    /// _multipleBlockAlignment units; _rwLock guards the list, which only grows until Dispose.
    /// </summary>
    public class GroupSameFileBlocks : IDisposable
    {
        string _directory;
        eBlockAlignment _blockAlignment;
        int _multipleBlockAlignment;

        ReaderWriterLockSlim _rwLock = null;
        List<FileBlocks> _fblFiles = null;

        public GroupSameFileBlocks(string directory, eBlockAlignment blockAlignment, int multipleBlockAlignment)
        {
            _directory = directory;
            _blockAlignment = blockAlignment;
            _multipleBlockAlignment = multipleBlockAlignment;
            _rwLock = new ReaderWriterLockSlim();
            _fblFiles = new List<FileBlocks>();
        }

        public int FileSize
        {
            get
            {
                return Block.GetSizeEBlockAlignment(_blockAlignment) * _multipleBlockAlignment;
            }
        }

        public Block GetBlock(int dataSize, ref int timeout)
        {
            Block b = null;
            int multipleBlockAlignment = Block.ComputeMultipleBlockAlignment(dataSize, _blockAlignment);

            int fIndex = 0;
            // First pass from index 0: it stops when a block is found, when timeout reaches 0, or
            // when GetBlockInternal returns false because fIndex is past the end of the list or
            // the read lock was not obtained.
            while (GetBlockInternal(fIndex, multipleBlockAlignment, ref timeout, out b) && b == null && timeout != 0)
            {
                fIndex++;
            }
            // A request larger than one file's capacity returns null without creating files.
            // Otherwise a file is added at the first index past the scan, or the scan goes on into
            // one another thread has just added there.
            while (b == null && timeout != 0 && multipleBlockAlignment <= _multipleBlockAlignment) // vytvoremne novy soubor a zkusim ziskat blok z ho
            {
                TryCreateFileBlockAtIndex(fIndex, ref timeout);
                while (GetBlockInternal(fIndex, multipleBlockAlignment, ref timeout, out b) && b == null && timeout != 0)
                {
                    fIndex++;
                }
            }

            if (b != null)
            {
                b.DataSize = dataSize;
            }

            return b;
        }

        /// <summary>
        /// The read lock covers only the list lookup, so waiting for a file to become ready never
        /// holds up threads that add files.
        /// </summary>
        private bool GetBlockInternal(int fIndex, int multipleBlockAlignment, ref int timeout, out Block block)
        {
            bool retVal = false;
            block = null;

            FileBlocks fb = null;
            if (_rwLock.TryEnterReadLock(timeout))
            {
                try
                {
                    if (fIndex < _fblFiles.Count)
                    {
                        fb = _fblFiles[fIndex];
                    }    
                }
                finally
                {
                    _rwLock.ExitReadLock();
                }
            }

            if (fb != null)
            {
                if (fb.GetBlock(multipleBlockAlignment, ref timeout, out block))
                {
                    retVal = true;
                }
            }

            return retVal;
        }

        /// <summary>
        /// Only the thread that finds fIndex equal to the list count adds its file. The file is
        /// listed under the write lock but initialized after the lock is released, so other threads
        /// find it and wait on its ready event.
        /// </summary>
        private bool TryCreateFileBlockAtIndex(int fIndex, ref int timeout)
        {
            Stopwatch t = new Stopwatch();
            t.Restart();

            FileBlocks fb = new FileBlocks(_directory, fIndex, _blockAlignment, _multipleBlockAlignment);
            bool createBlock = false;
            try
            {
                if (_rwLock.TryEnterWriteLock(timeout))
                {
                    try
                    {
                        if (fIndex == _fblFiles.Count)
                        {
                            _fblFiles.Add(fb);
                            createBlock = true;
                        }
                    }
                    finally
                    {
                        _rwLock.ExitWriteLock();
                    }
                }
            }
            finally
            {
                if (createBlock)
                {
                    // If Inicialize throws, the exception leaves GetBlock and the file stays
                    // listed but marked full, so later scans pass over it.
                    fb.Inicialize();
                }
                else 
                {
                    // The losing thread's FileBlocks never created a file, so Dispose finds no
                    // file to delete.
                    fb.Dispose();
                }

            }

            
            t.Stop();
            int elapsedMilliSec = Convert.ToInt32(t.Elapsed.TotalMilliseconds);
            // Time spent is charged to the caller's budget: 500 ms with 120 ms spent leaves 380,
            // and 600 ms spent leaves 0.
            timeout = (timeout > elapsedMilliSec) ? (timeout - elapsedMilliSec) : 0;
            return createBlock;
        }

        public void Dispose()
        {
            DeleteGroupSameFileBlocks();
        }

        private void DeleteGroupSameFileBlocks()
        {
            // If the write lock is not obtained within this second, nothing is disposed and the
            // files stay in the list and on disk.
            int timeout = 1000; // na likvidaci 1 sekunda
            if (_rwLock.TryEnterWriteLock(timeout))
            {
                try
                {
                    foreach (FileBlocks fb in _fblFiles)
                    {
                        fb.Dispose();
                        
                    }
                    _fblFiles.Clear();
                }
                finally
                {
                    _rwLock.ExitWriteLock();
                }
            }
        }

    }

}
