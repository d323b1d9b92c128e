/*
 * Maps one table column to an object property and carries the flags that shape SQL generation,
 * such as key, identity, protection, required and optional. Lower-case copies of the column and
 * property names are cached, and the setters keep them in step so callers get lower-case names
 * without converting again.
 */
using System;
namespace Quaretix.InShop.BusinessLayer.BusinessConfig
{
	public class MappedColumn
	{

		bool _IsTreeParent = false;
		public bool IsTreeParent
		{
			get { return _IsTreeParent; }
			set { _IsTreeParent = value; }
		}


		/// <summary>
		/// Lower-case cache of Name: the Name setter refreshes it, and otherwise the getter fills
		/// it on first use.
		/// </summary>
		string _lName = null;
		public string LName
		{
			get 
			{
				if (_lName == null) _lName = _Name.ToLower();
				return _lName; 
			}
		}
		string _Name;
		public string Name
		{
			get { return _Name; }
			set 
			{
				_Name = value;
				if (_Name != null) _lName = _Name.ToLower();
				else _lName = null;
			}
		}

		private bool _IsNText = false;
		public bool IsNText
		{
			get { return _IsNText; }
			set { _IsNText = value; }
		}


		/// <summary>
		/// Property starts empty rather than null, so LProperty can lower-case it before any value
		/// is set.
		/// </summary>
		string _Property = String.Empty;
		string _lProperty = null;
		public string Property
		{
			get { return _Property; }
			set 
			{
				_Property = value;
				_lProperty = null;
				if (_Property != null) _lProperty = _Property.ToLower();
			}
		}


		bool _IsPrimaryKey = false;
		public bool IsPrimaryKey
		{
			get { return _IsPrimaryKey; }
			set { _IsPrimaryKey = value; }
		}

		private string _AssociateTable;
		public string AssociateTable
		{
			get { return _AssociateTable; }
			set { _AssociateTable = value; }
		}

		private bool _UpdateEnabled;
		public bool UpdateEnabled
		{
			get { return _UpdateEnabled; }
			set { _UpdateEnabled = value; }
		}
	
		/// <summary>
		/// By default a column can be inserted but not updated, because UpdateEnabled keeps the
		/// bool default of false.
		/// </summary>
		private bool _InsertEnabled = true;
		public bool InsertEnabled
		{
			get { return _InsertEnabled; }
			set { _InsertEnabled = value; }
		}
	
		/// <summary>
		/// PERSONALDATA makes SelectedTable.GenerateFields add a decrypted companion column next to
		/// this one.
		/// </summary>
		EnumDataProtection _Protection = EnumDataProtection.NONE;
		public EnumDataProtection Protection
		{
			get { return _Protection; }
			set {_Protection = value;}
		}

		private bool _IsForeignKey = false;
		public bool IsForeignKey
		{
			get { return _IsForeignKey; }
			set { _IsForeignKey = value; }
		}

		private bool _IsIdentity;
		public bool IsIdentity
		{
			get { return _IsIdentity; }
			set { _IsIdentity = value; }
		}
	
		private bool _IsGuid = false;
		public bool IsGuid
		{
			get { return _IsGuid; }
			set { _IsGuid = value; }
		}

		private string _AssocPropertyByForeignKey;
		public string AssocPropertyByForeignKey
		{
			get { return _AssocPropertyByForeignKey; }
			set { _AssocPropertyByForeignKey = value; }
		}
	
		
		private string _AssocPropertyType;
		public string AssocPropertyType
		{
			get { return _AssocPropertyType; }
			set { _AssocPropertyType = value; }
		}



		private bool _MutualReference = false;

		public bool MutualReference
		{
			get { return _MutualReference; }
			set { _MutualReference = value; }
		}

		/// <summary>
		/// Optional columns are always left out of generated field lists; non-required columns are
		/// left out only when a short field list is asked for.
		/// </summary>
		private bool _IsOptional = false;
		public bool IsOptional
		{
			get { return _IsOptional; }
			set { _IsOptional = value; }
		}

		private bool _Required = true;
		public bool Required
		{
			get { return _Required; }
			set { _Required = value; }
		}


		public MappedColumn()
		{}
		public MappedColumn(System.Xml.XmlNode node)
		{
			BusinessLayerConfig.LoadFromNode(this, node);
		}


		public string LProperty
		{
			get
			{
				if (_lProperty == null) _lProperty = _Property.ToLower();
				return _lProperty;
			}
		}


		bool _nullable = false;

		public bool IsNullableKey
		{
			get { return _nullable; }
			set { _nullable = value; }
		}
        private string _AssocPropertyISObjectType;
        public string AssocPropertyISObjectType
        {
            get { return _AssocPropertyISObjectType; }
            set { _AssocPropertyISObjectType = value; }
        }
	}
}
