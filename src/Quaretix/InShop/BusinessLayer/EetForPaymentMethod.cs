/*
 * Links one EET provider record to one payment method record by keeping both foreign-key ids in an
 * attributes object and the loaded objects in fields. The getters load the related object lazily
 * through the base class's GetPropertyValue, using the stored id. The setters go through
 * SetProperty, which updates both the cached object and the id held in the attributes.
 * int.MinValue marks an id that is not set, and that includes the primary key before one is
 * assigned.
 */
namespace Quaretix.InShop.BusinessLayer {
	using System.Reflection;
	using Quaretix.InShop.DatabaseLayer;
	using Quaretix.InShop.MicroCore;

	/// <summary>
	/// Holds the raw column values; GetPrimaryKey and SetPrimaryKey map the base class's key onto
	/// IDRow.
	/// </summary>
	internal class EetForPaymentMethodAttributes : BaseAttributes {
		public int IDRow = int.MinValue;
		public int IDEETProvider = int.MinValue;
		public int IDPaymentMethod = int.MinValue;

		public override int GetPrimaryKey() {
			return IDRow;
		}

		public override void SetPrimaryKey(int Value) {
			IDRow = Value;
		}
	}

	public class EetForPaymentMethod : BaseBusinessObject {
		private int _IDRow;
		private EetForPaymentMethodAttributes _Attributes = new EetForPaymentMethodAttributes();
		private EetProvider _EETProvider = null;
		private PaymentMethod _PaymentMethod = null;

		public EetForPaymentMethod(BusinessCore inBusinessCore, int PrimaryKey)
			: base(inBusinessCore, PrimaryKey) {

		}

		public EetForPaymentMethod(BusinessCore inBusinessCore, ObjectData Data, string Property)
			: base(inBusinessCore, Data, Property) {
		}

		internal EetForPaymentMethod(BusinessCore inBusinessCore)
			: base(inBusinessCore) {
		}

		/// <summary>
		/// Assigns both objects through the property setters and then writes their ids directly;
		/// neither argument may be null, because its id is read without a check.
		/// </summary>
		internal EetForPaymentMethod(BusinessCore inBusinessCore, EetProvider eetProvider, PaymentMethod paymentMethod)
			: base(inBusinessCore) {
			EETProvider = eetProvider;
			PaymentMethod = paymentMethod;
			_Attributes.IDEETProvider = eetProvider.IDEETProvider;
			_Attributes.IDPaymentMethod = paymentMethod.IDPaymentMethod;
		}

		public EetForPaymentMethod(BusinessCore inBusinessCore, PropertyInfo[] propertyInfos,
			BaseBusinessObject[] KeyObjects)
			: base(inBusinessCore, propertyInfos, KeyObjects) {
		}

		public EetForPaymentMethod(BusinessCore inBusinessCore, PropertyInfo[] propertyInfos,
			object[] KeyObjects)
			: base(inBusinessCore, propertyInfos, KeyObjects) {
		}

		/// <summary>
		/// Reads the field without calling CheckAttributes, unlike the other id getters.
		/// </summary>
		public int IDRow {
			get {
				return _Attributes.IDRow;
			}
		}

		public int IDEETProvider {
			get {
				CheckAttributes("IDEETProvider");
				return _Attributes.IDEETProvider;
			}
		}

		public int IDPaymentMethod {
			get {
				CheckAttributes("IDCountry");
				return _Attributes.IDPaymentMethod;
			}
		}

		protected override BaseAttributes Attributes {
			get {
				return _Attributes;
			}
		}

		public EetProvider EETProvider {
			get {
				// The cached _EETProvider is passed in and the result is stored back, so later
				// reads can reuse the loaded object.
				return _EETProvider = GetPropertyValue("EETProvider", _EETProvider, IDEETProvider);
			}
			set {
				// A null value stores int.MinValue as the id, the same marker used for an id that
				// was never set.
				_EETProvider = SetProperty(_EETProvider, value, ref _Attributes.IDEETProvider, value != null ? value.IDEETProvider : int.MinValue);
			}
		}

		public PaymentMethod PaymentMethod {
			get {
				return _PaymentMethod = GetPropertyValue("PaymentMethod", _PaymentMethod, IDPaymentMethod);
			}
			set {
				// Same pattern as EETProvider: clearing the payment method resets IDPaymentMethod
				// to int.MinValue.
				_PaymentMethod = SetProperty(_PaymentMethod, value, ref _Attributes.IDPaymentMethod, value != null ? value.IDPaymentMethod : int.MinValue);
			}
		}
	}
}
