/*
 * Moves one value into the file-block cache in three steps. PrepareData turns the value into
 * either an in-memory copy or serialized data and index streams. PrepareDataToBlocks takes blocks
 * of matching size from ICacheFileBlocks and starts asynchronous writes into them. SaveData then
 * hands the in-memory data, or the written blocks, to a CacheItemFileBlock. A manual-reset event
 * is cleared while writes run and set by the last completion action, and a volatile flag records a
 * write error from the callback thread. Dispose closes the streams and frees any block not yet
 * handed to an item.
 */
using System;
using System.IO;
using System.Data;
using System.Runtime.Serialization.Formatters.Binary;
using System.Threading;
using Quaretix.InShop.Misc.Cache;
using System.Diagnostics;
using Quaretix.InShop.Misc.FileLog;

namespace Quaretix.InShop.Misc.Cache.CacheInFileBlocks
{
    public class FileBlockDataHelper : IDisposable
    {
        /// <summary>
        /// Result flags of SaveData and UpdateData. All four start false, so a refused save is
        /// returned with every flag false.
        /// </summary>
        public class ActionDataOutput
        {
            private bool _DataOnDiskOut = false;
            private bool _DataInMemoryOut = false;

            private bool _DataSaved = false;
            private bool _DataUpdated = false;

            

            public ActionDataOutput()
            {
                DataOnDisk = false;
                DataInMemory = false;

                DataSaved = false;
                DataUpdated = false;
            }

            //out parameters
            public bool DataOnDisk { get { return _DataOnDiskOut; } set { _DataOnDiskOut = value; } }
            public bool DataInMemory { get { return _DataInMemoryOut; } set { _DataInMemoryOut = value; } }

            public bool DataSaved { get { return _DataSaved; } set { _DataSaved = value; } }
            public bool DataUpdated { get { return _DataUpdated; } set { _DataUpdated = value; } }

            

        }

        /// <summary>
        /// The original value given to PrepareData, exposed through SourceData.
        /// </summary>
        private object _sourceData = null;
        /// <summary>
        /// Filled by SaveToStream through out parameters. Both stay -1 on the BinaryFormatter path.
        /// </summary>
        private int _startIndex = -1;
        private int _countIndexes = -1;

        private object _data = null;
        private object _partData = null;
        /// <summary>
        /// Serialized data waiting to be copied into blocks. The index stream exists only on the
        /// IDiscCacheItem path.
        /// </summary>
        private MemoryStream _streamDataFile = null;
        private MemoryStream _streamDataFileIndex = null;

        private ICacheFileBlocks _cFileBlocks = null;

        /// <summary>
        /// Held by the helper until SaveData moves them into the item and clears these fields.
        /// Dispose frees whatever is still held.
        /// </summary>
        private Block _blockData = null;
        private Block _blockIndex = null;
        /// <summary>
        /// Written on the write-callback thread and read by SaveData, hence volatile.
        /// </summary>
        private volatile bool _writeFailed = false;

        /// <summary>
        /// Signalled while no block write is in progress.
        /// </summary>
        private EventWaitHandle _dataBlockReady = new EventWaitHandle(true, EventResetMode.ManualReset);

        public FileBlockDataHelper(ICacheFileBlocks cFileBlocks)
        {
            _cFileBlocks = cFileBlocks;
        }
        /// <summary>
        /// Blocks already transferred by SaveData are null here, so only blocks that were never
        /// handed over are freed.
        /// </summary>
        public void Dispose()
        {
            _sourceData = null;
            _data = null;
            _partData = null;
            if (_streamDataFile != null)
            {
                _streamDataFile.Close();
                _streamDataFile = null;
            }
            if (_streamDataFileIndex != null)
            {
                _streamDataFileIndex.Close();
                _streamDataFileIndex = null;
            }
            if (_blockData != null)
            {
                _blockData.Free();
                _blockData = null;
            }
            if (_blockIndex != null)
            {
                _blockIndex.Free();
                _blockIndex = null;
            }
        }

        /// <summary>
        /// timeout is a remaining budget that is decreased by the time waited, with a floor of 0.
        /// </summary>
        public bool TryIsDataBlockReady(ref int timeout)
        {
            Stopwatch sw = new Stopwatch();
            sw.Restart();
            bool isReady = _dataBlockReady.WaitOne(timeout);
            sw.Stop();
            int localTimeout = Convert.ToInt32(sw.Elapsed.TotalMilliseconds);
            timeout = timeout > localTimeout ? timeout - localTimeout : 0;
            return isReady;
        }
        public bool IsDataBlockReady()
        {
            return _dataBlockReady.WaitOne(0);
        }

        private void DataBlockPrepare()
        {
            _dataBlockReady.Reset();
        }
        private void DataBlockPrepared()
        {
            _dataBlockReady.Set();
        }

        public object SourceData
        {
            get
            {
                return _sourceData;
            }
        }
        public int StartIndex
        {
            get
            {
                return _startIndex;
            }
        }
        public int CountIndexes
        {
            get
            {
                return _countIndexes;
            }
        }

