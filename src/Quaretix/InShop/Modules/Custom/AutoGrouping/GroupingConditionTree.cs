/*
 * Builds a tree of grouping conditions and turns it into one SQL condition string. Inner nodes
 * join their children with AND, OR or NOT. A tree is read from XML or from a settings subsection
 * and written back to the subsection. createNode maps a node name to a new empty node on every
 * reading and copying path, and GetNodeName supplies that name when saving or copying. Loading
 * appends children, so a tree is cleared before it is reused, and the GroupingConditions root
 * refuses NOT.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Quaretix.InShop.BusinessLayer;
using System.Xml;

namespace Quaretix.InShop.Modules.Custom.AutoGrouping
{
	public class GroupingConditionTree : GroupingConditionItem
	{
		protected List<GroupingConditionItem> childItems; //Conditions nebo GroupingCondition

		private LogicalOperatorEnum _LogicalOperator;
		public virtual LogicalOperatorEnum LogicalOperator { get { return _LogicalOperator; } set { _LogicalOperator = value; } }

		public List<GroupingConditionItem> ChildItems { get { return childItems; } }

		public GroupingConditionTree()
			: base()
		{
			LogicalOperator = LogicalOperatorEnum.AND;
			childItems = new List<GroupingConditionItem>();
		}

		/// <summary>
		/// Case is ignored and all four tree names give the same node type; the caller's load or
		/// copy sets its operator afterwards. Any other name returns null.
		/// </summary>
		private static GroupingConditionItem createNode(string nodeName)
		{
			switch (nodeName.ToLower())
			{
				case "and":
				case "or":
				case "not":
				case "conditions":
					return new GroupingConditionTree();
				case "condition":
					return new GroupingCondition();
			}
			return null;
		}

		public void Clear()
		{
			LogicalOperator = LogicalOperatorEnum.AND;
			childItems.Clear();
		}

		/// <summary>
		/// Makes a deep copy. The target is cleared, then each child is rebuilt from its node name
		/// and filled by its own CopyTo. A target that is not a tree is left unchanged.
		/// </summary>
		public override void CopyTo(GroupingConditionItem aTarget)
		{
			if (aTarget is GroupingConditionTree)
			{
				GroupingConditionTree target = aTarget as GroupingConditionTree;
				target.Clear();
				target.LogicalOperator = LogicalOperator;
				for (int i = 0; i < childItems.Count; i++)
				{
					GroupingConditionItem srcItem = childItems[i];
					GroupingConditionItem targItem = createNode(srcItem.GetNodeName());
					srcItem.CopyTo(targItem);
					target.childItems.Add(targItem);
				}
			}
		}

		/// <summary>
		/// Two trees are equal only if they have the same runtime type, operator and child count
		/// and their children are pairwise equal in order. A leaf at the same position as a subtree
		/// gives false at once.
		/// </summary>
		public static bool Equals(GroupingConditionTree item1, GroupingConditionTree item2)
		{
			if (item1 == null && item2 == null)
				return true;
			else
				if (item1 == null || item2 == null)
					return false;
				else
					if (item1.GetType() != item2.GetType())
						return false;
					else
						if (!(item1.LogicalOperator == item2.LogicalOperator))
							return false;
						else
							if (item1.childItems == null && item2.childItems == null)
							{
								return true;
							}
							else
								if (item1.childItems == null || item2.childItems == null)
									return false;
								else
									if (!(item1.childItems.Count == item2.childItems.Count))
										return false;
									else
									{
										bool equals = true;
										for (int i = 0; i < item1.ChildItems.Count; i++)
										{
											GroupingConditionItem srcItem = item1.ChildItems[i];
											GroupingConditionItem targItem = item2.ChildItems[i];
											if (srcItem is GroupingCondition && targItem is GroupingCondition)
											{
												equals &= GroupingCondition.Equals(srcItem as GroupingCondition, targItem as GroupingCondition);
											}
											else
												if (srcItem is GroupingConditionTree && targItem is GroupingConditionTree)
													equals &= GroupingConditionTree.Equals(srcItem as GroupingConditionTree, targItem as GroupingConditionTree);
												else
													return false;
										}
										return equals;
									}
		}

		internal override string GetNodeName()
		{
			return "conditions";
		}

		/// <summary>
		/// Non-empty child conditions are wrapped in parentheses and joined by the operator, and
		/// empty ones are skipped. Example: children "a", "" and "b" under OR give "(a) OR (b)",
		/// and under NOT give "NOT ((a) AND (b))". No usable child gives an empty string, which a
		/// parent tree then skips.
		/// </summary>
		internal override string getSqlCondition(ProductTables productTables, bool useDefLanguage)
		{
			string sql = string.Empty;
			for (int i = 0; i < childItems.Count; i++)
			{
				string childSql = childItems[i].getSqlCondition(productTables, useDefLanguage);
				if (!string.IsNullOrEmpty(childSql))
				{
					if (!string.IsNullOrEmpty(sql))
						sql += " " + (LogicalOperator == LogicalOperatorEnum.NOT ? "AND" : LogicalOperator.ToString()) + " ";
					sql += "(" + childSql + ")";
				}
			}
			if (LogicalOperator == LogicalOperatorEnum.NOT && !string.IsNullOrEmpty(sql))
				sql = "NOT (" + sql + ")";
			return sql;
		}

		/// <summary>
		/// The operator comes from the element name (and, or, not), or for a conditions element
		/// from its operator attribute. A missing or unparseable value becomes AND.
		/// </summary>
		public override void LoadFromXml(XmlNode node)
		{
			string strLogicalOperator = node.Name;

			if (node.Name.ToLower() == "conditions")
				strLogicalOperator = Functions.getNodeValue(node, "@operator");
			if (string.IsNullOrEmpty(strLogicalOperator))
				strLogicalOperator = "AND";

			LogicalOperatorEnum logicalOperatorEnum;
			if (Enum.TryParse<LogicalOperatorEnum>(strLogicalOperator.ToUpper(), out logicalOperatorEnum))
			{
				// On a GroupingConditions root a parsed NOT makes this setter throw.
				LogicalOperator = logicalOperatorEnum;
			}
			else
				LogicalOperator = LogicalOperatorEnum.AND;

			XmlNodeList childNodes = node.SelectNodes("AND|and|And|OR|or|Or|Condition|condition|CONDITION|conditions|Conditions|CONDITIONS");
			foreach (XmlNode childNode in childNodes)
			{
				GroupingConditionItem childItem = createNode(childNode.Name);
				if (childItem != null)
				{
					childItem.LoadFromXml(childNode);
					childItems.Add(childItem);
				}
			}
		}

		/// <summary>
		/// Reads ident.Op, ident.Count and, for each 1-based index N, ident.Type.N, with the
		/// child's own keys under ident.N. Example: with ident "S.Conds" the second child's type is
		/// at "S.Conds.Type.2" and its operator at "S.Conds.2.Op". A child with an unknown type
		/// name is skipped.
		/// </summary>
		public override void Load(GlobalSettSubSection subSection, string ident)
		{

			string strLogicalOperator = subSection.GetSettValue(ident + ".Op", string.Empty) as string;

			if (string.IsNullOrEmpty(strLogicalOperator))
				strLogicalOperator = "AND";

			LogicalOperatorEnum logicalOperatorEnum;
			if (Enum.TryParse<LogicalOperatorEnum>(strLogicalOperator.ToUpper(), out logicalOperatorEnum))
			{
				LogicalOperator = logicalOperatorEnum;
			}
			else
				LogicalOperator = LogicalOperatorEnum.AND;

			int nodes = Functions.asInteger(subSection.GetSettValue(ident + ".Count"), 0);
			for (int i = 0; i < nodes; i++)
			{
				int newIdent = i + 1;
				string nodeType = subSection.GetSettValue(ident + ".Type." + newIdent.ToString(), string.Empty) as string;
				GroupingConditionItem child = createNode(nodeType);
				if (child != null)
				{
					child.Load(subSection, ident + "." + newIdent.ToString());
					childItems.Add(child);
				}				
			}

		}

		/// <summary>
		/// Writes the key layout that Load reads. Every subtree is saved as "conditions", so Load
		/// recreates it as a plain tree and restores its operator, NOT included, from its .Op key.
		/// </summary>
		public override void Save(GlobalSettSubSection subSection, string ident)
		{
			subSection.SettGlobalValue(ident + ".Op", LogicalOperator.ToString(),true);
			subSection.SettGlobalValue(ident + ".Count", childItems.Count,true);
			for (int i = 0; i < childItems.Count; i ++)
			{
				int newIdent = i + 1;
				string nodeName = childItems[i].GetNodeName();
				subSection.SettGlobalValue(ident + ".Type." + newIdent.ToString(), nodeName,true);
				childItems[i].Save(subSection, ident + "." + newIdent.ToString());
			}

		}
	}


	public class GroupingConditions : GroupingConditionTree
	{
		public bool IsEmpty { get { return childItems == null || childItems.Count == 0; } }

		public override LogicalOperatorEnum LogicalOperator
		{
			get
			{
				return base.LogicalOperator;
			}
			set
			{
				// The base constructor and Clear assign AND through this setter, so only an
				// explicit NOT reaches the throw.
				if (value == LogicalOperatorEnum.NOT)
					throw new InvalidOperationException("Operator NOT is not applicable on conditions root");
				base.LogicalOperator = value;
			}
		}
	}

}
