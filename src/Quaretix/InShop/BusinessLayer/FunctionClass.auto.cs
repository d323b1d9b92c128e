/*
 * Exposes a function class record from the user rights area as a business object built on
 * ISObjectBase. Each property except the key first calls CheckAttributes with its own name, then
 * reads the matching field of the FunctionClassAttributtes instance. Each setter passes that field
 * by reference to SetAttrribute and stores the result back. The base reaches the same instance
 * through Attributes and the data module through Get_Module, so CreateAttributes must run before
 * any property is used.
 */
namespace Quaretix.InShop.BusinessLayer
{
    using Quaretix.InShop.MicroCore;
    using Catalogue = Quaretix.InShop.MicroCore.Catalogue;
    using Products = Quaretix.InShop.MicroCore.Catalogue.Products;
    using Prices = Quaretix.InShop.MicroCore.Catalogue.Prices;
    using Bases = Quaretix.InShop.MicroCore.Bases;
    using Users = Quaretix.InShop.MicroCore.Users;
    using Exceptions = Quaretix.InShop.Misc.Exceptions;

	public partial class FunctionClass : Quaretix.InShop.BusinessLayer.ISObjectBase
	{
		/// <summary>
		/// Created lazily by CreateAttributes.
		/// </summary>
		private Quaretix.InShop.MicroCore.Users.Rights.FunctionClassAttributtes _Attributes;
		public int IDFunctionClass
		{
			// The key is read without CheckAttributes, so _Attributes must already exist when this
			// is called.
			get { return _Attributes.IDFunctionClass;}
		}
		public string Description
		{
			get	{ CheckAttributes("Description");
				return _Attributes.Description;}
			set	{ _Attributes.Description = SetAttrribute(ref _Attributes.Description, value);}
		}
		public string ShortName
		{
			get	{ CheckAttributes("ShortName");
				return _Attributes.ShortName;}
			set	{ _Attributes.ShortName = SetAttrribute(ref _Attributes.ShortName, value);}
		}
		public bool DefaultRight
		{
			get	{ CheckAttributes("DefaultRight");
				return _Attributes.DefaultRight;}
			set	{ _Attributes.DefaultRight = SetAttrribute(ref _Attributes.DefaultRight, value);}
		}
		public bool Removable
		{
			get	{ CheckAttributes("Removable");
				return _Attributes.Removable;}
			set	{ _Attributes.Removable = SetAttrribute(ref _Attributes.Removable, value);}
		}
		public bool Interface
		{
			get	{ CheckAttributes("Interface");
				return _Attributes.Interface;}
			set	{ _Attributes.Interface = SetAttrribute(ref _Attributes.Interface, value);}
		}

		/// <summary>
		/// Makes sure the attributes exist before any load or access.
		/// </summary>
		protected override void CreateAttributes()
		{
			// The null check keeps an existing instance, so a repeat call does not discard loaded
			// values.
			if (_Attributes == null) _Attributes = new Quaretix.InShop.MicroCore.Users.Rights.FunctionClassAttributtes();
		}
        
		protected override BaseAttributes Attributes
		{
			get { return _Attributes; }
		}

		protected override BaseModule Get_Module()
		{
			return _BusinessCore.MicroCore.Users.Rights.FunctionClass;
		}

		protected override void SaveAttrs( bool CheckVersion )
		{	
			base.SaveAttrs( CheckVersion );
		}
	}
}
