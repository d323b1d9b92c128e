/*
 * Abstract base for the nodes of a grouping condition tree. Every hook for SQL, XML and settings
 * loading, saving, naming and copying does nothing or returns an empty string, so a subclass
 * overrides only what it supports.
 */
using Quaretix.InShop.BusinessLayer;
using System.Xml;

namespace Quaretix.InShop.Modules.Custom.AutoGrouping
{
	public enum GroupingProductTypeEnum { Main, Item }

	public enum LogicalOperatorEnum { AND, OR, NOT }

	public enum PositionTypeEnum { Fixed, FirstChar, SecondChar, LastChar, End }

	public enum PropertyIdentTypeEnum { Name, Description, UniqueID, TextID }

	public abstract class GroupingConditionItem
	{
		

		internal virtual string getSqlCondition(ProductTables productTables, bool useDefLanguage)
		{
			return string.Empty;
		}

		public virtual void LoadFromXml(XmlNode node)
		{
			//do nothing
		}

		public virtual void Load(GlobalSettSubSection subSection, string ident)
		{
			//do nothing
		}

				public virtual void Save(GlobalSettSubSection subSection, string ident)
		{
			//do nothing
		}

		/// <summary>
		/// The returned name is what GroupingConditionTree.createNode turns back into a node when
		/// loading and copying.
		/// </summary>
		internal virtual string GetNodeName()
		{
			return string.Empty;
		}

		public virtual void CopyTo(GroupingConditionItem target)
		{
			//nothing
		}
	}

}
