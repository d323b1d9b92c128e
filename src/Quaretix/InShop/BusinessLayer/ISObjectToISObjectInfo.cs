/*
 * Links two ISObject records through a row that holds an info type, a guid, Code and Name, and
 * five generic slots each of int, double, date and text. The main constructor either loads the
 * existing row for the owner pair and info type or prepares a new row marked INSERTED. The other
 * constructors leave loading to the base class. Numeric fields use int.MinValue and dates use
 * DBEngine.DATETIME_NULL_VALUE to mean "no value". ISObjectToProductInfo treats the second owner
 * as a Product: it turns Product key values into their ISObject and reports the empty markers as
 * null through GetValue.
 */
using System;
using System.Reflection;

using Quaretix.InShop.DatabaseLayer;
using Quaretix.InShop.Misc.Exceptions;
using Quaretix.InShop.MicroCore;

namespace Quaretix.InShop.BusinessLayer
{
	public class ISObjectToISObjectInfo : BaseBusinessObject
	{
		#region Attributy objektu
		/// <summary>
		/// Plain field holder exposed to the base class through Attributes; IDRow doubles as the
		/// primary key via GetPrimaryKey and SetPrimaryKey.
		/// </summary>
		class ISObjectToISObjectInfoAttributes : BaseAttributes
		{
			#region BaseAttributes Members

			public override int GetPrimaryKey()
			{
				return IDRow;
			}
			public override void SetPrimaryKey(int Value)
			{
				IDRow = Value;
			}

			#endregion

			/// <summary>
			/// int.MinValue is the "no value" marker for every integer field, including the keys.
			/// </summary>
			public int IDRow = int.MinValue;
			public int IDISObject1 = int.MinValue;
			public int IDISObject2 = int.MinValue;
			public int InfoType = int.MinValue;
			/// <summary>
			/// Strings start empty rather than null, and GetValue passes them through unchanged.
			/// </summary>
			public string Guid = string.Empty;
			public int Int1 = int.MinValue;
			public int Int2 = int.MinValue;
			public int Int3 = int.MinValue;
			public int Int4 = int.MinValue;
			public int Int5 = int.MinValue;
			/// <summary>
			/// Doubles also start at int.MinValue (-2147483648.0), the same marker that
			/// ISObjectToProductInfo.GetValue turns into null.
			/// </summary>
			public double Num1 = int.MinValue;
			public double Num2 = int.MinValue;
			public double Num3 = int.MinValue;
			public double Num4 = int.MinValue;
			public double Num5 = int.MinValue;
			/// <summary>
			/// Dates start at the database layer's null date instead of DateTime.MinValue.
			/// </summary>
			public DateTime Date1 = DBEngine.DATETIME_NULL_VALUE;
			public DateTime Date2 = DBEngine.DATETIME_NULL_VALUE;
			public DateTime Date3 = DBEngine.DATETIME_NULL_VALUE;
			public DateTime Date4 = DBEngine.DATETIME_NULL_VALUE;
			public DateTime Date5 = DBEngine.DATETIME_NULL_VALUE;
			public string Code = string.Empty;
			public string Name = string.Empty;
			public string Text1 = string.Empty;
			public string Text2 = string.Empty;
			public string Text3 = string.Empty;
			public string Text4 = string.Empty;
			public string Text5 = string.Empty;
		}
		 private ISObjectToISObjectInfoAttributes _Attributes;
		 /// <summary>
		 /// CreateNew and every accessor dereference _Attributes, so they rely on this having run
		 /// first.
		 /// </summary>
		 protected override void CreateAttributes()
		 {
            _Attributes = new ISObjectToISObjectInfoAttributes();
		 }
		 protected override BaseAttributes Attributes
		 {
			 get
			 {
				 return _Attributes;
			 }
		 }
		#endregion

		#region Atributy objektu
		#endregion

		#region Metody objektu
		/// <summary>
		/// Cached owner objects. They are set only by CreateNew or the ISObject1/ISObject2 setters;
		/// otherwise the getters hand null plus the stored ID to GetPropertyValue.
		/// </summary>
		ISObject _ISObject1 = null;
		ISObject _ISObject2 = null;
		
