using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml;

using Quaretix.InShop.Misc.Profiling;

namespace Quaretix.InShop.BusinessLayer.BusinessConfig
{
	/// <summary>
	/// Třída popisující business objekt/tabulku
	/// </summary>
	public class BusinessObjectConfig : ObjectBaseConfig
	{
		/// <summary>
		/// Kolekce vazeb vlastností na sloupce DB tabule
		/// </summary>
		private List<MappedColumn> _MappedColumns = new List<MappedColumn>();
		/// <summary>
		/// sekundární indexace na vlastnosti pro rychjlé hledání
		/// </summary>
		private Hashtable _properties = new Hashtable();
		/// <summary>
		/// Zdrojová DB tabella
		/// </summary>
		private string _SqlTable = String.Empty;
		/// <summary>
		/// Kolekce speciální procedur pro tento BO
		/// </summary>
		private List<SimpleProcedure> _Procedures = new List<SimpleProcedure>();
		/// <summary>
		/// Předocteszaložená vlastnost Identity.
		/// </summary>
		private MappedColumn _identityColumn = null;
		/// <summary>
		/// Identifikátor záznamu.
		/// </summary>
		private string _identityNameLower = null;
		/// <summary>
		/// Vlastnost s identifikátorem rodičovského záznamu ve stromové struktuře.
		/// </summary>
		private MappedColumn _treeParentColumn = null;
		/// <summary>
		/// Hodnota True pokud b.o obsahuje cizi klíče.
		/// </summary>
        private bool? _hasForeignKeys = null;
        /// <summary>
        /// This cache and _hasForeignKeys are filled on the first read and never reset, so columns
        /// changed afterwards do not update the answer.
        /// </summary>
        private bool? _isUpdateable = null;

        /// <summary>
        /// Cached on the first read of UsesDataEncryption. It is true when any column is marked
        /// PERSONALDATA.
        /// </summary>
        private bool? _usesDataEncryption = null;

        private EnumDataProtection _DataProtection = EnumDataProtection.NONE;
		/// <summary>
		/// Default constructor
		/// </summary>
		/// <param name="Config">Obsahující kolekce b.o.</param>
		public BusinessObjectConfig(BusinessLayerConfig Config)
		{
			// This constructor leaves the property index empty, so FindColumn and
			// FindLowercaseColumn return null until columns are indexed.
			this._Config = Config;
		}
		
		/// <summary>
		/// Konstruktor obsahující XML textovou specifikace b.o.
		/// </summary>
		/// <param name="Config">kolekce b.o.</param>
		/// <param name="node">XML node b.o. popisující vazbu na tabulka a jeho chování</param>
		internal BusinessObjectConfig(BusinessLayerConfig Config, XmlNode node)
		{
			this._Config = Config; 
            // Mapped columns must be loaded before the loop below builds the property index from
            // them.
            BusinessLayerConfig.LoadFromNode(this, node);

            for (int ii = 0; ii < this._MappedColumns.Count; ii++)
			{
				// The index maps the lowercased property name to its position in _MappedColumns.
				// If two columns share a property name, the later position wins. The index is
				// built only here, so columns added later through MappedColumns, or a list swapped
				// in through the setter, are not found by FindColumn until they are indexed again.
				this._properties[this._MappedColumns[ii].LProperty] = ii;
			}
		}
		
		/// <summary>
		/// Kolekce vazeb vlastností na sloupce DB tabule
		/// </summary>
		public List<MappedColumn> MappedColumns
		{
			get
			{
				return this._MappedColumns;
			}
			set
			{
				this._MappedColumns = value;
			}
		}

		/// <summary>
		/// Zdrojová DB tabella
		/// </summary>
		public string SqlTable
		{
			get
			{
				return this._SqlTable;
			}
			set
			{
				this._SqlTable = value;
			}
		}

		/// <summary>
		/// Kolekce speciálních procedur tohoto b.o.
		/// </summary>
		public List<SimpleProcedure> Procedures
		{
			get
			{
				return this._Procedures;
			}
			set
			{
				this._Procedures = value;
			}
		}

		/// <summary>
		/// Vytvoření a uložení nové specilaní procedury
		/// </summary>
		/// <returns>Vytvořený konfigurace specilaní procedury</returns>
		public SimpleProcedure AddNewSimpleProcedure()
		{
			SimpleProcedure proc = new SimpleProcedure();
			this.Procedures.Add(proc);
			return proc;
		}
		
