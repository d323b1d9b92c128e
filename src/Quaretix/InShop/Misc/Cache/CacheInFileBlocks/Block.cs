/*
 * A fixed-size region of the memory-mapped file owned by a FileBlocks parent, located by Offset.
 * Its Size is the alignment's numeric value times a multiple. DataSize holds how many bytes are in
 * use, with -1 meaning none. The stream getters expose a view of exactly DataSize bytes at Offset,
 * and Free returns the block to the parent.
 */
using System;
using System.Linq;
using System.IO;
using System.IO.MemoryMappedFiles;

namespace Quaretix.InShop.Misc.Cache.CacheInFileBlocks
{
    public class Block
    {
        private FileBlocks _parent = null;

        public Block(FileBlocks parent, long offset, eBlockAlignment blockAlignment, int multipleBlockAlignment)
        {
            _parent = parent;
            Offset = offset;
            BlockAlignment = blockAlignment;
            MultipleBlockAlignment = multipleBlockAlignment;
            // Example: an alignment whose numeric value is 512 with multiple 3 gives Size 1536.
            Size = (int)blockAlignment * multipleBlockAlignment;
            // -1 marks an unused block. The stream getters throw until DataSize is set.
            DataSize = -1;
        }
        public long Offset { get; private set; }
        public eBlockAlignment BlockAlignment { get; private set; }
        public int MultipleBlockAlignment { get; private set; }
        public int Size { get; private set; }
        public int DataSize { get; set; }

        /// <summary>
        /// DataSize is reset before the parent takes the block back, so the returned block reads as
        /// empty.
        /// </summary>
        public void Free()
        {
            DataSize = -1;
            _parent.BlockToFile(this);
        }

        public string GetBlockToString()
        {
            return "Alignment(" + BlockAlignment.ToString() + "), Mult(" + MultipleBlockAlignment + "), Offset(" + Offset + "), Size(" + Size + "), DataSize(" + DataSize + ")";
        }
        public Stream GetWriteStream()
        {
            if (DataSize == -1)
            {
                throw new Exception("DataSize is empty!");
            }
            // The view spans DataSize bytes, not the whole Size of the block.
            return _parent.MappedFile.CreateViewStream(Offset, DataSize, MemoryMappedFileAccess.Write);
        }
        /// <summary>
        /// Opens the same write view as GetWriteStream. The caller performs the asynchronous write
        /// on it.
        /// </summary>
        public Stream GetAsyncWriteStream()
        {
            if (DataSize == -1)
            {
                throw new Exception("DataSize is empty!");
            }
            return _parent.MappedFile.CreateViewStream(Offset, DataSize, MemoryMappedFileAccess.Write);
        }
        public Stream GetReadStream()
        {
            if (DataSize == -1)
            {
                throw new Exception("DataSize is empty!");
            }
            return _parent.MappedFile.CreateViewStream(Offset, DataSize, MemoryMappedFileAccess.Read);
        }

        public static int GetSizeEBlockAlignment(eBlockAlignment eBA)
        {
            return (int)eBA;
        }
        public static int GetBufferSizeFromEBlockAlignment(eBlockAlignment eBA)
        {
            // The buffer size is the alignment size, capped at 8192 bytes.
            return Math.Min((int)eBA, 8192);
        }

        public static int ComputeMultipleBlockAlignment(int dataSize, eBlockAlignment eBA)
        {
            // zarovnani velikosti na hodnotu kterou potrebujem pro ulozeni pozadovane velikosti dat
            int orig = GetSizeEBlockAlignment(eBA);
            // Rounds up to whole alignment units. Example with size 512: 1000 gives 1 + 1 = 2,
            // 1024 gives exactly 2, and 0 gives 0.
            return dataSize % orig > 0 ? dataSize / orig + 1 : dataSize / orig;
        }
    }
}
