/*
 * Holds BaseData rows in an ArrayList, together with a map from column name to integer index and
 * some metadata: query text, load time, level and read-all flag. It persists them in two ways. The
 * serialization constructor and GetObjectData store each cell under a "Value_row_col" key and
 * store the map as two semicolon-joined strings. SaveToStream writes a compact binary form in
 * which every cell carries a one-byte type tag, plus an index stream of 32-bit row offsets. The
 * stream constructors read that form back, either whole or only a range of rows found through the
 * index. DataListCachePartData is a small snapshot of row count and load time, returned by
 * SavePartDataToMemory.
 */
using System;
using System.Collections;
using System.Text;
using System.IO;
using Quaretix.InShop.Misc.Cache;

namespace Quaretix.InShop.MicroCore
{
    /// <summary>
    /// Informations about one part of data saved in memory
    /// </summary>
    public class DataListCachePartData
    {
        private Int32 _Count;
        /// <summary>
        /// Both values are fixed here; the setters are private, so a snapshot never changes after
        /// construction.
        /// </summary>
        public DataListCachePartData(Int32 count, DateTime dataLoadedFromDBTime)
        {
            Count = count;
            DataLoadedFromDBTime = dataLoadedFromDBTime;
        }

        /// <summary>
        /// Count of items in memory
        /// </summary>
        public Int32 Count
        {
            get { return _Count; }
            private set { _Count = value; }
        }

        private DateTime _DataLoadedFromDBTime;
        /// <summary>
        /// Time of last data loading from database
        /// </summary>
        public DateTime DataLoadedFromDBTime
        {
            get { return _DataLoadedFromDBTime; }
            private set { _DataLoadedFromDBTime = value; }
        }
    }

	/// <summary>
	/// Slots for rows that were never loaded are null, and both persistence paths keep them null,
	/// so a partly filled list round-trips with its gaps.
	/// </summary>
	[Serializable]
	public class DataList : System.Collections.ArrayList,IDiscCacheItemEx
	{
		/// <summary>
		/// The rows are BaseData.
		/// </summary>
		public new BaseData this[int index]
		{
			// Throws InvalidCastException if something other than BaseData was put in through
			// ArrayList's own members; a null slot returns null.
			get { return (BaseData)base[index]; }
			set { base[index] = value; }
		}

		private int _MaxLevel;
		public int MaxLevel {
			get {
				return _MaxLevel;
			}
			set {
				_MaxLevel = value;
			}
		}
		public Hashtable ColumnMapping {
			get {
				return _ColumnMapping;
			}
			set {
				_ColumnMapping = value;
			}
		}
		public bool ReadAll {
			get {
				// Returns the stored flag.
				return _ReadAll;
			}
			set {
				_ReadAll = value;
			}
		}
		/// <summary>
		/// Resets the rows, the column map and ReadAll, but keeps MaxLevel, UsedQuery, IDLanguage
		/// and DataLoadedFromDBTime.
		/// </summary>
		public override void Clear()
		{
			base.Clear();
			_ColumnMapping = new Hashtable();
			_ReadAll = false;
		}
		
		private Hashtable _ColumnMapping = new Hashtable();
		private bool _ReadAll =false;
		/// <summary>
		/// Starts at -1 and is written by neither persistence path, so a restored list has -1
		/// again.
		/// </summary>
		public int IDLanguage=-1;

		private string _UsedQuery;
		public string UsedQuery
    	{
        	get { return _UsedQuery; }
        	set { _UsedQuery = value; }
    	}

		private DateTime _DataLoadedFromDBTime;
		public DateTime DataLoadedFromDBTime
		{
			get { return _DataLoadedFromDBTime; }
			set { _DataLoadedFromDBTime = value; }
		}

		public DataList() : base()
		{}