		/// <summary>
		/// Vrací konfigurační záznam procedury podle typu
		/// </summary>
		/// <param name="Type">Typ procedury</param>
		/// <returns></returns>
		public SimpleProcedure FindProcedureByType(string Type)
		{
			using (IDisposable p = Profiler.Profile(this))
			{
			    foreach (SimpleProcedure p2 in this.Procedures)
			    {
				    // The match ignores case. When several procedures share a type, the first one
				    // added wins.
				    if (String.Compare(p2.Type, Type, true) == 0)
					    return p2;
			    }
			    return null;
			}
		}
		
		/// <summary>
		/// Zjištění vlastnosti, která je identifikátorem záznamu
		/// </summary>
		/// <returns></returns>
		public string GetIdentityName()
		{
			using (IDisposable p = Profiler.Profile(this, "GetIdentityName", null))
			{
			    MappedColumn c = this.GetIdentity();
			    if (c != null)
				    return c.Name;
			    else
				    return String.Empty;
			}
		}
		
		/// <summary>
		/// Vrací narozdíl od GetIdentityName název GUIDu.
		/// </summary>
		/// <returns>Název sloupce s Identity jako GUIDem. Pokud není definován nic nevrací.</returns>		
		public string GetGuidColumnName()
		{
			using (IDisposable p = Profiler.Profile(this, "GetGuidColumnName", null))
			{
				foreach (MappedColumn c in this._MappedColumns)
				{
					// Returns the first column marked IsGuid, whether or not it is also the
					// identity column. An empty string means none is marked.
					if (c.IsGuid)
						return c.Name;
				}
				return String.Empty;
			}
		}

		/// <summary>
		/// Vlastnost s Identity
		/// </summary>
		/// <returns></returns>
		public string GetIdentityNameLower()
		{
			using (IDisposable p = Profiler.Profile(this))
			{
			    // An empty cached name counts as "not yet computed". A business object without an
			    // identity column therefore scans the columns again on every call.
			    if (String.IsNullOrEmpty(this._identityNameLower))
			    {
				    MappedColumn c = this.GetIdentity();
				    if (c != null)
					    this._identityNameLower = c.LName;
				    else
					    this._identityNameLower = String.Empty;
			    }
			    return this._identityNameLower;
			}
		}
		
		/// <summary>
		/// True = je zadoucí, pokud třída s Businnes logikou obsahuje property PK.
		/// </summary>
		/// <param name="name">Název PK</param>
		/// <returns>True = je zadoucí, pokud třída s Businnes logikou obsahuje property PK.</returns>
		public bool AsspocPropertyIsPrimaryKey(string name)
		{
			for (int i = 0; i < this.MappedColumns.Count; i++)
			{
				// Both sides are lowercased, so a null AssocPropertyByForeignKey or a null name
				// throws instead of giving false. Only the first matching column decides the
				// result.
				if (this.MappedColumns[i].AssocPropertyByForeignKey.ToLower() == name.ToLower())
				{
					return this.MappedColumns[i].IsPrimaryKey;
				}
			}
			return false;
		}

		/// <summary>
		/// Konfigurace vlastnosti a zdrojového sloupce, která je identifikátorem záznamu
		/// </summary>
		/// <returns></returns>
		public MappedColumn GetIdentity()
		{
			using (IDisposable p = Profiler.Profile(this))
			{
			    // The first column with IsIdentity is cached and returned on later calls. Changes
			    // to MappedColumns after that are not seen. A null result is not cached, so the
			    // scan repeats.
			    if (this._identityColumn != null)
				    return this._identityColumn;
			    foreach (MappedColumn c in this._MappedColumns)
				    if (c.IsIdentity)
					    return (this._identityColumn = c);
			    return null;
			}
		}

		/// <summary>
		/// Konfigurace vlastností a zdrojových sloupců, které urcují PrimaryKey, je podporovaný více sloupcový PrimaryKey.
		/// </summary>
		/// <returns></returns>
		public MappedColumn[] GetPrimaryKeys()
		{
    		ArrayList tmp = new ArrayList();

			foreach (MappedColumn c in this.MappedColumns)
				if (c.IsPrimaryKey)
					tmp.Add(c);
			return (MappedColumn[]) tmp.ToArray(typeof(MappedColumn));
		}