		/// <summary>
		/// Throws ENullObject if either owner is null. If both owners have IDs, it looks up the row
		/// by them and the info type. A missing row becomes a new INSERTED object if creation is
		/// allowed; otherwise the EdbItmNotExists is caught and the object keeps its default
		/// attributes. If either owner still has int.MinValue as its ID, no lookup is made: the
		/// constructor creates a new row or throws EObjectNotInserted.
		/// </summary>
		public ISObjectToISObjectInfo(BusinessCore core, ISObject inOwner1, ISObject inOwner2, int infoType, string guid, bool CreateNewIfNotExists) : base(core)
		{
			if (inOwner1 == null || inOwner2 == null) throw new ENullObject();
			if(inOwner1.IDISObject != int.MinValue && inOwner2.IDISObject != int.MinValue)
			{
				string[] props = { "intIDISObject1, intIDISObject2, intInfoType" };
				// Lookup values in order: owner 1 ID, owner 2 ID, info type.
				object[] owners = { inOwner1.IDISObject, inOwner2.IDISObject, infoType };
				try
				{
					// Objekt muze existovat a pak se doplni nactenym objektem
					LoadByForeignKeys(props, owners);
				}
				catch (EdbItmNotExists)
				{
					// Pokud nebyl nalezen objekt pro tento clanek, vytvori se
					if(CreateNewIfNotExists)
						CreateNew(inOwner1,inOwner2, infoType, guid);
				}
			}
			else
			{
				// Pokud se nenasel a je povol vytvareni, pak se vytvori
				if(CreateNewIfNotExists)
					CreateNew(inOwner1, inOwner2, infoType, guid);
				else
					throw new EObjectNotInserted();
			}
			
		}

		/// <summary>
		/// Caches both owners and copies their IDs, the guid and the info type. It sets _SaveState
		/// to INSERTED so the object counts as new. Example: owners 10 and 20 with type 3 give
		/// IDISObject1 10, IDISObject2 20, InfoType 3, while IDRow and all generic slots keep their
		/// empty markers.
		/// </summary>
		private void CreateNew(ISObject inOwner1, ISObject inOwner2, int infoType, string guid)
		{
			_ISObject1 = inOwner1;
			_ISObject2 = inOwner2;
			_Attributes.IDISObject1 = inOwner1.IDISObject;
			_Attributes.IDISObject2 = inOwner2.IDISObject;
			_Attributes.Guid = guid;
			_Attributes.InfoType = infoType;
			_SaveState = EnumSaveState.INSERTED;
		}

		/// <summary>
		/// These constructors leave the owner caches null, so ISObject1 and ISObject2 start from
		/// the stored IDs alone.
		/// </summary>
		public ISObjectToISObjectInfo(BusinessCore core, int PrimaryKey) : base(core, PrimaryKey){}
		public ISObjectToISObjectInfo(BusinessCore core, ObjectData objectData, string Property) : base(core, objectData, Property){}
		public ISObjectToISObjectInfo(BusinessCore core, PropertyInfo[] props, BaseBusinessObject[] keyObjects ) : base(core, props, keyObjects){}
		public ISObjectToISObjectInfo(BusinessCore core, PropertyInfo[] props, object[] keyValues ) : base(core, props, keyValues){}

