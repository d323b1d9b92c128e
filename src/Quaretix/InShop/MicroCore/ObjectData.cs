using System;
using System.Collections;
using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.BusinessLayer.BusinessConfig;

namespace Quaretix.InShop.MicroCore
{
	/// <summary>
	/// Contains data and other info returned from db as the result of executing store procedure
	/// </summary>
	public class ObjectData : ArrayList // must be arraylist to support clone of the instance
	{
		#region properties
		/// <summary>
		/// Table properties the source of data
		/// </summary>
		public MappedTableList Tables = new MappedTableList();

		/// <summary>
		/// column mapping that was used to load current data
		/// </summary>
        public Hashtable ColumnMapping = new Hashtable();

		/// <summary>
		/// Language of loaded data
		/// </summary>
		public int IDLanguage = -1;

        /// <summary>
        /// wheter only short data xml should be used when loading the
        /// persistence into the object
        /// </summary>
        public bool OnlyShortData = false;

		#endregion

		/// <summary>
		/// Class constructor
		/// </summary>
        public ObjectData() : this(0) { }




		/// <summary>
		/// Class constructor
		/// </summary>
		/// <param name="Capacity">Capacity of the arrax list (ObjectData)</param>
        public ObjectData(int Capacity)
            :
            base(Capacity)
        {
        }

		/// <summary>
		/// Finds and returns mapped table for specified property
		/// </summary>
		/// <param name="Property">Property to which the mapped table should point</param>
		/// <returns>Returns MappedTable if successful</returns>
		public MappedTable FindTable(string Property) 
		{
			// An empty string and "this" both mean the main table. The first lookup is cached in
			// Tables.ThisTable, and a null result is cached as well.
			bool isThis = false;

			if (Property == string.Empty || Property == "this")
			{
				if (Tables.ThisTable != null)
                    return Tables.ThisTable;
				isThis = true;
			}

			// Table lookup keys are lower case.
			string p = Property.ToLower();

			MappedTable t = Tables.get(p);
			// When no table is registered under the empty name, the table registered as "this" is
			// used.
			if (t == null && p == string.Empty)
				t = Tables.get("this");
			if (isThis)
				Tables.ThisTable = t;
			return t;
		}

		/// <summary>
		/// Converts all table properties to string - for debugging
		/// </summary>
		/// <returns>tables names delimited by commas</returns>
		public string TablesToStr()
		{
			// The result ends with a trailing comma, and an empty list gives an empty string.
			string res = string.Empty;
			for (int i=0;i<Tables.Count;i++)
				res += Tables[i].Property + ",";
			return res;
		}


		/// <summary>
		/// Converts all column properties to string - for debugging
		/// </summary>
		/// <returns>columns names delimited by commas</returns>
		public string ColumnsToStr()
		{

			string res = string.Empty;
            foreach (object key in ColumnMapping.Keys)
				res += key.ToString() + ",";
			return res;
		}


		/// <summary>
		/// Finds the first mapped table prefix of which suits selected prefix
		/// </summary>
		/// <param name="Prefix">prefix to find</param>
		/// <returns>property or empty string if no table with selected prefix was found</returns>
		public string FindPropertyByPrefix(string Prefix)
		{
			for (int i=0;i<Tables.Count;i++)
			{
				// The match ignores case, and the first table that matches wins.
				if (Tables[i].Prefix.ToLower().CompareTo(Prefix.ToLower())==0)
					return Tables[i].Property;
			}
			return string.Empty;
		}

        string __queryConfigName = null;
        public string QueryConfigName { get => __queryConfigName; set => __queryConfigName = value; }

        bool __isLoadedFromCache = false;
        /// <summary>
        /// Serves wheter the object was loaded from the DB or the cache
        /// </summary>
	    public bool IsLoadedFromCache { get => __isLoadedFromCache; set => __isLoadedFromCache = value; }

        DateTime __loadedFromDBTime;
        /// <summary>
        /// Time when the object was loaded from database
        /// </summary>
        public DateTime LoadedFromDBTime { get => __loadedFromDBTime; set => __loadedFromDBTime = value; }
	}	
}
