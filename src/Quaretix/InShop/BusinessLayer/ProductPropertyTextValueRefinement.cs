using System;
using System.Reflection;
using Quaretix.InShop.Misc.Exceptions;
using Quaretix.InShop.MicroCore;
using Quaretix.InShop.MicroCore.Catalogue.Products;

namespace Quaretix.InShop.BusinessLayer
{
	/// <summary>
	/// Business object - Vazba vlastnosti produktu na upřesňující vlastnost produktu.
	/// </summary>
	public class ProductPropertyTextValueRefinement : BaseBusinessObject
	{
		ProductPropertyTextValueRefinementAttributes _Attributes = new ProductPropertyTextValueRefinementAttributes();

		PropertyTextValue _PropertyTextValue;
		ProductPropertyRefinement _ProductPropertyRefinement;

		/// <summary>
		/// Primární klíč záznamu.
		/// </summary>
		public int IDRow { get { return _Attributes.IDRow; } }

		/// <summary>
		/// Privátní konstruktor pro načítání business objektu pomocí primárního klíče.
		/// </summary>
		/// <param name="inBusinessCore">Běhové jádro eShopu.</param>
		/// <param name="PrimaryKey">Primární klíč instance datové třídy.</param>
		public ProductPropertyTextValueRefinement(BusinessCore inBusinessCore, int PrimaryKey) : base(inBusinessCore, PrimaryKey) { }

		/// <summary>
		/// Privátní konstruktor pro načítání business objektu pomocí foreign key.
		/// </summary>
		/// <param name="inBusinessCore">Běhové jádro eShopu.</param>
		/// <param name="IDProductPropertyRefinement">ID upřesňující vlastnosti produktu.</param>
		/// <param name="IDPropertyTextValue">ID hodnoty textové vlastnosti produktu.</param>
		public ProductPropertyTextValueRefinement(BusinessCore inBusinessCore, int IDProductPropertyRefinement, int IDPropertyTextValue) : base(inBusinessCore)
		{
			// Loads the record by the pair of refinement ID and text value ID, which identifies
			// one link.
			string[] columns = { "intIDProductPropertyRefinement", "intIDPropertyTextValue" };
			object[] values = { IDProductPropertyRefinement, IDPropertyTextValue };
			LoadByForeignKeys(columns, values);
		}

		/// <summary>
		/// Privátní konstruktor pro načítání business objektu pomocí datové strutury v režimu "read".
		/// </summary>
		/// <param name="inBusinessCore">Běhové jádro eShopu.</param>
		/// <param name="Data">Datová strutura, obsahující instanci datové třídy.</param>
		/// <param name="Property">Vlastnost datové struktury, která se má načíst.</param>
		public ProductPropertyTextValueRefinement(BusinessCore inBusinessCore, ObjectData Data, string Property) : base(inBusinessCore, Data, Property)
		{ }

		/// <summary>
		/// Privátní konstruktor, vytvářející novou instanci business object.
		/// </summary>
		/// <param name="inBusinessCore">Běhové jádro eShopu.</param>
		public ProductPropertyTextValueRefinement(BusinessCore inBusinessCore) : base(inBusinessCore)
		{ }

		/// <summary>
		/// Loads the link for a stored pair of objects, or creates it when allowed. Null arguments
		/// throw ENullObject. If either object is unsaved (int.MinValue key), the link can only be
		/// created new; otherwise EObjectNotInserted is thrown.
		/// </summary>
		internal ProductPropertyTextValueRefinement(BusinessCore inBusinessCore, ProductPropertyRefinement inProductPropertyRefinement, PropertyTextValue inPropertyTextValue, bool CreateNewIfNotExists) : base(inBusinessCore)
		{
			if ((inProductPropertyRefinement == null) || (inPropertyTextValue == null))
				throw new ENullObject();

			if ((inProductPropertyRefinement.PrimaryKey != int.MinValue) && inPropertyTextValue.PrimaryKey != int.MinValue)
			{
				string[] columns = { "intIDProductPropertyRefinement", "intIDPropertyTextValue" };
				object[] values = { inProductPropertyRefinement.PrimaryKey, inPropertyTextValue.PrimaryKey };

				try
				{
					LoadByForeignKeys(columns, values);
				}
				catch (EdbItmNotExists ex)
				{
					if (CreateNewIfNotExists)
						CreateNew(inProductPropertyRefinement, inPropertyTextValue);
					else
						throw ex;
				}
			}
			else if (CreateNewIfNotExists)
				this.CreateNew(inProductPropertyRefinement, inPropertyTextValue);
			else
				throw new EObjectNotInserted();
		}

