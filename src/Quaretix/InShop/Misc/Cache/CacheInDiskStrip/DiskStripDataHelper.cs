/*
 * Turns a cache value into the form it will be stored in, then stores it on a CacheItemDiskStrip.
 * PrepareData must be called first: it keeps the value in memory (as the object itself or an empty
 * copy) or serializes it into one or two memory streams, and it holds that result in this
 * instance's fields. SaveData or UpdateData then gives the in-memory object to the item, or writes
 * the streams to the item's data file and its ".idx" file asynchronously. Work that must follow
 * the writes travels in ActionList objects, which the write callback runs last-in-first-out once
 * the data file write ends.
 */
using System;
using System.Runtime.Serialization.Formatters.Binary;
using System.IO;
using System.Threading;

namespace Quaretix.InShop.Misc.Cache.CacheInDiskStrip
{
    public class DiskStripDataHelper : IDisposable
    {
        /// <summary>
        /// The value passed to the last PrepareData call, kept as given.
        /// </summary>
        private object _sourceData = null;
        public object SourceData
        {
            get
            {
                return _sourceData;
            }
        }

        /// <summary>
        /// _startIndex and _countIndexes stay -1 unless IDiscCacheItem.SaveToStream fills them
        /// through its out parameters; PrepareData compares _countIndexes with 0 to choose its size
        /// limit.
        /// </summary>
        private int _startIndex = -1;
        public int StartIndex
        {
            get
            {
                return _startIndex;
            }
        }

        private int _countIndexes = -1;
        public int CountIndexes
        {
            get
            {
                return _countIndexes;
            }
        }

        /// <summary>
        /// _data holds what SaveData puts in memory (an empty copy, or the original object when its
        /// stream output is small), and _partData holds the IDiscCacheItemEx part data; either may
        /// stay null.
        /// </summary>
        private object _data = null;
        private object _partData = null;
        /// <summary>
        /// _streamDataFile holds the bytes for the data file and _streamDataFileIndex those for the
        /// .idx file; SaveData writes an index file only when _streamDataFileIndex is non-null,
        /// which happens only on the SaveToStream path.
        /// </summary>
        MemoryStream _streamDataFile = null;
        MemoryStream _streamDataFileIndex = null;

        /// <summary>
        /// Drops the prepared references and closes whichever streams were created; because the
        /// fields are nulled, a second call closes nothing more.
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
        }

