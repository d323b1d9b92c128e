/*
 * A leaf condition of a grouping rule. It stores a field, an operator, a test value and a
 * character to count. It loads from XML or from the settings, saves to the settings, and
 * getSqlCondition turns it into a SQL predicate whose shape depends on the field's value type.
 */
using System;
using System.Globalization;
using System.Xml;
using Quaretix.InShop.BusinessLayer;

namespace Quaretix.InShop.Modules.Custom.AutoGrouping
{
	/// <summary>
	/// Leaf of the condition tree: compares a product field with a test value. Operators are those
	/// of the settings wizard: =, &lt;&gt;, &gt;, &gt;=, &lt;, &lt;=, contains, startswith, endswith,
	/// isempty, len, lengt, lenlt, countof, countofgt, countoflt, regexmatch, isset; a leading "!"
	/// negates.
	/// </summary>
	public class GroupingCondition : GroupingConditionItem
	{
		public FieldValueSetting FieldValue = new FieldValueSetting();
		public string Operator = "=";
		public string TestValue = string.Empty;
		public string CharToCount = string.Empty;

		internal override string GetNodeName()
		{
			return "condition";
		}

		public override void CopyTo(GroupingConditionItem aTarget)
		{
			// Copying into a different kind of condition item does nothing.
			GroupingCondition target = aTarget as GroupingCondition;
			if (target == null) return;
			FieldValue.CopyTo(target.FieldValue);
			target.Operator = Operator;
			target.TestValue = TestValue;
			target.CharToCount = CharToCount;
		}

		public static bool Equals(GroupingCondition item1, GroupingCondition item2)
		{
			// Two nulls are equal; otherwise all four settings must match.
			if (item1 == null && item2 == null) return true;
			if (item1 == null || item2 == null) return false;
			return FieldValueSetting.Equals(item1.FieldValue, item2.FieldValue) && item1.Operator == item2.Operator
				&& item1.TestValue == item2.TestValue && item1.CharToCount == item2.CharToCount;
		}

		public override void LoadFromXml(XmlNode node)
		{
			FieldValue.LoadFromXml(node);
			Operator = Functions.getNodeValue(node, "Operator", "=");
			TestValue = Functions.getNodeValue(node, "Value", string.Empty);
			CharToCount = Functions.getNodeValue(node, "Char", string.Empty);
		}

		public override void Load(GlobalSettSubSection subSection, string ident)
		{
			FieldValue.Load(subSection, ident + ".Field");
			// A setting that is not a string reads as null, which getSqlCondition and sqlString
			// treat as "=" and an empty string.
			Operator = subSection.GetSettValue(ident + ".Operator", "=") as string;
			TestValue = subSection.GetSettValue(ident + ".Value", string.Empty) as string;
			CharToCount = subSection.GetSettValue(ident + ".Char", string.Empty) as string;
		}

		public override void Save(GlobalSettSubSection subSection, string ident)
		{
			FieldValue.Save(subSection, ident + ".Field");
			subSection.SettGlobalValue(ident + ".Operator", Operator, true);
			subSection.SettGlobalValue(ident + ".Value", TestValue, true);
			subSection.SettGlobalValue(ident + ".Char", CharToCount, true);
		}

		private static string sqlString(string value)
		{
			// Builds a Unicode literal with doubled quotes: O'Neil becomes N'O''Neil', and null
			// becomes N''.
			return "N'" + (value ?? string.Empty).Replace("'", "''") + "'";
		}

		private static string likeString(string prefix, string value, string suffix)
		{
			// "[" is escaped first, so the brackets added for % and _ are not escaped again. With
			// contains, "50%" gives N'%50[%]%', which matches the characters literally.
			string escaped = (value ?? string.Empty).Replace("[", "[[]").Replace("%", "[%]").Replace("_", "[_]");
			return sqlString(prefix + escaped + suffix);
		}

		private static string sqlNumber(string value)
		{
			double number;
			// A comma is read as a decimal point, so "2,5" gives 2.5. Text that does not parse
			// gives 0.
			if (!double.TryParse((value ?? string.Empty).Replace(',', '.'), NumberStyles.Float, CultureInfo.InvariantCulture, out number))
				number = 0;
			return number.ToString(CultureInfo.InvariantCulture);
		}

		internal override string getSqlCondition(ProductTables productTables, bool useDefLanguage)
		{
			Type valueType;
			string field = FieldValue.getSqlValueField(productTables, useDefLanguage, out valueType);
			// The operator is lowercased. A leading "!" negates only if more follows, so
			// "!contains" becomes NOT (... LIKE ...), while "!" alone falls to equality.
			string op = (Operator ?? "=").ToLower();
			bool negate = op.StartsWith("!") && op.Length > 1;
			if (negate) op = op.Substring(1);

			string sql;
			// For a boolean field the operator and test value are ignored; the predicate is "field
			// is true", with NULL counted as false.
			if (valueType == typeof(bool))
			{
				sql = "IsNull(" + field + ", 0) = 1";
			}
			else if (valueType == typeof(string))
			{
				// NULL text counts as empty. The count is the drop in length after removing
				// CharToCount, so "a-b-c" with "-" gives 5 - 3 = 2.
				string text = "IsNull(" + field + ", '')";
				string count = "(Len(" + text + ") - Len(Replace(" + text + ", " + sqlString(CharToCount) + ", '')))";
				switch (op)
				{
					case "contains": sql = text + " LIKE " + likeString("%", TestValue, "%"); break;
					case "startswith": sql = text + " LIKE " + likeString(string.Empty, TestValue, "%"); break;
					case "endswith": sql = text + " LIKE " + likeString("%", TestValue, string.Empty); break;
					case "isempty": sql = text + " = ''"; break;
					case "len": sql = "Len(" + text + ") = " + sqlNumber(TestValue); break;
					case "lengt": sql = "Len(" + text + ") > " + sqlNumber(TestValue); break;
					case "lenlt": sql = "Len(" + text + ") < " + sqlNumber(TestValue); break;
					case "countof": sql = count + " = " + sqlNumber(TestValue); break;
					case "countofgt": sql = count + " > " + sqlNumber(TestValue); break;
					case "countoflt": sql = count + " < " + sqlNumber(TestValue); break;
					// True when the database function returns a non-empty, non-NULL result.
					case "regexmatch": sql = "IsNull(_Common.dbo.RegexExtract(" + text + ", " + sqlString(TestValue) + ", 0), '') <> ''"; break;
					case "<>": sql = text + " <> " + sqlString(TestValue); break;
					// "=", and any operator not listed (">" and "<" included), compare strings for
					// equality.
					default: sql = text + " = " + sqlString(TestValue); break;
				}
			}
			else
			{
				// Other types compare numbers; the listed operators are inserted as they are, and
				// any other falls to equality.
				switch (op)
				{
					case "isempty": sql = field + " IS NULL"; break;
					case "<>": case ">": case ">=": case "<": case "<=":
						sql = field + " " + op + " " + sqlNumber(TestValue); break;
					default: sql = field + " = " + sqlNumber(TestValue); break;
				}
			}
			return negate ? "NOT (" + sql + ")" : sql;
		}

		public override string ToString()
		{
			// The readable form: field Name, countof, "-", 2 gives "Name countof '-' 2".
			return FieldValue.ValueField + " " + Operator + (string.IsNullOrEmpty(CharToCount) ? string.Empty : " '" + CharToCount + "'") + " " + TestValue;
		}
	}
}