        /// <summary>
        /// For CacheType.Disk the whole value goes through BinaryFormatter. Any other type requires
        /// the value to implement IDiscCacheItem, found by full interface name. Returns false when
        /// serialization throws or the interface is missing. In both failure cases the tracer gets
        /// Critical priority.
        /// </summary>
        public bool PrepareData(CacheType cType, object data, DateTime addedOn, CacheTracer tracer)
        {
            bool ret = false;
            _sourceData = data;

            tracer.Add("Started PrepareData");
            if (data is DataSet)
                ((DataSet)data).RemotingFormat = SerializationFormat.Binary;

            BinaryFormatter bf;
            Exception excep;
            if (cType == CacheType.Disk)
            {
                bf = new BinaryFormatter();
                _streamDataFile = new MemoryStream();
                try
                {
                    bf.Serialize(_streamDataFile, data);
                    ret = true;
                }
                catch (Exception ex)
                {
                    excep = ex;
                    tracer.Add("PrepareData errorMessage: " + excep.Message);
                    tracer.Add("PrepareData errorStackTrace: " + excep.StackTrace);
                    tracer.LogPrioritySet(LoggingPriority.Critical, true);
                    _streamDataFile.Close();
                }
            }
            else
            {
                if (data.GetType().GetInterface("Quaretix.InShop.Misc.Cache.IDiscCacheItem") != null)
                {
                    if (data.GetType().GetInterface("Quaretix.InShop.Misc.Cache.IDiscCacheItemEx") != null)
                    {//obsahuje casti zaznamu v pameti - nemusi se zobrazovat cely zaznam pomale ze souboru
                        _partData = ((IDiscCacheItemEx)data).SavePartDataToMemory();
                    }

                    if (((IDiscCacheItem)data).SaveToMemoryAllowed())
                    {
                        // An empty copy is kept as _data and no streams are created, so
                        // PrepareDataToBlocks skips block work and SaveData stores it in memory.
                        _data = ((IDiscCacheItem)data).CreateEmptyCopy(addedOn);
                        ret = true;
                    }
                    else
                    {
                        _streamDataFile = new MemoryStream();
                        _streamDataFileIndex = new MemoryStream();
                        try
                        {
                            ((IDiscCacheItem)data).SaveToStream(_streamDataFile, _streamDataFileIndex, out _startIndex, out _countIndexes);
                            // Small results stay in memory even though streams were written.
                            // Example: length 200 is kept; length 400 is kept only with 0 indexes;
                            // length 400 with 3 indexes goes to blocks.
                            if (_streamDataFile.Length < 256 || (_countIndexes == 0 && _streamDataFile.Length < 512))
                            {
                                _data = data;
                            }
                            ret = true;
                        }
                        catch (Exception ex)
                        {
                            excep = ex;
                            tracer.Add("PrepareData errorMessage: " + excep.Message);
                            tracer.Add("PrepareData errorStackTrace: " + excep.StackTrace);
                            tracer.LogPrioritySet(LoggingPriority.Critical, true);
                            _streamDataFile.Close();
                            _streamDataFileIndex.Close();
                        }
                    }
                }
                else
                {
                    tracer.Add("AddItemToCache errorMessage: PrepareData Completed (Item has not IDiscCacheItem interface)");
                    tracer.LogPrioritySet(LoggingPriority.Critical, true);
                }
            }
            tracer.Add("PrepareData completed");
            return ret;
        }
        /// <summary>
        /// Does nothing and returns true when the data is in memory or no data stream exists.
        /// Otherwise it requests a data block, and when an index stream exists an index block, both
        /// sized to the stream lengths and sharing one timeout. It returns false if either block is
        /// missing; a data block already obtained stays held until SaveData or Dispose.
        /// </summary>
        public bool PrepareDataToBlocks(ref int timeout, CacheTracer tracer)
        {
            if (_data == null)
            {
                if (_streamDataFile != null)
                {
                    _blockData = _cFileBlocks.GetBlock((int)_streamDataFile.Length, ref timeout);
                    if (_blockData == null)
                    {
                        tracer.Add("PrepareDataToBlocks completed (BlockData not ready)");
                        tracer.LogPrioritySet(LoggingPriority.High, true);
                        return false;
                    }
                    else
                    {
                        if (_streamDataFileIndex != null)
                        {
                            _blockIndex = _cFileBlocks.GetBlock((int)_streamDataFileIndex.Length, ref timeout);
                            if (_blockIndex == null)
                            {
                                tracer.Add("PrepareDataToBlocks completed (BlockIndex not ready)");
                                tracer.LogPrioritySet(LoggingPriority.High, true);
                                return false;
                            }
                        }

                        // The event is reset before any write starts, so SaveData cannot see it
                        // ready early.
                        DataBlockPrepare();
                        try
                        {
                            ActionList actList = new ActionList();
                            // Added first, so the LiFo run in the data-write callback signals
                            // readiness last.
                            actList.Add(() => DataBlockPrepared());

                            if (_streamDataFileIndex != null)
                            {
                                _streamDataFileIndex.Position = 0;
                                // The index write gets its own completion list. The shared list
                                // gains a wait that is released only once the index stream has
                                // been closed.
                                MemoryStreamToBlockAsync(_blockIndex, _streamDataFileIndex, actList, false);
                            }
                            _streamDataFile.Position = 0;
                            // The data write's callback runs the shared list last-to-first: it
                            // closes the data stream, waits for the index stream to close,
                            // disposes that event, then signals readiness.
                            MemoryStreamToBlockAsync(_blockData, _streamDataFile, actList, true);
                        }
                        catch
                        {
                            // The event is set again before rethrowing, so waiters are not left
                            // blocked by a write that never started.
                            DataBlockPrepared();
                            throw;
                        }

                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Refuses, with all flags false, when data is not in memory and either the block writes
        /// are still running or one failed. It copies PartData and Data to the item, with Data null
        /// when blocks are used. Blocks are moved to the item after freeing any it held, and the
        /// helper's fields are cleared so Dispose will not free them.
        /// </summary>
        public ActionDataOutput SaveData(CacheItemFileBlock item, ref int timeout, CacheTracer tracer)
        {
            ActionDataOutput dataOut = new ActionDataOutput();
            if (_data == null && (!IsDataBlockReady() || _writeFailed))
            {
                tracer.Add("SaveData completed (Blocks not ready)");
                tracer.LogPrioritySet(LoggingPriority.High, true);
                return dataOut;
            }
            item.PartData = _partData;
            item.Data = _data;
            if (_data != null)
            {
                dataOut.DataInMemory = true;
                dataOut.DataSaved = true;
            }
            else
            {
                if (!IsDataBlockReady())
                {
                    tracer.Add("SaveData completed (Blocks not ready)");
                    tracer.LogPrioritySet(LoggingPriority.High, true);
                    return dataOut;
                }
                else
                {
                    if (item.BlockData != null)
                        item.BlockData.Free();
                    item.BlockData = _blockData;
                    _blockData = null;
                    if (item.BlockIndex != null)
                        item.BlockIndex.Free();
                    item.BlockIndex = _blockIndex;
                    _blockIndex = null;

                    dataOut.DataOnDisk = true;
                    dataOut.DataSaved = true;
                }
            }
            return dataOut;
        }

        /// <summary>
        /// Writes the first DataSize bytes of the stream's underlying buffer into the block's write
        /// view. If starting the write throws, the actions added by this call are rolled back, the
        /// view is closed and the exception is rethrown.
        /// </summary>
        private void MemoryStreamToBlockAsync(Block block, MemoryStream ms, ActionList actions, bool doActions)
        {
            if (ms != null)
            {
                byte[] data = ms.GetBuffer();
                int blockSize = block.DataSize;
                Stream fileStream = null;
                int stateActions = actions.GetActualStateToRollback();
                try
                {
                    fileStream = block.GetAsyncWriteStream();
                    ActionList localActions;
                    if (!doActions)
                    {
                        // Starts unsignalled. It is set only when the index stream has been
                        // closed, which the shared list waits for.
                        EventWaitHandle evStreamClosed = new EventWaitHandle(false, EventResetMode.ManualReset);
                        actions.Add(() => evStreamClosed.Dispose());
                        localActions = new ActionList();
                        actions.Add(() => evStreamClosed.WaitOne());
                        localActions.Add(() => evStreamClosed.Set());
                    }
                    else
                    {
                        localActions = actions;
                    }
                    // The close is added last, so the LiFo run closes the stream before it sets
                    // the index event.
                    localActions.Add(() => fileStream.Close());
                    IAsyncResult iar = fileStream.BeginWrite(data, 0, blockSize, MemoryStreamToBlockAsyncCallback, new StreamAsyncActions(fileStream, localActions));
                }
                catch
                {
                    actions.RollbackToState(stateActions);
                    if (fileStream != null)
                        fileStream.Close();
                    throw;
                }
            }
        }
        /// <summary>
        /// Runs on a pool thread. If EndWrite throws, the write is marked as failed and the
        /// completion actions still run.
        /// </summary>
        private void MemoryStreamToBlockAsyncCallback(IAsyncResult result)
        {
            if (result != null)
            {
                if (result.AsyncState is StreamAsyncActions)
                {
                    StreamAsyncActions saa = (StreamAsyncActions)result.AsyncState;
                    try
                    {
                        saa.Stream.EndWrite(result);
                    }
                    catch (Exception)
                    {
                        _writeFailed = true;
                    }
                    saa.ActionList.DoActionsLiFo();
                }
            }
        }

        /// <summary>
        /// Behaves exactly like SaveData.
        /// </summary>
        public ActionDataOutput UpdateData(CacheItemFileBlock item, ref int timeout, CacheTracer tracer)
        {
            return SaveData(item, ref timeout, tracer);
        }

    }
}