        /// <summary>
        /// Returns true when the value is ready for SaveData. For CacheType.Disk it is serialized;
        /// for other types it is reduced to an in-memory copy or written to streams by the item's
        /// own IDiscCacheItem methods. A serialization or SaveToStream exception is logged to the
        /// tracer at Warning priority and gives false, as does a value without IDiscCacheItem.
        /// </summary>
        public bool PrepareData(CacheType cType, object data, DateTime addedOn, CacheTracer tracer)
        {
            bool fRet = false;

            _sourceData = data;

            tracer.Add("Started PrepareData");

            // A DataSet set to binary remoting format is serialized by BinaryFormatter in binary
            // form rather than as XML.
            if (data is System.Data.DataSet)
            {
                ((System.Data.DataSet)data).RemotingFormat = System.Data.SerializationFormat.Binary;
            }

            // For CacheType.Disk the whole object goes through BinaryFormatter, and only the data
            // stream is created, so SaveData writes no index file.
            if (cType == CacheType.Disk)
            {
                //vytvor ze skutecnych dat objekt do bufferu
                BinaryFormatter bf = new BinaryFormatter();
                _streamDataFile = new MemoryStream();

                try
                {
                    bf.Serialize(_streamDataFile, data);
                    fRet = true;
                }
                catch (Exception e)
                {
                    tracer.Add("PrepareData errorMessage: " + e.Message);
                    tracer.Add("PrepareData errorStackTrace: " + e.StackTrace);
                    tracer.LogPrioritySet(Quaretix.InShop.Misc.FileLog.LoggingPriority.Warning, true);

                    _streamDataFile.Close();
                }
            }
            else
            {
                // The interfaces are found by full name through reflection; a type without
                // IDiscCacheItem is not stored by this path and the method returns false.
                if (data.GetType().GetInterface("Quaretix.InShop.Misc.Cache.IDiscCacheItem") != null)
                {
                    //maji part data ?
                    if (data.GetType().GetInterface("Quaretix.InShop.Misc.Cache.IDiscCacheItemEx") != null)
                    {
                        //ano maji
                        _partData = ((IDiscCacheItemEx)data).SavePartDataToMemory();
                    }

                    // When the item allows memory storage, only CreateEmptyCopy(addedOn) is kept
                    // and no stream is made, so SaveData takes its in-memory branch.
                    if (((IDiscCacheItem)data).SaveToMemoryAllowed() == true)
                    {
                        _data = ((IDiscCacheItem)data).CreateEmptyCopy(addedOn);
                        fRet = true;
                    }
                    else
                    {
                        _streamDataFile = new MemoryStream();
                        _streamDataFileIndex = new MemoryStream();

                        try
                        {
                            ((IDiscCacheItem)data).SaveToStream(_streamDataFile, _streamDataFileIndex, out _startIndex, out _countIndexes);
                            // Example: 300 bytes with _countIndexes 0 fall under the 512-byte
                            // limit and stay in memory as the object itself, while 300 bytes with
                            // _countIndexes 5 exceed the 256-byte limit and go to disk. The
                            // streams stay allocated here, but SaveData checks _data first.
                            if (_streamDataFile.Length < 256 || (_countIndexes == 0 && _streamDataFile.Length < 512))
                            {
                                //neukladej to do disk cache protoze je to pod 256B / resp 512B je-li _countIndexes = 0 
                                _data = data;
                            }
                            fRet = true;
                        }
                        catch (Exception e)
                        {
                            tracer.Add("PrepareData errorMessage: " + e.Message);
                            tracer.Add("PrepareData errorStackTrace: " + e.StackTrace);
                            tracer.LogPrioritySet(Quaretix.InShop.Misc.FileLog.LoggingPriority.Warning, true);

                            _streamDataFile.Close();
                            _streamDataFileIndex.Close();
                        }
                    }
                }
                else
                {
                    tracer.Add("AddItemToCache errorMessage: PrepareData Completed (Item has not IDiscCacheItem interface)");
                    tracer.LogPrioritySet(Quaretix.InShop.Misc.FileLog.LoggingPriority.Warning, true);
                }
            }

            tracer.Add("PrepareData completed");

            return fRet;
        }