		/// <summary>
		/// Nadrazeny objekt.
		/// </summary>
		public int IDISObject1
		{
			// Each getter calls CheckAttributes with the property name before reading the field.
			// Each setter stores whatever SetAttrribute returns for the old field and the new
			// value. Every scalar property below follows this pattern.
			get
			{
				CheckAttributes("IDISObject1");
				return _Attributes.IDISObject1;
			}
			set
			{ 
				_Attributes.IDISObject1 = SetAttrribute(ref _Attributes.IDISObject1, value);
			}
		}
		/// <summary>
		/// Podrazeny objekt.
		/// </summary>
		public int IDISObject2
		{
			get
			{
				CheckAttributes("IDISObject2");
				return _Attributes.IDISObject2;
			}
			set
			{ 
				_Attributes.IDISObject2 = SetAttrribute(ref _Attributes.IDISObject2, value);
			}
		}
		/// <summary>
		/// Unikatni idcko radku.
		/// </summary>
		public int IDRow
		{
			// IDRow has no setter; it changes only through SetPrimaryKey on the attribute holder.
			get
			{
				CheckAttributes("IDRow");
				return _Attributes.IDRow;
			}
		}
		/// <summary>
		/// Typ informace obsazene v tomto radku tohoto objektu. Muze byt z vycepu pro dany objekt.
		/// </summary>
		public int InfoType
		{
			get
			{
				CheckAttributes("InfoType");
				return _Attributes.InfoType;
			}
			set
			{ 
				_Attributes.InfoType = SetAttrribute(ref _Attributes.InfoType, value);
			}
		}
		/// <summary>
		/// Unikatni identifikator, ktery je udrzovan s urcitym objektem primo v apsce pro snazsi hromadne vkladani objektu na server.
		/// </summary>
		public string Guid
		{
			get
			{
				CheckAttributes("Guid");
				return _Attributes.Guid;
			}
			set
			{ 
				_Attributes.Guid = SetAttrribute(ref _Attributes.Guid, value);
			}
		}
		/// <summary>
		/// Obecny celociselny atribut 1
		/// </summary>
		public int Int1
		{
			get
			{
				CheckAttributes("Int1");
				return _Attributes.Int1;
			}
			set
			{ 
				_Attributes.Int1 = SetAttrribute(ref _Attributes.Int1, value);
			}
		}
		/// <summary>
		/// Obecny celociselny atribut 2
		/// </summary>
		public int Int2
		{
			get
			{
				CheckAttributes("Int2");
				return _Attributes.Int2;
			}
			set
			{ 
				_Attributes.Int2 = SetAttrribute(ref _Attributes.Int2, value);
			}
		}
		/// <summary>
		/// Obecny celociselny atribut 3
		/// </summary>
		public int Int3
		{
			get
			{
				CheckAttributes("Int3");
				return _Attributes.Int3;
			}
			set
			{ 
				_Attributes.Int3 = SetAttrribute(ref _Attributes.Int3, value);
			}
		}
		/// <summary>
		/// Obecny celociselny atribut 4
		/// </summary>
		public int Int4
		{
			get
			{
				CheckAttributes("Int4");
				return _Attributes.Int4;
			}
			set
			{ 
				_Attributes.Int4 = SetAttrribute(ref _Attributes.Int4, value);
			}
		}
		/// <summary>
		/// Obecny celociselny atribut 5
		/// </summary>
		public int Int5
		{
			get
			{
				CheckAttributes("Int5");
				return _Attributes.Int5;
			}
			set
			{ 
				_Attributes.Int5 = SetAttrribute(ref _Attributes.Int5, value);
			}
		}
		/// <summary>
		/// Obecny numerický atribut 1
		/// </summary>
		public Double Num1
		{
			// An unset Num slot reads here as -2147483648.0, not 0; only
			// ISObjectToProductInfo.GetValue maps it to null.
			get
			{
				CheckAttributes("Num1");
				return _Attributes.Num1;
			}
			set
			{ 
				_Attributes.Num1 = SetAttrribute(ref _Attributes.Num1, value);
			}
		}
		/// <summary>
		/// Obecny numerický atribut 2
		/// </summary>
		public Double Num2
		{
			get
			{
				CheckAttributes("Num2");
				return _Attributes.Num2;
			}
			set
			{ 
				_Attributes.Num2 = SetAttrribute(ref _Attributes.Num2, value);
			}
		}
		/// <summary>
		/// Obecny numerický atribut 3
		/// </summary>
		public Double Num3
		{
			get
			{
				CheckAttributes("Num3");
				return _Attributes.Num3;
			}
			set
			{ 
				_Attributes.Num3 = SetAttrribute(ref _Attributes.Num3, value);
			}
		}
		/// <summary>
		/// Obecny numerický atribut 4
		/// </summary>
		public Double Num4
		{
			get
			{
				CheckAttributes("Num4");
				return _Attributes.Num4;
			}
			set
			{ 
				_Attributes.Num4 = SetAttrribute(ref _Attributes.Num4, value);
			}
		}
		/// <summary>
		/// Obecny numerický atribut 5
		/// </summary>
		public Double Num5
		{
			get
			{
				CheckAttributes("Num5");
				return _Attributes.Num5;
			}
			set
			{ 
				_Attributes.Num5 = SetAttrribute(ref _Attributes.Num5, value);
			}
		}
		/// <summary>
		/// Obecny datumovy atribut 1
		/// </summary>
		public DateTime Date1
		{
			get
			{
				// An unset Date slot reads as DBEngine.DATETIME_NULL_VALUE.
				CheckAttributes("Date1");
				return _Attributes.Date1;
			}
			set
			{ 
				_Attributes.Date1 = SetAttrribute(ref _Attributes.Date1, value);
			}
		}
		/// <summary>
		/// Obecny datumovy atribut 2
		/// </summary>
		public DateTime Date2
		{
			get
			{
				CheckAttributes("Date2");
				return _Attributes.Date2;
			}
			set
			{ 
				_Attributes.Date2 = SetAttrribute(ref _Attributes.Date2, value);
			}
		}
		/// <summary>
		/// Obecny datumovy atribut 3
		/// </summary>
		public DateTime Date3
		{
			get
			{
				CheckAttributes("Date3");
				return _Attributes.Date3;
			}
			set
			{ 
				_Attributes.Date3 = SetAttrribute(ref _Attributes.Date3, value);
			}
		}
		/// <summary>
		/// Obecny datumovy atribut 4
		/// </summary>
		public DateTime Date4
		{
			get
			{
				CheckAttributes("Date4");
				return _Attributes.Date4;
			}
			set
			{ 
				_Attributes.Date4 = SetAttrribute(ref _Attributes.Date4, value);
			}
		}
		/// <summary>
		/// Obecny datumovy atribut 5
		/// </summary>
		public DateTime Date5
		{
			get
			{
				CheckAttributes("Date5");
				return _Attributes.Date5;
			}
			set
			{ 
				_Attributes.Date5 = SetAttrribute(ref _Attributes.Date5, value);
			}
		}

