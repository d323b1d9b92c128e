/*
 * Models how a configurable product (assembly) uses a component group, and which component
 * products belong to that group. ComponentGroupForProduct links a product to a ComponentGroup and
 * owns two lazily made collections: the components of the assembly and the join rows tying them to
 * this group. AddNewComponent fills both at once. SaveAttrs saves the group first, then the
 * components, then the join rows, so each new row can copy the keys its parents got. Objects made
 * in memory keep references to their parents and take the parents' keys again when first inserted.
 */
using System;
using Quaretix.InShop.MicroCore;
using Quaretix.InShop.Misc.Exceptions;

namespace Quaretix.InShop.BusinessLayer
{
	[Serializable()]
	public class ComponentGroupForProductAttributes : BaseAttributes
	{
		/// <summary>
		/// Every key and number starts at int.MinValue, the NO_VALUE marker of CommonValues;
		/// DefaultAmount holds it as the double -2147483648.0, and Required starts false.
		/// </summary>
		public int IDComponentGroupForProduct = int.MinValue;
		public int IDProduct = int.MinValue;
		public int IDComponentGroup = int.MinValue;
		public bool Required = false;
		public double DefaultAmount = int.MinValue;
		public int GroupOrdering = int.MinValue;

		public override int GetPrimaryKey()
		{
			return IDComponentGroupForProduct;
		}

		public override void SetPrimaryKey(int Value)
		{
			IDComponentGroupForProduct = Value;
		}
	}

	/// <summary>
	/// A component group of a configurable product (assembly): whether a component of it must be
	/// chosen, its default amount and its components.
	/// </summary>
	public class ComponentGroupForProduct : BaseBusinessObject
	{
		/// <summary>
		/// The linked objects and collections stay null until a constructor sets them or they are
		/// first read; SaveAttrs skips a collection that is still null.
		/// </summary>
		private ComponentGroupForProductAttributes _Attributes = new ComponentGroupForProductAttributes();
		private Product _Product = null;
		private ComponentGroup _ComponentGroup = null;
		private ComponentOfProductCollection _Components = null;
		private ComponentForProductCompGroupCollection _ComponentForProductCompGroups = null;
		private DefaultComponentForCompGroupCollection _DefaultComponents = null;

		public int IDComponentGroupForProduct { get { return _Attributes.IDComponentGroupForProduct; } }
		public int IDProduct { get { CheckAttributes("IDProduct"); return _Attributes.IDProduct; } }
		public int IDComponentGroup { get { CheckAttributes("IDComponentGroup"); return _Attributes.IDComponentGroup; } }

		public bool Required
		{
			get { CheckAttributes("Required"); return _Attributes.Required; }
			set { _Attributes.Required = SetAttrribute(ref _Attributes.Required, value); }
		}

		public double DefaultAmount
		{
			get { CheckAttributes("DefaultAmount"); return _Attributes.DefaultAmount; }
			set { _Attributes.DefaultAmount = SetAttrribute(ref _Attributes.DefaultAmount, value); }
		}

		public int GroupOrdering
		{
			get { CheckAttributes("GroupOrdering"); return _Attributes.GroupOrdering; }
			set { _Attributes.GroupOrdering = SetAttrribute(ref _Attributes.GroupOrdering, value); }
		}

		public Product Product
		{
			// Passes the cached _Product and IDProduct to GetPropertyValue and stores the result
			// back in _Product, where SaveAttrs looks for it.
			get { return _Product = GetPropertyValue("Product", _Product, IDProduct); }
		}

		public ComponentGroup ComponentGroup
		{
			get { return _ComponentGroup = GetPropertyValue("ComponentGroup", _ComponentGroup, IDComponentGroup); }
		}

		/// <summary>
		/// Component products of the group, in the order of ComponentForProductCompGroups.
		/// </summary>
		public ComponentOfProductCollection Components
		{
			get
			{
				// Made once on first read, with this group as owner; items added through
				// AddNewComponent stay here until SaveAttrs saves the collection.
				if (_Components == null)
					_Components = new ComponentOfProductCollection(_BusinessCore, "ComponentsInGroupForProduct", this);
				return _Components;
			}
		}

		/// <summary>
		/// Rows joining the components to the group.
		/// </summary>
		public ComponentForProductCompGroupCollection ComponentForProductCompGroups
		{
			get
			{
				if (_ComponentForProductCompGroups == null)
					_ComponentForProductCompGroups = new ComponentForProductCompGroupCollection(_BusinessCore, "ComponentForProductCompGroups", this);
				return _ComponentForProductCompGroups;
			}
		}

		/// <summary>
		/// Components chosen in the group by default.
		/// </summary>
		public DefaultComponentForCompGroupCollection DefaultComponents
		{
			get
			{
				if (_DefaultComponents == null)
					_DefaultComponents = new DefaultComponentForCompGroupCollection(_BusinessCore, "DefaultComponentForCompGroups", this);
				return _DefaultComponents;
			}
		}