        /// <summary>
        /// Copies the prepared result onto the item. PartData is always copied, and Data is set to
        /// _data, which is null on the disk path. With _data set, the result reports DataInMemory.
        /// Otherwise, if a data stream exists, the item's data file is claimed and both files are
        /// written asynchronously, reporting DataOnDisk. Every flag stays false when nothing was
        /// prepared or when the file is not ready within timeout.
        /// </summary>
        public ActionDataOutput SaveData(CacheItemDiskStrip item, ref int timeout, CacheTracer tracer, ActionList actions)
        {
            ActionDataOutput ado = new ActionDataOutput();

            item.PartData = _partData;

            item.Data = _data;
            if (_data != null)
            {
                ado.DataInMemory = true;
                ado.DataSaved = true;
            }
            else if (_streamDataFile != null)
            {
                // timeout is a remaining budget in milliseconds passed by reference; when the file
                // is not ready, the method logs at High priority and returns with every flag
                // false.
                if (!item.TryIsDataFileReadyForWriting(ref timeout))
                {
                    tracer.Add("SaveData completed (file not ready " + item.TimeDataFilePrepare + "ms)");
                    tracer.LogPrioritySet(Quaretix.InShop.Misc.FileLog.LoggingPriority.High, true);
                    return ado;
                }
                // Once DataFilePrepare has run, the item must reach DataFilePrepared: on success
                // through the action queued below, and on failure through the catch.
                item.DataFilePrepare();
                try
                {
                    // actions1 is built from the caller's list and gets DataFilePrepared first, so
                    // last-in-first-out execution makes that the final step. The index write then
                    // adds a wait on its own event, and the data write adds closing the data file.
                    // The callback therefore closes the data file, waits until the index file is
                    // closed, disposes the event, and then marks the item prepared.
                    ActionList actions1 = new ActionList(actions);
                    actions1.Add(() =>
                    {
                        item.DataFilePrepared();
                    });

                    // The index file is written with doActions false, so its completion only
                    // closes that file and signals an event that actions1 waits for.
                    if (_streamDataFileIndex != null)
                    {
                        item.DataFileIndexExtensionExist = true;

                        _streamDataFileIndex.Position = 0;
                        MemoryStreamToFileAsync(item.DataFileName + ".idx", false, _streamDataFileIndex, actions1, false);
                    }
                    else
                    {
                        item.DataFileIndexExtensionExist = false;
                    }

                    _streamDataFile.Position = 0;
                    // The data file write carries actions1 itself, so its completion callback runs
                    // the whole chain.
                    MemoryStreamToFileAsync(item.DataFileName, false, _streamDataFile, actions1, true);

                    // Both writes have started at this point; after the caller's list is cleared,
                    // actions1, built from it, is the list the data-write callback runs.
                    actions.Clear();
                }
                catch
                {
                    // If either write fails to start, the queued DataFilePrepared never runs, so
                    // it is called here with true before the exception is rethrown.
                    item.DataFilePrepared(true);
                    throw;
                }

                ado.DataOnDisk = true;
                ado.DataSaved = true;
            }

            return ado;
        }


        private void MemoryStreamToFile(string filePath, bool appendToFile, MemoryStream ms)
        {
            if (ms != null)
            {
                byte[] data = ms.GetBuffer();
                int len = (int)ms.Length;
                int buffSize = Math.Min(((len / 1024) + 1) * 1024, 4096);    //zvetsujeme o 1024 resp jednu celou page
                    //tady byla chyba v tom, ze se do souboru zapisoval celý bufer (data.Length), ale v té presnosti 1024, tak jsme zapsali i neco navic, co nolezelo k datum a jestli ty data nahodou nekonci na 512 a u souboru byl nastaven cluster size = 512, tak jsme se súboru kecli cely ten zbyle cluster 512B a u .Net Framework 3.5 to skoncilo chybou 136 - invalid data

                using (FileStream fileStreamHere = new FileStream(filePath, (appendToFile ? FileMode.Append : FileMode.Create), FileAccess.Write, FileShare.None, buffSize, false))
                {
                    fileStreamHere.Write(data, 0, len);
                }
            }
        }