		/// <summary>
		/// Obecny textový atribut 1
		/// </summary>
		public string Code
		{
			get
			{
				// Code and Name are extra text slots alongside Text1 to Text5, all starting empty.
				CheckAttributes("Code");
				return _Attributes.Code;
			}
			set
			{ 
				_Attributes.Code = SetAttrribute(ref _Attributes.Code, value);
			}
		}
		/// <summary>
		/// Obecny textový atribut 2
		/// </summary>
		public string Name
		{
			get
			{
				CheckAttributes("Name");
				return _Attributes.Name;
			}
			set
			{ 
				_Attributes.Name = SetAttrribute(ref _Attributes.Name, value);
			}
		}
		/// <summary>
		/// Obecny textový atribut 1
		/// </summary>
		public string Text1
		{
			get
			{
				CheckAttributes("Text1");
				return _Attributes.Text1;
			}
			set
			{ 
				_Attributes.Text1 = SetAttrribute(ref _Attributes.Text1, value);
			}
		}
		/// <summary>
		/// Obecny textový atribut 2
		/// </summary>
		public string Text2
		{
			get
			{
				CheckAttributes("Text2");
				return _Attributes.Text2;
			}
			set
			{ 
				_Attributes.Text2 = SetAttrribute(ref _Attributes.Text2, value);
			}
		}
		/// <summary>
		/// Obecny textový atribut 3
		/// </summary>
		public string Text3
		{
			get
			{
				CheckAttributes("Text3");
				return _Attributes.Text3;
			}
			set
			{ 
				_Attributes.Text3 = SetAttrribute(ref _Attributes.Text3, value);
			}
		}
		/// <summary>
		/// Obecny textový atribut 4
		/// </summary>
		public string Text4
		{
			get
			{
				CheckAttributes("Text4");
				return _Attributes.Text4;
			}
			set
			{ 
				_Attributes.Text4 = SetAttrribute(ref _Attributes.Text4, value);
			}
		}
		/// <summary>
		/// Obecny textový atribut 5
		/// </summary>
		public string Text5
		{
			get
			{
				CheckAttributes("Text5");
				return _Attributes.Text5;
			}
			set
			{ 
				_Attributes.Text5 = SetAttrribute(ref _Attributes.Text5, value);
			}
		}

		/// <summary>
		/// Nadřazený objekt 1.
		/// </summary>
		public ISObject ISObject1
		{
			get
			{
				// Passes the cache together with the stored ID, so an object assigned through the
				// setter and the ID stay paired.
				return this.GetPropertyValue("ISObject1", _ISObject1, this.IDISObject1);
			}
			set
			{
				// Updates the cache and IDISObject1 in one call. The value must not be null,
				// because its IDISObject is read.
				_ISObject1 = this.SetProperty(_ISObject1, value, ref _Attributes.IDISObject1, value.IDISObject);
			}
		}
		/// <summary>
		/// Nadřazený objekt 2.
		/// </summary>
		public ISObject ISObject2
		{
			get
			{
				return this.GetPropertyValue("ISObject2", _ISObject2, this.IDISObject2);
			}
			set
			{
				// Same pairing for the second owner; assigning a Product through Product or
				// Product_ISObject ends here.
				_ISObject2 = this.SetProperty(_ISObject2, value, ref _Attributes.IDISObject2, value.IDISObject);
			}
		}


