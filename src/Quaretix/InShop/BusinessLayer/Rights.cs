/*
 * Stores a rights holder's explicit enabled or disabled right to a function class, either for all
 * objects or for one ISObject, in RightsAttributes wrapped by Rights. The constructors without a
 * right value only read the stored row and throw EdbItmNotExists when there is none. Those with a
 * value go through Set, which updates the stored row or prepares an INSERTED one from the given
 * holder, function and object.
 */
using System;
using Quaretix.InShop.MicroCore;
using Quaretix.InShop.Misc.Exceptions;

namespace Quaretix.InShop.BusinessLayer
{
	[Serializable]
	public class RightsAttributes : BaseAttributes
	{
		public int IDRights = int.MinValue;
		public int IDRightsHolder = int.MinValue;
		public int IDFunctionClass = int.MinValue;
		public int IDISObject = int.MinValue;
		public bool Right = false;

		public override int GetPrimaryKey()
		{
			return IDRights;
		}

		public override void SetPrimaryKey(int Value)
		{
			IDRights = Value;
		}
	}

	/// <summary>
	/// An explicit right of a rights holder to a function class, for all objects or for one.
	/// </summary>
	public class Rights : BaseBusinessObject
	{
		private RightsAttributes _Attributes = new RightsAttributes();

		public int IDRights
		{
			get { return _Attributes.IDRights; }
		}

		/// <summary>
		/// The function is enabled (true) or disabled (false).
		/// </summary>
		[ExchangeAttrs(true)]
		public bool Right
		{
			get
			{
				CheckAttributes("Right");
				return _Attributes.Right;
			}
			set { _Attributes.Right = SetAttrribute(ref _Attributes.Right, value); }
		}

		#region Base object implementation
		protected override BaseAttributes Attributes
		{
			get { return _Attributes; }
		}

		protected override void CreateAttributes()
		{
		}

		protected override BaseModule Get_Module()
		{
			return _BusinessCore.MicroCore.Bases.BaseModule;
		}
		#endregion

		/// <summary>
		/// Reads the right of the holder to the function (for the object when given);
		/// EdbItmNotExists when there is none.
		/// </summary>
		private void Load(RightsHolder holder, FunctionClass function, ISObjectBase isObject)
		{
			// An unsaved holder or function can have no stored row, so it is reported as missing
			// without a query, and Set then creates a new row.
			if (holder.IDRightsHolder == int.MinValue || function.IDFunctionClass == int.MinValue)
				throw new EdbItmNotExists();
			// Without an object the lookup uses only the holder and function keys; with one, its
			// IDISObject is the third key.
			if (isObject == null)
				LoadByForeignKeys(new string[] { "intIDRightsHolder", "intIDFunctionClass" }, new object[] { holder.IDRightsHolder, function.IDFunctionClass });
			else
				LoadByForeignKeys(new string[] { "intIDRightsHolder", "intIDFunctionClass", "intIDISObject" }, new object[] { holder.IDRightsHolder, function.IDFunctionClass, isObject.IDISObject });
		}

		/// <summary>
		/// The stored right with the new value, or a new one.
		/// </summary>
		private void Set(RightsHolder holder, FunctionClass function, bool right, ISObjectBase isObject)
		{
			try
			{
				Load(holder, function, isObject);
				// An existing row is changed through the Right setter rather than the field.
				Right = right;
			}
			catch (EdbItmNotExists)
			{
				// For a new row, every attribute is written directly, including int.MinValue for
				// IDISObject when no object is given, and INSERTED makes the next save insert it.
				_SaveState = EnumSaveState.INSERTED;
				_Attributes.IDRightsHolder = holder.IDRightsHolder;
				_Attributes.IDFunctionClass = function.IDFunctionClass;
				_Attributes.IDISObject = isObject != null ? isObject.IDISObject : int.MinValue;
				_Attributes.Right = right;
			}
		}

		#region Constructors
		public Rights(BusinessCore inBusinessCore, int PrimaryKey) : base(inBusinessCore, PrimaryKey) { }

		public Rights(BusinessCore inBusinessCore, ObjectData Data, string Property) : base(inBusinessCore, Data, Property) { }

		public Rights(BusinessCore inBusinessCore, RightsHolder holder, FunctionClass function) : base(inBusinessCore)
		{
			// UNREAD is set before Load; when the row is missing, the constructor throws
			// EdbItmNotExists and no object is made.
			_SaveState = EnumSaveState.UNREAD;
			Load(holder, function, null);
		}

		public Rights(BusinessCore inBusinessCore, RightsHolder holder, FunctionClass function, ISObjectBase isObject) : base(inBusinessCore)
		{
			_SaveState = EnumSaveState.UNREAD;
			Load(holder, function, isObject);
		}

		public Rights(BusinessCore inBusinessCore, RightsHolder holder, FunctionClass function, bool right) : base(inBusinessCore)
		{
			Set(holder, function, right, null);
		}

		public Rights(BusinessCore inBusinessCore, RightsHolder holder, FunctionClass function, bool right, ISObjectBase isObject) : base(inBusinessCore)
		{
			Set(holder, function, right, isObject);
		}
		#endregion
	}
}
