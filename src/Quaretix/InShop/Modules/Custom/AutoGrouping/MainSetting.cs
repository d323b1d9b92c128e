/*
 * Holds the settings for one product grouping, read from XML or from a settings subsection under a
 * key prefix and written back to that subsection. The grouping value field, the NewMainSetting for
 * new main products and the GroupingConditions tree each load, save and copy themselves under
 * sub-prefixes. This class handles its own flags itself. CopyTo makes a deep copy, and Equals
 * compares every field.
 */
using System;
using System.Collections.Generic;
using Quaretix.InShop.BusinessLayer;
using System.Xml;

namespace Quaretix.InShop.Modules.Custom.AutoGrouping
{
	public class MainSetting
	{
		public bool IsMainProduct = true;

		public FieldValueSetting GroupingValueField = new FieldValueSetting();

		public bool SetSaleForbidden = true;
    public bool CreateNewOnlyWhenMarkedExists = false;
		public GroupingConditions Conditions = new GroupingConditions();
		public bool UseConditions = false;
		/// <summary>
		/// It has no initializer, so it stays null until LoadFromXml, Load or CopyTo assigns it.
		/// GetNewCatalogueNumber needs it set.
		/// </summary>
		public NewMainSetting NewMainSetting;
    public bool MergeProperties = false;

		internal void LoadFromXml(XmlNode node)
		{
			// Each flag passes its current value as the fallback, so a missing element keeps the
			// field as it was.
			IsMainProduct = Functions.asBoolXmlNode(node, "IsMainProduct", IsMainProduct);
			GroupingValueField = new FieldValueSetting();
			XmlNode nodeGroupingValueField = node.SelectSingleNode("GroupingValueField");
			GroupingValueField.LoadFromXml(nodeGroupingValueField);
			SetSaleForbidden = Functions.asBoolXmlNode(node, "SetSaleForbidden|SaleForbidden", SetSaleForbidden);

			// A new instance is made even when the element is absent, so its own defaults apply.
			NewMainSetting = new NewMainSetting();
			XmlNode newMainSetting = node.SelectSingleNode("NewMainSetting");
			if (newMainSetting != null)
			{
				NewMainSetting.LoadFromXml(newMainSetting);
			}

			CreateNewOnlyWhenMarkedExists = Functions.asBoolXmlNode(node, "CreateNewOnlyWhenMarkedExists", CreateNewOnlyWhenMarkedExists);
			XmlNode conditionsNode = node.SelectSingleNode("Conditions");
			// Without a Conditions element the tree is emptied and its operator goes back to AND.
			if (conditionsNode != null)
				Conditions.LoadFromXml(conditionsNode);
			else
				Conditions.Clear();
			UseConditions = Functions.asBoolXmlNode(node, "UseConditions", UseConditions);
		}

		/// <summary>
		/// podle nastavení nových nadřízených produktů vytvoří nové katalogové číslo nadřízeného produktu
		/// </summary>
		internal string GetNewCatalogueNumber(string strGroupingValue) // GroupingValue
		{
			// Example: grouping value "123" gives "MAIN-123" when the prefix option is off, or
			// "X-123" with prefix "X-".
			if (!NewMainSetting.UseCatalogueNumberPrefix)
				return "MAIN-" + strGroupingValue;
			else
				return NewMainSetting.CatalogueNumberPrefix + strGroupingValue;
		}