		#endregion
	}

	/// <summary>
	/// Specialisation in which the second owner is the ISObject of a Product, with a lazily
	/// resolved Product and null-mapped values for GetValue.
	/// </summary>
	public class ISObjectToProductInfo : ISObjectToISObjectInfo
	{
		/// <summary>
		/// Set by the constructors that receive a Product or by the Product setter; otherwise it is
		/// built on first read of Product.
		/// </summary>
		Product _Product = null;

		/// <summary>
		/// Passes the product's ISObject as owner 2, so inProduct must not be null. _Product is
		/// assigned only after the base lookup or creation has finished.
		/// </summary>
		public ISObjectToProductInfo(BusinessCore core, ISObject inOwner1, Product inProduct, int infoType, string guid, bool CreateNewIfNotExists)
			: base ( core, inOwner1, inProduct.ISObject, infoType, guid, CreateNewIfNotExists)
		{
			_Product = inProduct;
		}

		/// <summary>
		/// These leave _Product null, so Product resolves it later from ISObject2.
		/// </summary>
		public ISObjectToProductInfo(BusinessCore core, int PrimaryKey) : base(core, PrimaryKey) { }
		public ISObjectToProductInfo(BusinessCore core, ObjectData objectData, string Property) : base(core, objectData, Property) { }


		/// <summary>
		/// Product entries in keyValues are swapped for their ISObject before the base constructor
		/// runs, and the first Product found is kept as _Product.
		/// </summary>
		public ISObjectToProductInfo(BusinessCore core, PropertyInfo[] props, object[] keyValues)
			: base(core, props, convertKeyValues(keyValues))
		{
			_Product = getProduct(keyValues);
		}

		/// <summary>
		/// Answers "cataloguenumber" from the product and maps the empty markers of all other
		/// values to null.
		/// </summary>
		public override object GetValue(string Name)
		{
	
			// ToLower makes "CatalogueNumber" match in any case. Reading Product may build the
			// product here, and a null Product throws.
			if (Name.ToLower() == "cataloguenumber")
				return this.Product.CatalogueNumber;
			else
			{
				object result = base.GetValue(Name);
				if (result != null)
				{
					// Example: an Int slot never set holds int.MinValue and comes back as null,
					// while 0 is returned as 0.
					if (result is int && ((int)result == int.MinValue))
						return null;

					// A double equal to -2147483648.0 is also treated as empty, even if it was
					// stored on purpose.
					if (result is double && ((double)result == int.MinValue))
						return null;

					if (result is DateTime && ((DateTime)result == DBEngine.DATETIME_NULL_VALUE))
						return null;
				}
				return result;
			}
		}

		/// <summary>
		/// Static because it runs inside the base constructor call, before the instance exists.
		/// Example: {obj, product, 3} becomes {obj, product.ISObject, 3}; the array length and
		/// order are unchanged.
		/// </summary>
		private static object[] convertKeyValues(object[] keyValues)
		{
			object[] result = new object[keyValues.Length];
			for (int i = 0; i < keyValues.Length; i++)
			{
				if (keyValues[i] is Product)
					result[i] = ((Product)keyValues[i]).ISObject;
				else
					result[i] = keyValues[i];
			}
			return result;
		}

		/// <summary>
		/// Returns the first Product in keyValues, or null when none is present.
		/// </summary>
		private static Product getProduct(object[] keyValues)
		{
			for (int i = 0; i < keyValues.Length; i++)
			{
				if (keyValues[i] is Product)
					return (Product)keyValues[i];
			}
			return null;
		}


		public Product Product
		{
			get
			{
				// A null cache is retried on every read until ISObject2 is available.
				if (_Product == null)
				{
					if (ISObject2 != null)
						_Product = new Product(_BusinessCore, ISObject2.ExternalID, _BusinessCore.UserSession.UserNest.IDNest, true);
				}
				return _Product;
			}
			set
			{
				// The cache is set first; the ISObject2 setter then updates IDISObject2. The value
				// must not be null, because value.ISObject is read.
				_Product = value;
				ISObject2 = value.ISObject;
			}

		}

		public ISObject Product_ISObject
		{
			get
			{
				return ISObject2;
			}
			set
			{
				// Changing owner 2 here leaves _Product unchanged.
				ISObject2 = value;
			}
		}



	}

}