		/// <summary>
		/// Zjištění vlastnosti, která slouží jako identifikátor rodicovského záznamu ve stromové struktuře dat
		/// </summary>
		/// <returns>Objekt mapované vlastnosti a sloupce nebo null</returns>
		public MappedColumn GetTreeParent()
		{
			// The same caching applies here: the first tree-parent column found is kept, and "not
			// found" is looked up again each time.
			if (this._treeParentColumn != null)
                return _treeParentColumn;
			foreach (MappedColumn c in this._MappedColumns)
				if (c.IsTreeParent)
                    return (this._treeParentColumn = c);
			return null;
		}
		
		/// <summary>
		/// Nalezení vlastnosti podle názvu
		/// </summary>
		/// <param name="Property">Název hledano vlastnosti</param>
		/// <returns>Konfigurace nalezéné vlastnosti nebo null</returns>
		public MappedColumn FindColumnByAssocProperty(string Property)
		{
			foreach (MappedColumn c in this._MappedColumns)
				if (String.Compare(c.AssocPropertyByForeignKey, Property, true) == 0)
					return c;

			return null;
		}
		
		/// <summary>
		/// Nalezení mapped column dle SqlName
		/// </summary>
		/// <param name="SqlName">SqlName</param>
		/// <returns>Konfigurace nalezéné vlastnosti nebo null</returns>
		public MappedColumn FindColumnBySqlName(string SqlName)
		{		
			using (IDisposable p = Profiler.Profile(this))
			{
			    foreach (MappedColumn c in this._MappedColumns)
				    if (String.Compare(c.Name, SqlName, true) == 0)
					    return c;
			    return null;
			}
		}

		/// <summary>
		/// Vyhledání sloupce podle názvu vlastnosti
		/// </summary>
		/// <param name="Property">Název vlastnosti</param>
		/// <returns>Konfigurace mapované vlastnosti nebo null</returns>
		public MappedColumn FindColumn(string Property)
		{
			// A null Property throws here. The index keys are lowercase, so the lookup ignores
			// case.
			string LowerProperty = Property.ToLower();
			return this.FindLowercaseColumn(LowerProperty);
		}
		
		/// <summary>
		/// Vyhledání sloupce podle sekundárního indexu vlastnosti
		/// </summary>
		/// <param name="LowercaseProperty">Název vlastnosti malými písmeny</param>
		/// <returns>Konfigurace mapované vlastnosti nebo null</returns>
		public MappedColumn FindLowercaseColumn(string LowercaseProperty)
		{
			using (IDisposable p = Profiler.Profile(this))
			{
			    string LowerProperty = LowercaseProperty;
			    object o2 = this._properties[LowerProperty];
			    if (o2 == null)
				    return null;
				
			    // The stored value is a list position. If the list was replaced or reordered after
			    // construction, this can return a different column or go out of range.
			    return this.MappedColumns[(int) o2];
			}
		}

		/// <summary>
		/// Nalezení mapované vlastnosti podle assoc property (= target property).
		/// </summary>
		/// <param name="targetProperty">Assoc property</param>
		public MappedColumn FindMappedColumnByAssocProperty(string targetProperty)
		{			
			foreach (MappedColumn c in this.MappedColumns)
			{
				if (c.AssocPropertyByForeignKey.ToLower() == targetProperty.ToLower())
					return c;
			}
				
			return null;
		}
		
		/// <summary>
		/// Hodnota True pokud b.o obsahuje cizi klíče.
		/// </summary>
		public bool HasForeignKeys
		{
		    get 
		    {
				if (this._hasForeignKeys.HasValue)
					return this._hasForeignKeys.Value;
				else
				{
					this._hasForeignKeys = false;
					foreach (MappedColumn c in this.MappedColumns)
					{
						if (c.IsForeignKey)
						{
							this._hasForeignKeys = true;
							break;
						}
					}
				    return this._hasForeignKeys.Value;
			    }					
            }
        }
        
        /// <summary>
        /// true pokud b.o. má nějakou mapovanou column s updateEnabled=true, jinak false.
        /// </summary>
        public bool IsUpdateable
        {
			get
			{
				if (this._isUpdateable.HasValue)
					return this._isUpdateable.Value;
				else
				{
					this._isUpdateable = false;
					foreach (MappedColumn c in this.MappedColumns)
					{
						if (c.UpdateEnabled)
						{
							this._isUpdateable = true;
							break;
						}
					}
					return this._isUpdateable.Value;
				}
			}
        }