		/// <summary>
		/// Adds the product as a component of the group: a new component of the assembly joined
		/// to the group.
		/// </summary>
		public ComponentForProductCompGroup AddNewComponent(Product component)
		{
			// The component is tied to this group's own Product as its assembly. Both new objects
			// copy their parents' keys now, and those keys are int.MinValue for unsaved parents;
			// the INSERTED branch of their SaveAttrs copies them again at save time. The new join
			// row keeps IsDefault false and Ordering at int.MinValue until the caller sets them.
			ComponentOfProduct cop = new ComponentOfProduct(_BusinessCore, Product, component);
			Components.Add(cop);
			ComponentForProductCompGroup item = new ComponentForProductCompGroup(_BusinessCore, this, cop);
			ComponentForProductCompGroups.Add(item);
			return item;
		}

		/// <summary>
		/// Copies the settings of the group to the target (the group of another product).
		/// </summary>
		public void CloneItem(ComponentGroupForProduct target)
		{
			// Reads through this object's getters, so the source's attributes are checked first.
			// Keys, product, group and the collections are not copied.
			target.Required = Required;
			target.DefaultAmount = DefaultAmount;
			target.GroupOrdering = GroupOrdering;
		}

		protected override void SaveAttrs(bool CheckVersion)
		{
			// Only a new row refreshes its foreign keys, from the objects given to CreateNew,
			// because those may have had no key (int.MinValue) when this object was built and been
			// saved since.
			if (_SaveState == EnumSaveState.INSERTED)
			{
				if (_Product != null) _Attributes.IDProduct = _Product.PrimaryKey;
				if (_ComponentGroup != null) _Attributes.IDComponentGroup = _ComponentGroup.PrimaryKey;
			}
			// Order matters: this group's own row is saved before its collections, and Components
			// before ComponentForProductCompGroups, because a join row copies the keys of both the
			// group and the component when it is inserted.
			base.SaveAttrs(CheckVersion);
			if (_Components != null) _Components.SaveCollection(CheckVersion);
			if (_ComponentForProductCompGroups != null) _ComponentForProductCompGroups.SaveCollection(CheckVersion);
		}

		protected override BaseAttributes Attributes
		{
			get { return _Attributes; }
		}

		public ComponentGroupForProduct(BusinessCore inBusinessCore, int PrimaryKey) : base(inBusinessCore, PrimaryKey) { }

		public ComponentGroupForProduct(BusinessCore inBusinessCore, ObjectData Data, string Property) : base(inBusinessCore, Data, Property) { }

		/// <summary>
		/// Loads the group of the product; when it is not stored (or either is unsaved), a new
		/// INSERTED one is made if CreateNewIfNotExists.
		/// </summary>
		public ComponentGroupForProduct(BusinessCore inBusinessCore, Product inProduct, ComponentGroup inComponentGroup, bool CreateNewIfNotExists)
			: base(inBusinessCore)
		{
			// Both objects are needed, either to look the row up or to create it.
			if (inProduct == null || inComponentGroup == null)
				throw new ENullObject();
			// A stored row can exist only when both sides have keys. Keys and values are matched
			// by position, so the product key goes to intIDProduct and the group key to
			// intIDComponentGroup. If either side lacks a key, a new object is made when asked;
			// otherwise EObjectNotInserted is thrown.
			if (inProduct.PrimaryKey != int.MinValue && inComponentGroup.PrimaryKey != int.MinValue)
			{
				string[] keys = { "intIDProduct", "intIDComponentGroup" };
				object[] values = { inProduct.PrimaryKey, inComponentGroup.PrimaryKey };
				try
				{
					LoadByForeignKeys(keys, values);
				}
				catch (EdbItmNotExists)
				{
					// A missing row becomes a new one only on request; otherwise the same
					// EdbItmNotExists is rethrown to the caller.
					if (CreateNewIfNotExists)
						CreateNew(inProduct, inComponentGroup);
					else
						throw;
				}
			}
			else if (CreateNewIfNotExists)
				CreateNew(inProduct, inComponentGroup);
			else
				throw new EObjectNotInserted();
		}

		/// <summary>
		/// Keeps the parents so SaveAttrs can take their keys later, and marks the object INSERTED;
		/// the keys copied now are int.MinValue for a parent not yet saved.
		/// </summary>
		private void CreateNew(Product inProduct, ComponentGroup inComponentGroup)
		{
			_Product = inProduct;
			_ComponentGroup = inComponentGroup;
			_Attributes.IDProduct = inProduct.PrimaryKey;
			_Attributes.IDComponentGroup = inComponentGroup.PrimaryKey;
			_SaveState = EnumSaveState.INSERTED;
		}
	}