		internal void Load(GlobalSettSubSection subSection, string ident)
		{
			// Keys are the prefix plus a fixed suffix. With ident "G" this reads
			// "G.IsMainProduct", and the nested parts use "G.GVField", "G.New" and "G.Conds".
			IsMainProduct = Functions.asBool(subSection.GetSettValue(ident + ".IsMainProduct"), IsMainProduct);
			GroupingValueField = new FieldValueSetting();
			GroupingValueField.Load(subSection, ident + ".GVField");
			SetSaleForbidden = Functions.asBool(subSection.GetSettValue(ident + ".SetSaleForbidden"), SetSaleForbidden);
			NewMainSetting = new NewMainSetting();
			NewMainSetting.Load(subSection, ident + ".New");
			MergeProperties = Functions.asBool(subSection.GetSettValue(ident + ".MergeProperties"), MergeProperties);
			CreateNewOnlyWhenMarkedExists = Functions.asBool(subSection.GetSettValue(ident + ".MarkedExists"), CreateNewOnlyWhenMarkedExists);
			// Tree loading appends children, so emptying the tree first keeps a reload from
			// duplicating them.
			Conditions.Clear();
			Conditions.Load(subSection, ident + ".Conds");
			UseConditions = Functions.asBool(subSection.GetSettValue(ident + ".UseConditions"), UseConditions);
		}

		internal void Save(GlobalSettSubSection subSection, string ident)
		{
			if (GroupingValueField != null)
				GroupingValueField.Save(subSection, ident + ".GVField");
			subSection.SettGlobalValue(ident + ".SetSaleForbidden", SetSaleForbidden, true);
			subSection.SettGlobalValue(ident + ".MergeProperties", MergeProperties, true);
			if (NewMainSetting != null)
				NewMainSetting.Save(subSection, ident + ".New");
			subSection.SettGlobalValue(ident + ".MarkedExists", CreateNewOnlyWhenMarkedExists, true);
			// An empty tree is written too: its count of 0 stops loading the older Conds keys.
			if (Conditions != null)
			{
				Conditions.Save(subSection, ident + ".Conds");
			}
			subSection.SettGlobalValue(ident + ".UseConditions", UseConditions, true);
			subSection.SettGlobalValue(ident + ".IsMainProduct", IsMainProduct, true);
		}

		internal void CopyTo(MainSetting target)
		{
			target.IsMainProduct = IsMainProduct;
			target.CreateNewOnlyWhenMarkedExists = CreateNewOnlyWhenMarkedExists;
			target.SetSaleForbidden = SetSaleForbidden;
			target.MergeProperties = MergeProperties;
			if (GroupingValueField != null)
			{
				target.GroupingValueField = new FieldValueSetting();
				GroupingValueField.CopyTo(target.GroupingValueField);
			}
			else
				target.GroupingValueField = null;
			if (NewMainSetting != null)
			{
				target.NewMainSetting = new NewMainSetting();
				NewMainSetting.CopyTo(target.NewMainSetting);
			}
			else
				target.NewMainSetting = null;
			// The target always ends with a new, non-null GroupingConditions. The copy goes into a
			// new instance, so the target's previous tree object is not changed.
			if (Conditions != null)
			{
				target.Conditions = new GroupingConditions();
				Conditions.CopyTo(target.Conditions);
			}
			else
				target.Conditions = new GroupingConditions();

			target.UseConditions = UseConditions;
		}

		/// <summary>
		/// true jestliže obsahují stejné hodnoty
		/// </summary>
		public static bool Equals(MainSetting setting1, MainSetting setting2)
		{
			if (setting1 == null && setting2 == null)
				return true;
			else
				if (setting1 == null || setting2 == null)
					return false;
				else
				{
					// Every field is compared without stopping early, and the condition trees must
					// also have the same runtime type.
					bool equals = true;
					equals &= setting1.CreateNewOnlyWhenMarkedExists == setting2.CreateNewOnlyWhenMarkedExists;
					equals &= setting1.IsMainProduct == setting2.IsMainProduct;

					equals &= setting1.SetSaleForbidden == setting2.SetSaleForbidden;

					equals &= setting1.MergeProperties == setting2.MergeProperties;

					equals &= FieldValueSetting.Equals(setting1.GroupingValueField, setting2.GroupingValueField);
					equals &= NewMainSetting.Equals(setting1.NewMainSetting, setting2.NewMainSetting);

					equals &= GroupingConditionTree.Equals(setting1.Conditions, setting2.Conditions);
					equals &= setting1.UseConditions == setting2.UseConditions;
					return equals;
				}
		}

	}
}
