/*
 * Maps one EET provider to one country through a row keyed by IDRow. The attributes keep the two
 * foreign keys, and the EETProvider and Country properties pair each key with a cached object. The
 * getters fill the cache from the key. The setters replace the object and write its ID into the
 * matching key field, or int.MinValue for null.
 */
namespace Quaretix.InShop.BusinessLayer {
	using System.Reflection;
	using Quaretix.InShop.DatabaseLayer;
	using Quaretix.InShop.MicroCore;

	/// <summary>
	/// Attribute row linking a fiscal reporting provider to a country; int.MinValue marks
	/// keys that are not set.
	/// </summary>
	internal class EetForCountryAttributes : BaseAttributes {
		public int IDRow = int.MinValue;
		public int IDEETProvider = int.MinValue;
		public int IDCountry = int.MinValue;

		public override int GetPrimaryKey() {
			return IDRow;
		}

		public override void SetPrimaryKey(int Value) {
			IDRow = Value;
		}
	}

	public class EetForCountry : BaseBusinessObject {
		private int _IDRow;
		private EetForCountryAttributes _Attributes = new EetForCountryAttributes();
		private EetProvider _EETProvider = null;
		private Country _Country = null;

		public EetForCountry(BusinessCore inBusinessCore, int PrimaryKey)
			: base(inBusinessCore, PrimaryKey) {

		}

		public EetForCountry(BusinessCore inBusinessCore, ObjectData Data, string Property)
			: base(inBusinessCore, Data, Property) {
		}

		internal EetForCountry(BusinessCore inBusinessCore)
			: base(inBusinessCore) {
		}

		/// <summary>
		/// Both arguments must be non-null, because after the property setters run their IDs are
		/// read again and written into the attributes.
		/// </summary>
		internal EetForCountry(BusinessCore inBusinessCore, EetProvider eetProvider, Country country)
			: base(inBusinessCore) {
			EETProvider = eetProvider;
			Country = country;
			_Attributes.IDEETProvider = eetProvider.IDEETProvider;
			_Attributes.IDCountry = country.IDCountry;
		}

		public EetForCountry(BusinessCore inBusinessCore, PropertyInfo[] propertyInfos,
			BaseBusinessObject[] KeyObjects)
			: base(inBusinessCore, propertyInfos, KeyObjects) {
		}

		public EetForCountry(BusinessCore inBusinessCore, PropertyInfo[] propertyInfos,
			object[] KeyObjects)
			: base(inBusinessCore, propertyInfos, KeyObjects) {
		}

		public int IDRow {
			get {
				return _Attributes.IDRow;
			}
		}

		/// <summary>
		/// Key reads go through CheckAttributes first; only IDRow reads its field directly.
		/// </summary>
		public int IDEETProvider {
			get {
				CheckAttributes("IDEETProvider");
				return _Attributes.IDEETProvider;
			}
		}

		public int IDCountry {
			get {
				CheckAttributes("IDCountry");
				return _Attributes.IDCountry;
			}
		}

		protected override BaseAttributes Attributes {
			get {
				return _Attributes;
			}
		}

		public EetProvider EETProvider {
			get {
				// The result is stored back in _EETProvider and passed to the next call as the
				// current value; the key passed in comes from the IDEETProvider getter.
				return _EETProvider = GetPropertyValue("EETProvider", _EETProvider, IDEETProvider);
			}
			set {
				_EETProvider = SetProperty(_EETProvider, value, ref _Attributes.IDEETProvider, value != null ? value.IDEETProvider : int.MinValue);
			}
		}

		public Country Country {
			get {
				return _Country = GetPropertyValue("Country", _Country, IDCountry);
			}
			set {
				_Country = SetProperty(_Country, value, ref _Attributes.IDCountry, value != null ? value.IDCountry : int.MinValue);
			}
		}
	}
}
