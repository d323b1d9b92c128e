using System.Collections.Generic;

namespace Quaretix.InShop.BusinessLayer
{
	/// <summary>
	/// What identifies an object across databases (see BaseBusinessObject.GetObjectIdentity): a
	/// single column value or a node of the identities of its keys.
	/// </summary>
	public abstract class BaseIdentity
	{
		public string Property;
		public bool IsPrimaryKey;

		protected BaseIdentity(string inProperty, bool inIsPrimaryKey)
		{
			Property = inProperty;
			IsPrimaryKey = inIsPrimaryKey;
		}
	}

	/// <summary>
	/// Identity given by one column.
	/// </summary>
	public class IdentityValue : BaseIdentity
	{
		public string Column;

		public IdentityValue(string inProperty, string inColumn, bool inIsPrimaryKey)
			: base(inProperty, inIsPrimaryKey)
		{
			Column = inColumn;
		}
	}

	/// <summary>
	/// Identity value of an object, filled with the value it has.
	/// </summary>
	public class ISIdentityValue : IdentityValue
	{
		public object Value;

		public ISIdentityValue(string inProperty, string inColumn, bool inIsPrimaryKey)
			: base(inProperty, inColumn, inIsPrimaryKey) { }
	}

	/// <summary>
	/// Identity made of the identities of several keys.
	/// </summary>
	public class IdentityNode : BaseIdentity
	{
		public List<BaseIdentity> Values = new List<BaseIdentity>();

		public IdentityNode(string inProperty, bool inIsPrimaryKey)
			: base(inProperty, inIsPrimaryKey) { }
	}
}
