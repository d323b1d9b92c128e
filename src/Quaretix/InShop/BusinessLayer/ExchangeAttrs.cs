/*
 * Attribute carrying exchange settings. ExchangeEnabled, ParentPropInItem and IsDependant can be
 * set only through the constructors. OwnerPropertyInOwner, ExportableISObject,
 * CreateNewISObjectEnabled, CreateCollectionMethod, CreateObjectMethod and KeyProperty can also be
 * set as named properties. The string settings default to empty or null, and the flags default to
 * false.
 */
using System;

namespace Quaretix.InShop.BusinessLayer
{
	public class ExchangeAttrs:System.Attribute
	{
		bool _ExchangeEnabled = false;
		public bool ExchangeEnabled
		{
			get
			{
				return this._ExchangeEnabled;
			}
		}

		string _ParentPropInItem = System.String.Empty;
		public string ParentPropInItem
		{
			get
			{
				return this._ParentPropInItem;
			}
		}

		bool _IsDependant = false;
		public bool IsDependant
		{
			get
			{
				return this._IsDependant;
			}
		}

		string _OwnerPropertyInOwner = System.String.Empty;
		public string OwnerPropertyInOwner
		{
			get
			{
				return this._OwnerPropertyInOwner;
			}
			set
			{
				this._OwnerPropertyInOwner = value;
			}
		}

		bool _ExportableISObject = false;
		public bool ExportableISObject
		{
			get
			{
				return this._ExportableISObject;
			}
			set
			{
				this._ExportableISObject = value;
			}
		}

		bool _CreateNewISObjectEnabled = false;
		public bool CreateNewISObjectEnabled
		{
			get
			{
				return this._CreateNewISObjectEnabled;
			}
			set
			{
				this._CreateNewISObjectEnabled = value;
			}
		}

        string _CreateCollectionMethod = null;
        public string CreateCollectionMethod { get => _CreateCollectionMethod; set => _CreateCollectionMethod = value; }

        string _CreateObjectMethod = null;
        public string CreateObjectMethod { get => _CreateObjectMethod; set => _CreateObjectMethod = value; }

        string _KeyProperty = null;
        public string KeyProperty { get => _KeyProperty; set => _KeyProperty = value; }

        /// <summary>
        /// The string settings ParentPropInItem and OwnerPropertyInOwner start empty; the method
        /// names and KeyProperty start as null.
        /// </summary>
        public ExchangeAttrs(bool exportThis)
		{
			this._ExchangeEnabled = exportThis;
		}

		public ExchangeAttrs(bool exportThis, string refInternalObjectName)
		{
			this._ExchangeEnabled = exportThis;
			this._ParentPropInItem = refInternalObjectName;
		}

		/// <summary>
		/// refInternalObjectName is stored as ParentPropInItem, and colContainingObject is stored
		/// as OwnerPropertyInOwner.
		/// </summary>
		public ExchangeAttrs(bool exportThis, string refInternalObjectName, string colContainingObject)
		{
			this._ExchangeEnabled = exportThis;
			this._ParentPropInItem = refInternalObjectName;
			this._OwnerPropertyInOwner = colContainingObject;
		}

		/// <summary>
		/// This is the only constructor that sets IsDependant, and it leaves ParentPropInItem
		/// empty.
		/// </summary>
		public ExchangeAttrs(bool exchangeEnabled, bool isDependant)
		{
			this._ExchangeEnabled = exchangeEnabled;
			this._IsDependant = isDependant;
		}
	}
}