        public bool UsesDataEncryption
        {
			get
			{
				if (this._usesDataEncryption.HasValue)
					return this._usesDataEncryption.Value;
				else
				{
					this._usesDataEncryption = this.getUsesDataEncryption();
					return this._usesDataEncryption.Value;
				}
			}
        }

        /// <summary>
        /// Vráti ochranu dat pre BO 
        /// </summary>
        public EnumDataProtection Protection
        {
            get
            {
    		    return this._DataProtection;
            }
    	    set
            {
                this._DataProtection = value;
            }
        }

        /// <summary>
        /// Vráti true, ak objekt chráni nejaké dáta
        /// </summary>
        public bool IsDataProtection
        {
            get 
            {
                // Protection is true either when the object itself has a protection level or when
                // any of its columns holds personal data.
                return this.Protection != EnumDataProtection.NONE || this.UsesDataEncryption;
            }
        }

        /// <summary>
        /// True pokud b.o. má nějakou mapovanou column s osobními daty, jinak false.
        /// </summary>
        private bool getUsesDataEncryption()
        {
            foreach (MappedColumn c in this.MappedColumns)
            {
                if (c.Protection == EnumDataProtection.PERSONALDATA)
                {
                    return true;
                }
            }
            return false;
        }
    }
	
	/// <summary>
	/// Třída popisující konfiguraci specialní procedury
	/// </summary>
	public class SimpleProcedure
	{
		/// <summary>
		/// Typ procedury
		/// </summary>
		private string _Type = String.Empty;
		/// <summary>
		/// Název procedury v DB
		/// </summary>
		private string _SqlName = String.Empty;
        /// <summary>
        /// Kolekce tabulek procedury (tabulka, INSERTED, DELETED)
        /// </summary>
        private MappedTableList _MappedTables = new MappedTableList();
        /// <summary>
        /// Ochrana dat.
        /// </summary>
        private EnumDataProtection _Protection = EnumDataProtection.NONE;

		/// <summary>
		/// Default konstruktor
		/// </summary>
		public SimpleProcedure()
		{
		}
		
		/// <summary>
		/// Konstruktor obsahující XML textovou specifikace této procedury
		/// </summary>
		/// <param name="Node">XML node obsahující definici</param>
		public SimpleProcedure(XmlNode Node)
		{
            BusinessLayerConfig.LoadFromNode(this, Node);
            // The table list takes the procedure name as its query name, so SqlName must already
            // be loaded from the node at this point.
            this.MappedTables.QueryName = this.SqlName;
        }
		
		/// <summary>
		/// Typ procedury
		/// </summary>
		public string Type
		{
			get
			{
				return this._Type;
			}
			set
			{
				this._Type = value;
			}
		}

		/// <summary>
		/// Název procedury v DB
		/// </summary>
		public string SqlName
		{
			get
			{
				return this._SqlName;
			}
			set
			{
				this._SqlName = value;
			}
		}
		
		/// <summary>
		/// Kolecke tabulek procedury a jejich mapovy (INSERTED, DELETED, tabulka)
		/// </summary>
		public MappedTableList MappedTables
		{
			get
			{
				return this._MappedTables;
			}
		}
		
		/// <summary>
		/// Vytvoření a uložení konfigurace pro spec. proceduru
		/// </summary>
		/// <returns>Vytvořena konfigurace</returns>
		public MappedTable AddNewMappedTable()
		{
			MappedTable mt = new MappedTable();
			this._MappedTables.Add(mt);
            // The query name is set again on each add, so the list picks up a SqlName that was
            // assigned after construction.
            this._MappedTables.QueryName = this._SqlName;
            return mt;
		}

        /// <summary>
        /// Druh ochrany dat
        /// </summary>
        public EnumDataProtection Protection
        {
            get
            {
    		    return this._Protection;
            }
    	    set
            {
                this._Protection = value;
            }
        }

        /// <summary>
        /// Hodnota true pokud je ochrana dat aktivována
        /// </summary>
        public bool UsesDataEncryption
        {
            get
            {
                // Any level other than NONE counts as encryption here, while the business object
                // checks its columns only for PERSONALDATA.
                return this.Protection != EnumDataProtection.NONE;
            }
        }
    }
} 