		/// <summary>
		/// Reading from memory, item by item
		/// </summary>
		/// <param name="info"></param>
		/// <param name="ctxt"></param>
		public DataList(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext ctxt)
		{
			int Count = (int)info.GetValue("Count", typeof(int));  
			bool _ReadAll = (bool)info.GetValue("ReadAll", typeof(bool));  
			UsedQuery = (string)info.GetValue("UsedQuery", typeof(string));  
			// Count null slots are added first so that each restored row can be stored at its own
			// index.
			this.AddRange(new BaseData[Count]);

			string cm = (string)info.GetValue("ColumnMapping", typeof(string));
			string cmValues = (string)info.GetValue("ColumnMappingValues", typeof(string));
			char[] separator = {';'};
			// RemoveEmptyEntries drops the empty piece after the trailing ';' that GetObjectData
			// appends; e.g. "Name;Price;" gives two keys and "0;1;" two values, paired by
			// position.
			string[] colkeys = cm.Split(separator, StringSplitOptions.RemoveEmptyEntries);
			string [] colvalues = cmValues.Split(separator, StringSplitOptions.RemoveEmptyEntries);
			for(int i = 0; i< colkeys.Length; i++)
				ColumnMapping.Add(colkeys[i], Convert.ToInt32(colvalues[i]));

			for(int i = 0; i < Count; i++)
			{
				// Each row is read for as many columns as the map has, so a row with more cells
				// than mapped columns loses the extra ones.
				BaseData bd = new BaseData(ColumnMapping.Count);	
				bool found = false;
				for(int j = 0; j < ColumnMapping.Count; j++)
				{
					try
					{
                        // Missing keys throw and are ignored, so the slot keeps its default; null
                        // rows in GetObjectData wrote no keys, and their slots stay null.
                        object v = info.GetValue("Value_" + i.ToString() + "_" + j.ToString(), typeof(object));
                        found = true;
                        if (v != null) bd.Data[j] = v;
					}
					catch(Exception) {}
				}
				// A row is stored only if at least one Value key existed for it, so rows written
				// as null stay null.
				if (found) this[i] = bd;  
			}  
		}

