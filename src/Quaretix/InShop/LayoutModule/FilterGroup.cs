/*
 * Wraps a filter group record as a business object of type FILTERGROUP, loaded by primary key, by
 * external ID or from existing object data. Its key fields live in a FilterGroupAttributes
 * instance that is returned to the base class through Attributes. The linked user text is resolved
 * lazily from IDUserText, and strIdent reads its identifier through that link.
 */
using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.MicroCore;
namespace Quaretix.InShop.LayoutModule
{
	public class FilterGroup : ISObjectBase
	{
		public FilterGroup(BusinessCore inBusinessCore, int PrimaryKey)
			:base(inBusinessCore, PrimaryKey)
		{}

		public FilterGroup(BusinessCore inBusinessCore, string inExternalID, int NestID, bool InvokeErrorOnMissing)
			: base((int)ISObjectTypeEnum.FILTERGROUP, inBusinessCore, inExternalID, NestID, InvokeErrorOnMissing)
		{
		}

		public FilterGroup(BusinessCore inBusinessCore, ObjectData Data, string Property)
			: base(inBusinessCore, Data, Property)
		{ }

		public FilterGroup(BusinessCore inBusinessCore)
			:base((int)ISObjectTypeEnum.FILTERGROUP, inBusinessCore)
		{ }

		/// <summary>
		/// Holds the raw key values; the base class reaches it through the Attributes override
		/// below.
		/// </summary>
		FilterGroupAttributes _Attributes = new FilterGroupAttributes();
		protected override BaseAttributes Attributes
		{
			get
			{
				return _Attributes;
			}
		}

		public int IDFilterGroup
		{
			get
			{
				// CheckAttributes runs with the property name before the raw field is read, so the
				// base class can prepare the attributes first.
				this.CheckAttributes("IDFilterGroup");
				return this._Attributes.IDFilterGroup;
			}
		}

		public int IDUserText
		{
			get
			{
				this.CheckAttributes("IDUserText");
				return this._Attributes.IDUserText;
			}
		}

		UserText _UserText;
		ISObject _ISObject;
		public string strIdent
		{
			get
			{
				return this.UserText.UserTextIdentifier;
			}
		}

		public UserText UserText
		{
			get
			{
				// The value GetPropertyValue returns is stored back in _UserText, so later reads
				// reuse it with the same IDUserText.
				return this._UserText = this.GetPropertyValue("UserText", this._UserText, this.IDUserText);
			}
			set
			{
				// Assigning null passes int.MinValue as the new key, the same value that marks
				// IDUserText as unset in the attributes.
				this._UserText = this.SetProperty(this._UserText, value, ref this._Attributes.IDUserText, value != null ? value.IDUserText : int.MinValue);
			}
		}

		public FilterCollection Filters
		{
			get
			{
				return this._Filters;
			}
		}

		FilterCollection _Filters;
	}
}