	[Serializable()]
	public class ComponentForProductCompGroupAttributes : BaseAttributes
	{
		/// <summary>
		/// Join row attributes: IDRow is the primary key, IsDefault starts false and the rest start
		/// at int.MinValue.
		/// </summary>
		public int IDRow = int.MinValue;
		public int IDComponentGroupForProduct = int.MinValue;
		public int IDComponentOfProduct = int.MinValue;
		public bool IsDefault = false;
		public int Ordering = int.MinValue;

		public override int GetPrimaryKey()
		{
			return IDRow;
		}

		public override void SetPrimaryKey(int Value)
		{
			IDRow = Value;
		}
	}

	/// <summary>
	/// A component of an assembly in one of its component groups; IsDefault marks the components
	/// chosen by default.
	/// </summary>
	public class ComponentForProductCompGroup : BaseBusinessObject
	{
		/// <summary>
		/// The parents are held only when given to the constructor or once read through the
		/// properties below.
		/// </summary>
		private ComponentForProductCompGroupAttributes _Attributes = new ComponentForProductCompGroupAttributes();
		private ComponentGroupForProduct _ComponentGroupForProduct = null;
		private ComponentOfProduct _ComponentOfProduct = null;

		public int IDComponentGroupForProduct { get { CheckAttributes("IDComponentGroupForProduct"); return _Attributes.IDComponentGroupForProduct; } }
		public int IDComponentOfProduct { get { CheckAttributes("IDComponentOfProduct"); return _Attributes.IDComponentOfProduct; } }

		public bool IsDefault
		{
			get { CheckAttributes("IsDefault"); return _Attributes.IsDefault; }
			set { _Attributes.IsDefault = SetAttrribute(ref _Attributes.IsDefault, value); }
		}

		public int Ordering
		{
			get { CheckAttributes("Ordering"); return _Attributes.Ordering; }
			set { _Attributes.Ordering = SetAttrribute(ref _Attributes.Ordering, value); }
		}

		public ComponentGroupForProduct ComponentGroupForProduct
		{
			get { return _ComponentGroupForProduct = GetPropertyValue("ComponentGroupForProduct", _ComponentGroupForProduct, IDComponentGroupForProduct); }
		}

		public ComponentOfProduct ComponentOfProduct
		{
			get { return _ComponentOfProduct = GetPropertyValue("ComponentOfProduct", _ComponentOfProduct, IDComponentOfProduct); }
		}

		/// <summary>
		/// Copies the settings of the row to the target.
		/// </summary>
		public void CloneItem(ComponentForProductCompGroup target)
		{
			// Copies only IsDefault and Ordering; the two keys of the target stay as they were.
			target.IsDefault = IsDefault;
			target.Ordering = Ordering;
		}

		/// <summary>
		/// A new row takes the keys the group and the component have by then.
		/// </summary>
		protected override void SaveAttrs(bool CheckVersion)
		{
			if (_SaveState == EnumSaveState.INSERTED)
			{
				// ComponentGroupForProduct.SaveAttrs saves its Components collection before its
				// join rows, and this copy of IDComponentOfProduct depends on that order.
				if (_ComponentGroupForProduct != null) _Attributes.IDComponentGroupForProduct = _ComponentGroupForProduct.PrimaryKey;
				if (_ComponentOfProduct != null) _Attributes.IDComponentOfProduct = _ComponentOfProduct.PrimaryKey;
			}
			base.SaveAttrs(CheckVersion);
		}

		protected override BaseAttributes Attributes
		{
			get { return _Attributes; }
		}

		public ComponentForProductCompGroup(BusinessCore inBusinessCore, int PrimaryKey) : base(inBusinessCore, PrimaryKey) { }

		public ComponentForProductCompGroup(BusinessCore inBusinessCore, ObjectData Data, string Property) : base(inBusinessCore, Data, Property) { }

		/// <summary>
		/// Neither argument is checked for null: a null group or component throws
		/// NullReferenceException when its PrimaryKey is read.
		/// </summary>
		public ComponentForProductCompGroup(BusinessCore inBusinessCore, ComponentGroupForProduct inGroup, ComponentOfProduct inComponent) : base(inBusinessCore)
		{
			_ComponentGroupForProduct = inGroup;
			_ComponentOfProduct = inComponent;
			_Attributes.IDComponentGroupForProduct = inGroup.PrimaryKey;
			_Attributes.IDComponentOfProduct = inComponent.PrimaryKey;
		}
	}

	/// <summary>
	/// Components of an assembly in its component group.
	/// </summary>
	public class ComponentForProductCompGroupCollection : BasicCollection
	{
		public ComponentForProductCompGroupCollection(BusinessCore inpBussinessCore, string inpName, BaseBusinessObject Owner)
			: base(inpBussinessCore, inpName, Owner) { }

		public ComponentForProductCompGroupCollection(BasicCollection inParentCollection)
			: base(inParentCollection) { }

		public ComponentForProductCompGroup this[int index]
		{
			// Casts each item, so an item of another type in the collection throws
			// InvalidCastException here.
			get { return (ComponentForProductCompGroup)GetObject(index); }
		}
	}
}
