/*
 * Holds a list of ObjectAttributes that also serves as a disc cache item, and has two stream
 * layouts. SaveToCache and LoadFromStream use a flat layout: the item count, the ReadAll flag,
 * then for each item a presence flag followed by the item's cached form. SaveToStream writes the
 * same layout and also writes each item's offset as a four-byte int to an index stream, which the
 * range constructor uses to seek to one item.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Quaretix.InShop.Misc.Cache;

namespace Quaretix.InShop.MicroCore
{
    public class ObjectAttributesList : ObjectAttributes, IDiscCacheItem
    {
        private List<ObjectAttributes> _items = new List<ObjectAttributes>();

        public ObjectAttributesList()
        { }

        #region IDiscCacheItem Members

        private DateTime _dateLoadedFromDB;
        public DateTime DataLoadedFromDBTime
        {
            get
            {
                return _dateLoadedFromDB;
            }
            set
            {
                _dateLoadedFromDB = value;
            }
        }

        #endregion

        public void Add(ObjectAttributes item)
        {
            this._items.Add(item);
        }

        public int Count
        {
            get { return _items.Count; }
        }

        public ObjectAttributes this[int index]
        {
            get { return _items[index]; }
        }

        /// <summary>
        /// Initialize the ObjectAttributesList from a Strem
        /// </summary>
        public ObjectAttributesList(Stream stream)
        {
            BinaryReader reader = new BinaryReader(stream);
            LoadFromStream(reader, stream);
        }

        /// <summary>
        /// Intialize the ObjectAttributesList from a stream
        /// </summary>
        /// <param name="stream">The stream from which the elements are read</param>
        /// <param name="indexStream">The stream that provides indexes to the stream for specific objects</param>
        /// <param name="fromIndex">The first attribute index to included</param>
        /// <param name="itemsCount">The number of attributes to read</param>
        public ObjectAttributesList(Stream stream, Stream indexStream, int fromIndex, int itemsCount)
        {
            BinaryReader reader = new BinaryReader(stream);
            int count = reader.ReadInt32();
            ReadAll = reader.ReadBoolean();
            BinaryReader indexReader = new BinaryReader(indexStream);

            // The header is read from the stream's current position first. Because each index
            // entry is four bytes and the index is read from position zero, entry fromIndex lies
            // at fromIndex * 4.
            indexStream.Position = fromIndex * 4;
            stream.Position = indexReader.ReadInt32();

            // Slots before fromIndex are filled with null so that indexes match the full list.
            // With fromIndex 3, itemsCount 2 and count 4, the list holds null, null, null and then
            // item 3, because the loop stops at Math.Min(5, 4).
            for (int i = 0; i < fromIndex; i++)
                this.Add(null);
            //read the requested number of items or to the end of the list if the limit is exceeded
            for (int i = fromIndex; i < Math.Min(fromIndex + itemsCount, count); i++)
            {
                bool isNull = !reader.ReadBoolean();
                if (!isNull)
                {
                    ObjectAttributes child = new ObjectAttributes();
                    child.LoadFromCache(stream);
                    this.Add(child);
                }
                else
                    this.Add(null);
            }
        }

        /// <summary>
        /// Write yourself into stream
        /// </summary>
        public void SaveToStream(Stream stream, Stream indexStream, out int startIndex, out int countIndexes)
        {
            // startIndex and countIndexes give the last run of consecutive non-null items, because
            // a null resets wasWritten. For A, null, B, C the result is 2 and 2. With no non-null
            // items it stays -1 and 0.
            startIndex = -1;
            countIndexes = 0;
            BinaryWriter writer = new BinaryWriter(stream);
            BinaryWriter indexWriter = new BinaryWriter(indexStream);
            writer.Write(this.Count);
            writer.Write(ReadAll);
            bool wasWritten = false;
            for (int i = 0; i < this.Count; i++)
            {
                // The offset is taken before the presence flag is written, so it points at the
                // flag that the range constructor reads first.
                if ( indexWriter != null ) indexWriter.Write((int)stream.Position);
                bool itemIsNotNull = (this[i] != null);
                writer.Write(itemIsNotNull);
                if (itemIsNotNull)
                {
                    if (!wasWritten)
                    {
                        wasWritten = true;
                        startIndex = i;
                        countIndexes = 0;
                    }
                    countIndexes++;
                    ObjectAttributes item = this[i];
                    item.SaveToCache(stream);

                }
                else
                {
                    wasWritten = false;
                }
            }
            // A single run that covers the whole list, such as three present items out of three,
            // is reported as -1 and -1.
            if(startIndex == 0 && countIndexes == this.Count )
            {
                startIndex = -1;
                countIndexes = -1;
            }
        }

        /// <summary>
        /// This layout carries only the items; the inherited attributes and children are neither
        /// written here nor read back by LoadFromStream.
        /// </summary>
        public override void SaveToCache(Stream stream)
        {
            BinaryWriter writer = new BinaryWriter(stream);
            writer.Write(this.Count);
            writer.Write(ReadAll);
            for (int i = 0; i < this.Count; i++)
            {
                bool itemIsNotNull = (this[i] != null);
                writer.Write(itemIsNotNull);
                if (itemIsNotNull)
                {
                    ObjectAttributes item = this[i];
                    item.SaveToCache(stream);
                }
            }
        }

        /// <summary>
        /// Items are appended to any the list already holds, and each present item is read as a
        /// plain ObjectAttributes through the shared reader.
        /// </summary>
        public override void LoadFromStream(BinaryReader reader, Stream stream)
        {
            int count = reader.ReadInt32();
            ReadAll = reader.ReadBoolean();
            for (int i = 0; i < count; i++)
            {
                bool isNull = !reader.ReadBoolean();
                if (!isNull)
                {
                    ObjectAttributes item = new ObjectAttributes();
                    item.LoadFromStream(reader, stream);
                    this.Add(item);
                }
                else
                    this.Add(null);
            }
        }

        #region IDiscCacheItem Members
        /// <summary>
        /// Returns a new empty list stamped with the given time; no items are copied and ReadAll
        /// stays false.
        /// </summary>
        public object CreateEmptyCopy(DateTime dateInserted)
        {
            ObjectAttributesList instance = new ObjectAttributesList();
            instance.DataLoadedFromDBTime = dateInserted;
            return instance;
        }

        public bool SaveToMemoryAllowed()
        {
            return this._items.Count == 0;
        }
        #endregion

        private bool _readAllFromDB = false;
        public bool ReadAll { get => _readAllFromDB; set => _readAllFromDB = value; }
    }
}