		public void GetObjectData(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
		{
			// MaxLevel and DataLoadedFromDBTime are not written in this form; only the binary
			// stream form carries them.
			info.AddValue("ReadAll",_ReadAll);
			int Count = this.Count;

			info.AddValue("Count", Count);  
			info.AddValue("UsedQuery",UsedQuery);

			// Null rows write no keys at all, which the reading constructor turns back into null
			// slots.
			for(int i = 0; i < Count; i++)
				if(this[i]!=null)
				{
					BaseData row = this[i];
					for(int j = 0; j < row.Data.Count; j++)
						info.AddValue("Value_" + i.ToString() + "_" + j.ToString(), row.Data[j]);  
				}
			StringBuilder colms = new StringBuilder();
			StringBuilder colmvalues = new StringBuilder();
			// Keys and values are appended in the same pass over the Hashtable, so their positions
			// line up when they are split again.
			foreach(string colname in ColumnMapping.Keys)
			{
				colms.Append(colname + ";");
				colmvalues.Append("" + ColumnMapping[colname] + ";");
			}
			info.AddValue("ColumnMapping", colms.ToString());  
			info.AddValue("ColumnMappingValues", colmvalues.ToString()); 
		}

		/// <summary>
        /// Save DataList to stream, including index that enable random access
        /// </summary>
        /// <param name="stream"></param>
        ///<param name="indexStream">Stream for index</param>
        ///<param name="startIndex">If not 0, only items from startIndex to startIndex + CountIndexes were saved, otherwise all were saved</param>
        ///<param name="countIndexes">If startIndex not 0, in startIndex and countIndexes are informations about saved fields</param>
		public void SaveToStream(System.IO.Stream stream, System.IO.Stream indexStream, out int startIndex, out Int32 countIndexes)
		{
            // Defaults for a list with no stored rows: startIndex -1 and countIndexes 0.
            startIndex = -1;
            countIndexes = 0;
			if(stream == null) throw new Exception("Stream instance is null!");

			BinaryWriter wr = new BinaryWriter(stream);

            BinaryWriter indexWr = new BinaryWriter(indexStream);

			// The header order here (ReadAll, MaxLevel, UsedQuery, load ticks, Count, mapping
			// flag, mapping) must match what both stream constructors read.
			wr.Write(_ReadAll);
			wr.Write(_MaxLevel);
			// A null query is replaced by an empty string in the property itself, because
			// BinaryWriter refuses to write a null string.
			if(UsedQuery == null)
				UsedQuery = string.Empty;
			wr.Write(UsedQuery);
			wr.Write(DataLoadedFromDBTime.Ticks);
			wr.Write(Count);
			// The flag reflects the full map, while the entries written below leave out
			// CONSTRAINT_ keys, so a map holding only those writes true followed by a count of 0.
			wr.Write(ColumnMapping.Count > 0);
			Hashtable cm = GetColumnMappingConstraintFree(this.ColumnMapping);
            wr.Write(cm.Count);
			foreach(string columnName in cm.Keys)
			{
				wr.Write(columnName);
				wr.Write((int)cm[columnName]);
			}

            Boolean runPartSave = false;

			for(int i = 0; i < Count; i++)
			{
                // Each row's start offset goes into the index stream as a 4-byte int, so row i's
                // entry sits at byte i*4 of the index; the partial constructor seeks there.
                indexWr.Write((int)stream.Position);
				if(this[i] != null)
				{
                    // Tracks the latest run of consecutive non-null rows: a null row ends the run,
                    // and the next non-null row restarts startIndex and countIndexes. For rows
                    // [null, A, B, null, C] the result is startIndex 4, countIndexes 1.
                    if (!runPartSave)
                    {
                        runPartSave = true;
                        startIndex = i;
                        countIndexes = 0;
                    }
                    countIndexes++;
					wr.Write(true);
					BaseData bd = this[i];
					WriteDataRow(wr, bd);
				}
				else
                {
                    runPartSave = false;
					wr.Write(false);
                }
			}
            // When every row is present the run covers the whole list, and both outputs become -1.
            if (startIndex == 0 && countIndexes == Count)
            {
                startIndex = -1;
                countIndexes = -1;
            }
		}

		/// <summary>
		/// Row layout: the cell count, then for each cell a type tag byte and its value, then the
		/// list's DataLoadedFromDBTime ticks; tags 1 to 13 must match ReadDataRow's cases.
		/// </summary>
		private void WriteDataRow(BinaryWriter wr, BaseData data)
		{			
			wr.Write(data.Data.Count);
			object value = null;
			for(int i = 0; i < data.Data.Count; i++)
			{
				value = data.Data[i];
				Type rowType = value.GetType();
				TypeCode code = TypeCode.Empty;
				code = Type.GetTypeCode(rowType);
				switch(code)
				{
					// Tag 0 carries no value bytes; ReadDataRow turns it back into DBNull.
					case TypeCode.DBNull:
                        wr.Write((byte) 0);
						break;
					case TypeCode.Boolean:
                        wr.Write((byte) 2);
                        wr.Write((Boolean) value);
						break;
					case TypeCode.Byte:
                        wr.Write((byte) 3);
                        wr.Write(Convert.ToByte(value));
						break;
					case TypeCode.Decimal:
                        wr.Write((byte)4);
                        wr.Write((decimal) value);
						break;
					case TypeCode.Double:
						wr.Write((byte)5);
						wr.Write((double) value);
						break;
					case TypeCode.Int16:
                        wr.Write((byte) 6);
                        wr.Write((Int16) value);
						break;
					case TypeCode.Int32:
						wr.Write((byte)7);
                        wr.Write((Int32) value);
						break;
					case TypeCode.Int64:
						wr.Write((byte)8);
                        wr.Write((Int64) value);
						break;
					case TypeCode.Single:
						wr.Write((byte)9);
						wr.Write((float) value);
						break;
					case TypeCode.String:
						wr.Write((byte)1);
						wr.Write((string) value);
						break;
					case TypeCode.UInt16:
						wr.Write((byte)10);
						wr.Write(Convert.ToUInt16(value));
						break;
					case TypeCode.UInt32:
						wr.Write((byte)11);
						wr.Write(Convert.ToUInt32(value));
						break;
					case TypeCode.UInt64:
						wr.Write((byte)12);
						wr.Write(Convert.ToUInt64(value));
						break;
					case TypeCode.DateTime:
						wr.Write((byte)13);
						wr.Write(((DateTime) value).Ticks);
						break;
					// Types without a tag of their own, such as Char, SByte or Guid, are written
					// as tag 0 and come back as DBNull.
					default:
						wr.Write((byte)0);
						break;
				}
			}
			// Every row gets the same list-level time, not a time of its own.
			wr.Write(DataLoadedFromDBTime.Ticks);

		}
        /// <summary>
        /// Return copy of given hashtable without itemst where KES is constraint
        /// </summary>
        /// <param name="ColMappings"></param>
        /// <returns></returns>
        private Hashtable GetColumnMappingConstraintFree(Hashtable ColMappings)
        {
            // Keys are cast to string, so the map must hold only string keys.
            Hashtable res = new Hashtable();
            foreach (DictionaryEntry entry in ColMappings)
                //start with CONSTRAINT_
                if (!((string)entry.Key).StartsWith("CONSTRAINT_"))
                    res.Add(entry.Key, entry.Value);
            return res;
        }

		/// <summary>
		/// Creates a new instance of the DataList class and read it up from stream
		/// </summary>
		/// <param name="stream">Stream mus should DataList be readed from</param>
		public DataList(System.IO.Stream stream) : base()
		{
			if(stream == null) throw new Exception("Stream instance is null!");
			BinaryReader rd = new BinaryReader(stream);
			
			_ReadAll = rd.ReadBoolean();
			_MaxLevel = rd.ReadInt32();
			UsedQuery = rd.ReadString();
			DataLoadedFromDBTime = new DateTime(rd.ReadInt64());
			int count = rd.ReadInt32();
			// Count null slots come first; rows are then assigned by index.
			this.AddRange(new BaseData[count]);
			// Without the mapping flag no rows are read, and the list stays all null.
			if(rd.ReadBoolean())
			{
				int mappCount = rd.ReadInt32();
				for(int i = 0; i < mappCount; i++)
					ColumnMapping.Add(rd.ReadString(), rd.ReadInt32());
				for(int i = 0; i < Count; i++)
				{
					// false marks a row that was null when it was saved.
					bool containsValue = rd.ReadBoolean();
					BaseData bd = null;							 
					try
					{
						if(containsValue)
						{
							bd = ReadDataRow(rd);
						}
					}
					catch(Exception ex)
					{						
						throw(ex);
					}
					if(containsValue) this[i] = bd;
				}
			}
		}

		/// <summary>
		/// Reads up a DataRow from a Stream
		/// </summary>
		/// <param name="br">source Stream</param>
		/// <returns>new BaseData instance</returns>
		private BaseData ReadDataRow(BinaryReader br)
		{
			// BaseData(count) followed by one Add(null) per cell builds the cell list an entry at
			// a time, before each tag decides that cell's value.
			int count = br.ReadInt32();
			BaseData bd = new BaseData(count);

			for(int i = 0; i < count; i++)
			{
				bd.Data.Add(null);
				byte code = br.ReadByte();
				// An unknown tag leaves the cell null and reads no value bytes.
				switch(code)
				{
					case 0:
						bd.Data[i] = DBNull.Value;
						break;
					case 1:
						bd.Data[i] = br.ReadString();
						break;
					case 2:
						bd.Data[i] = br.ReadBoolean();
						break;
					case 3:
						bd.Data[i] = br.ReadByte();
						break;
					case 4:
						bd.Data[i] = br.ReadDecimal();
						break;
					case 5:
						bd.Data[i] = br.ReadDouble();
						break;
					case 6:
						bd.Data[i] = br.ReadInt16();
						break;
					case 7:
						bd.Data[i] = br.ReadInt32();
						break;
					case 8:
						bd.Data[i] = br.ReadInt64();
						break;
					case 9:
						bd.Data[i] = br.ReadSingle();
						break;
					case 10:
						bd.Data[i] = br.ReadUInt16();
						break;
					case 11:
						bd.Data[i] = br.ReadUInt32();
						break;
					case 12:
						bd.Data[i] = br.ReadUInt64();
						break;
					case 13:
						bd.Data[i] = new DateTime(br.ReadInt64());
						break;
				}
			}
			DateTime loadedTime = new DateTime(br.ReadInt64());
			// Keeps the earliest row time that is not the default: with a list time of 10:00 and a
			// row time of 09:00 the list's time becomes 09:00, while a row time of
			// DateTime.MinValue is ignored.
			if (loadedTime > DateTime.MinValue && loadedTime < DataLoadedFromDBTime) DataLoadedFromDBTime = loadedTime;
			return bd;
		}

		#region IDiscCacheItemEx Members

		public bool SaveToMemoryAllowed()
		{
			// Only an empty list may be kept in memory as it is.
			return this.Count == 0;
		}

		public object CreateEmptyCopy(System.DateTime dateInserted)
		{
			// The copy keeps MaxLevel and takes the given insert time, but has no rows, column
			// map, query or ReadAll flag.
			DataList res = new DataList();
			res.DataLoadedFromDBTime = dateInserted;
			res._MaxLevel = _MaxLevel;
			return res;
		}


        /// <summary>
		/// Creates a new instance of the DataList class and read part of it up from stream
		/// </summary>
        /// <param name="stream">Stream must should DataList be readed from</param>
        /// <param name="indexStream">Stream must should indexes be readed from</param>
        /// <param name="fromIndex">Index of first read item</param>
		/// <param name="itemsCount">Read items from fromIndex to fromIndex+itemsCount</param>
        public DataList(System.IO.Stream stream, System.IO.Stream indexStream, Int32 fromIndex, Int32 itemsCount) : base()
        {
            // The header must still be read from the start of the stream before seeking to a row.
            if (stream == null) throw new Exception("Stream instance is null!");
            BinaryReader rd = new BinaryReader(stream);

            _ReadAll = rd.ReadBoolean();
            _MaxLevel = rd.ReadInt32();
            UsedQuery = rd.ReadString();
            DataLoadedFromDBTime = new DateTime(rd.ReadInt64());
            int count = rd.ReadInt32();
            this.AddRange(new BaseData[count]);
            if (rd.ReadBoolean())
            {
                int mappCount = rd.ReadInt32();
                for (int i = 0; i < mappCount; i++)
                    ColumnMapping.Add(rd.ReadString(), rd.ReadInt32());
                BinaryReader indexRd = new BinaryReader(indexStream);
                // Both streams must be seekable; for fromIndex 10 the index is read at byte 40,
                // and its value becomes the data stream's position.
                indexStream.Position = fromIndex * sizeof(Int32);
                stream.Position = indexRd.ReadInt32();

                // Reads rows from fromIndex up to, but not including, min(fromIndex + itemsCount,
                // Count); e.g. fromIndex 10, itemsCount 5 and Count 12 reads rows 10 and 11, and
                // every other slot stays null.
                for (int i = fromIndex; i < System.Math.Min(fromIndex + itemsCount, Count); i++)
                {
                    bool containsValue = rd.ReadBoolean();
                    BaseData bd = null;
                    try
                    {
                        if (containsValue)
                        {
                            bd = ReadDataRow(rd);
                        }
                    }
                    catch (Exception ex)
                    {
                        throw(ex);
                    }
                    if (containsValue) this[i] = bd;
                }
            }
        }

		public object SavePartDataToMemory()
		{
            // Holds only the current row count and load time, not the rows themselves.
            DataListCachePartData partData = new DataListCachePartData(Count, DataLoadedFromDBTime);
            return partData;
		}

		#endregion
	}
}