		/// <summary>
		/// Privátní konstruktor pro načítání business objektu pomocí klíčových vlastností.
		/// </summary>
		/// <param name="inBusinessCore">Běhové jádro eShopu.</param>
		/// <param name="propertyInfos">Vlastnosti, podle kterých se objekt načítá.</param>
		/// <param name="KeyObjects">Objekty s hodnotami klíčů.</param>
		public ProductPropertyTextValueRefinement(BusinessCore inBusinessCore, PropertyInfo[] propertyInfos, BaseBusinessObject[] KeyObjects)
			: base(inBusinessCore, propertyInfos, KeyObjects) { }

		/// <summary>
		/// Privátní konstruktor pro načítání business objektu pomocí klíčových vlastností.
		/// </summary>
		/// <param name="inBusinessCore">Běhové jádro eShopu.</param>
		/// <param name="propertyInfos">Vlastnosti, podle kterých se objekt načítá.</param>
		/// <param name="KeyObjects">Hodnoty klíčů.</param>
		public ProductPropertyTextValueRefinement(BusinessCore inBusinessCore, PropertyInfo[] propertyInfos, object[] KeyObjects)
			: base(inBusinessCore, propertyInfos, KeyObjects) { }

		#region CreateNew
		/// <summary>
		/// Stores both objects and their keys and marks the link as INSERTED; nothing is written
		/// until it is saved.
		/// </summary>
		void CreateNew(ProductPropertyRefinement inProductPropertyRefinement, PropertyTextValue inPropertyTextValue)
		{
			_PropertyTextValue = inPropertyTextValue;
			_ProductPropertyRefinement = inProductPropertyRefinement;
			_Attributes.IDPropertyTextValue = inPropertyTextValue.PrimaryKey;
			_Attributes.IDProductPropertyRefinement = inProductPropertyRefinement.PrimaryKey;

			_SaveState = EnumSaveState.INSERTED;
		}
		#endregion CreateNew

		#region Przured
		/// <summary>
		/// Caches the primary key under a type-specific region, keyed by
		/// "refinementID_textValueID", for 20 minutes.
		/// </summary>
		protected void SavePrimaryKeyForBindsToCache(int IDProductPropertyRefinement, int IDPropertyTextValue)
		{
			string str = GetType().ToString().ToUpper();
			str = string.Format("$$__{0}_ByBinds_&_", str);
			_BusinessCore.Cache.Add(str, IDProductPropertyRefinement.ToString() + "_" + IDPropertyTextValue.ToString(),
									Attributes.GetPrimaryKey(), 0, 0, 0, 0, 0, 3, DateTime.Now.AddMinutes(20));
		}

		/// <summary>
		/// Returns int.MinValue on a cache miss, or when the cached entry is not an int.
		/// </summary>
		protected int LoadPrimaryKeyForBindsFromCache(int IDProductPropertyRefinement, int IDPropertyTextValue)
		{
			string str = GetType().ToString().ToUpper();
			str = string.Format("$$__{0}_ByBinds_&_", str);
			object obj = _BusinessCore.Cache.Get(str, IDProductPropertyRefinement.ToString() + "_" + IDPropertyTextValue.ToString(), 0, 0, 0, 0, 0);
			if (obj != null && obj is int)
				return (int)obj;

			return int.MinValue;
		}
		#endregion Przured

		#region Attributes

		/// <summary>
		/// Vlastní atributy business object.
		/// </summary>
		protected override BaseAttributes Attributes { get { return _Attributes; } }

		/// <summary>
		/// Links are stored through the ProductPropertyRefinement module.
		/// </summary>
		protected override BaseModule Get_Module()
		{
			return _BusinessCore.MicroCore.Catalogue.Products.ProductPropertyRefinement;
		}