        /// <summary>
        /// Starts an overlapped write of the stream's first Length bytes to filePath and returns
        /// without waiting. With doActions true, the given list becomes the callback's list and
        /// gets the file close added. With doActions false, the callback gets a fresh list that
        /// closes the file and then sets a manual-reset event, while the given list gets a wait on
        /// that event and its disposal, so whoever runs the given list later blocks until this file
        /// is closed.
        /// </summary>
        private void MemoryStreamToFileAsync(string filePath, bool appendToFile, MemoryStream ms, ActionList actions, bool doActions)
        {
            if (ms != null)
            {
                byte[] data = ms.GetBuffer();
                int len = (int)ms.Length;
                // Example: len 300 gives a buffer of 1024, len 2048 gives 3072, and any len from
                // 3072 up gives the 4096 cap.
                int buffSize = Math.Min(((len / 1024) + 1) * 1024, 4096);    //zvetsujeme o 1024 resp jednu celou page
                //tady byla chyba v tom, ze se do souboru zapisoval celý bufer (data.Length), ale v té presnosti 1024, tak jsme zapsali i neco navic, co nolezelo k datum a jestli ty data nahodou nekonci na 512 a u souboru byl nastaven cluster size = 512, tak jsme se súboru kecli cely ten zbyle cluster 512B a u .Net Framework 3.5 to skoncilo chybou 136 - invalid data

                FileStream fileStreamHere = null;
                // The list's state is recorded so that the catch can remove every action this call
                // added if opening the file or BeginWrite throws.
                int actualStateToRollback = actions.GetActualStateToRollback();
                try
                {
                    // The last argument opens the file for asynchronous I/O, which BeginWrite
                    // uses; FileMode.Create truncates an existing file.
                    fileStreamHere = new FileStream(filePath, (appendToFile ? FileMode.Append : FileMode.Create), FileAccess.Write, FileShare.None, buffSize, true);

                    ActionList actionsHere;
                    if (doActions == true)
                    {
                        actionsHere = actions;
                    }
                    else
                    {
                        actionsHere = new ActionList();

                        EventWaitHandle wHlock = new EventWaitHandle(false, EventResetMode.ManualReset);
                        // Added in this order, so that last-in-first-out execution waits on the
                        // event before disposing it.
                        actions.Add(() => { wHlock.Dispose(); });
                        actions.Add(() => { wHlock.WaitOne(); });
                        actionsHere.Add(() => { wHlock.Set(); });
                    }
                    actionsHere.Add(() =>
                    {
                        // Close the file
                        fileStreamHere.Close();
                    });

                    // StreamAsyncActions carries the stream and the list to
                    // MemoryStreamToFileAsyncCallback; the close action was added last, so it runs
                    // first there.
                    IAsyncResult res = fileStreamHere.BeginWrite(data, 0, len, new AsyncCallback(MemoryStreamToFileAsyncCallback), new StreamAsyncActions(fileStreamHere, actionsHere));
                }
                catch
                {
                    //remove actions added here
                    actions.RollbackToState(actualStateToRollback);

                    if (fileStreamHere != null)
                        fileStreamHere.Close();

                    throw;
                }
            }
        }

        /// <summary>
        /// Completion callback for the BeginWrite above. EndWrite finishes the write, and the
        /// finally runs the attached actions last-in-first-out even when EndWrite throws. Any
        /// exception from either is caught here, so none leaves the callback thread.
        /// </summary>
        public void MemoryStreamToFileAsyncCallback(IAsyncResult result)
        {
            try
            {
                if (result != null && result.AsyncState is StreamAsyncActions)
                {
                    StreamAsyncActions data = (StreamAsyncActions)result.AsyncState;

                    try
                    {
                        data.Stream.EndWrite(result);
                    }
                    finally
                    {
                        data.ActionList.DoActionsLiFo();
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Performs exactly what SaveData does, so DataUpdated stays false in the result.
        /// </summary>
        public ActionDataOutput UpdateData(CacheItemDiskStrip item, ref int timeout, CacheTracer tracer, ActionList actions)
        {
            return SaveData(item, ref timeout, tracer, actions);
        }


        /// <summary>
        /// Result flags from SaveData: DataInMemory or DataOnDisk tells where the value went, and
        /// DataSaved is set together with either one; the shown code gives DataUpdated only its
        /// initial false.
        /// </summary>
        public class ActionDataOutput
        {
            public ActionDataOutput()
            {
                DataOnDisk = false;
                DataInMemory = false;
                DataSaved = false;
                DataUpdated = false;
            }

            private bool _dataOnDisk;
            private bool _dataInMemory;
            private bool _dataSaved;
            private bool _dataUpdated;
            public bool DataOnDisk
            {
                get
                {
                    return _dataOnDisk;
                }
                set
                {
                    _dataOnDisk = value;
                }
            }
            public bool DataInMemory
            {
                get
                {
                    return _dataInMemory;
                }
                set
                {
                    _dataInMemory = value;
                }
            }
            public bool DataSaved
            {
                get
                {
                    return _dataSaved;
                }
                set
                {
                    _dataSaved = value;
                }
            }
            public bool DataUpdated
            {
                get
                {
                    return _dataUpdated;
                }
                set
                {
                    _dataUpdated = value;
                }
            }
        }
    }
}