		[ExchangeAttrs(true)]
		/// <summary>
		/// Přirážka - cena.
		/// </summary>
		public double ExtraCharge
		{
			get { CheckAttributes("ExtraCharge"); return _Attributes.ExtraCharge; }
			set { _Attributes.ExtraCharge = SetAttrribute(ref _Attributes.ExtraCharge, value); }
		}

		[ExchangeAttrs(true)]
		/// <summary>
		/// Označuje zdad je daná vlastnost nastavená jako výchozí.
		/// </summary>
		public bool IsDefault
		{
			get { CheckAttributes("IsDefault"); return _Attributes.IsDefault; }
			set { _Attributes.IsDefault = SetAttrribute(ref _Attributes.IsDefault, value); }
		}

		[ExchangeAttrs(true)]
		/// <summary>
		/// Název obrázku.
		/// </summary>
		public string Picture
		{
			get { CheckAttributes("Picture"); return _Attributes.Picture; }
			set { _Attributes.Picture = SetAttrribute(ref _Attributes.Picture, value); }
		}

		/// <summary>
		/// Foreign key - ID upřesňující vlastnosti produktu.
		/// </summary>
		public int IDProductPropertyRefinement
		{
			get { CheckAttributes("IDProductPropertyRefinement"); return _Attributes.IDProductPropertyRefinement; }
		}

		/// <summary>
		/// Foreign key - ID textové vlastnosti produktu.
		/// </summary>
		public int IDPropertyTextValue
		{
			get { CheckAttributes("IDPropertyTextValue"); return _Attributes.IDPropertyTextValue; }
		}
		#endregion Attributes

		#region Objects
		[ExchangeAttrs(true)]
		/// <summary>
		/// Hodnota vlastnosti produktu.
		/// </summary>
		public PropertyTextValue PropertyTextValue
		{
			get { return _PropertyTextValue = this.GetPropertyValue("PropertyTextValue", _PropertyTextValue, IDPropertyTextValue); }
			internal set { _PropertyTextValue = SetProperty(_PropertyTextValue, value, ref _Attributes.IDPropertyTextValue, (value != null ? value.IDPropertyTextValue : int.MinValue)); }
		}

		/// <summary>
		/// Upřesňující vlastnost na kterou je vlastnost produktu vázaná.
		/// </summary>
		public ProductPropertyRefinement ProductPropertyRefinement
		{
			get { return _ProductPropertyRefinement = this.GetPropertyValue("ProductPropertyRefinement", _ProductPropertyRefinement, IDProductPropertyRefinement); }
			internal set { _ProductPropertyRefinement = SetProperty(_ProductPropertyRefinement, value, ref _Attributes.IDProductPropertyRefinement, (value != null ? value.IDProductPropertyRefinement : int.MinValue)); }
		}
		#endregion Objects

		protected override void SaveAttrs(bool CheckVersion)
		{
			// A new link takes the keys of its refinement and text value, which are saved first.
			if (_SaveState == EnumSaveState.INSERTED)
			{
				if (_ProductPropertyRefinement != null) _Attributes.IDProductPropertyRefinement = _ProductPropertyRefinement.IDProductPropertyRefinement;
				if (_PropertyTextValue != null) _Attributes.IDPropertyTextValue = _PropertyTextValue.IDPropertyTextValue;
			}
			base.SaveAttrs(CheckVersion);
		}

		/// <summary>
		/// Načte nebo znovu načte business object z databáze. Využívá se u již instance objektu. Provede se refresh Microcore informace
		/// a určí PrimaryKey business objektu.
		/// </summary>
		public override void Refresh()
		{
			if (_SaveState != EnumSaveState.INSERTED)
				base.Refresh();
			else
			{
				_ProductPropertyRefinement = null;
				_PropertyTextValue = null;
			}
		}

		/// <summary>
		/// Vrací název PK sloupce.
		/// </summary>
		private static string _primaryKeyLabelLower;

		/// <summary>
		/// Vrací primary key sloupce z databáze.
		/// </summary>
		/// <returns></returns>
		protected override string GetPrimaryKeyLabelLower()
		{
			if (!string.IsNullOrEmpty(_primaryKeyLabelLower))
				return _primaryKeyLabelLower;

			_primaryKeyLabelLower = base.GetPrimaryKeyLabelLower();
			return _primaryKeyLabelLower;
		}
	}
}
