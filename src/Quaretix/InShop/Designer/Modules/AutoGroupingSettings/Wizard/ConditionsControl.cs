/*
 * Edits a tree of product grouping conditions in a TreeView. Group nodes carry a
 * GroupingConditionTree (AND, OR or NOT) in their Tag, leaf nodes carry a GroupingCondition, and
 * each group built here ends with an untagged grey placeholder node. Setting Conditions rebuilds
 * the tree through showConditions, showConditionTree and appendNode. Reading it walks the tree
 * through acceptConditionsTree, skipping untagged nodes. Selecting a node switches the bottom
 * panel between the condition editor and the group-operator editor; editor change handlers write
 * into CurrentCondition and refresh the node caption. A counter suppresses that write-back while
 * code fills the editors, and drag and drop moves tagged nodes between groups.
 */
using Quaretix.InShop.Designer.GUI.Dialogs;
using Quaretix.InShop.Designer.Languages;
using Quaretix.InShop.Modules.Custom.AutoGrouping;

namespace Quaretix.InShop.Designer.Modules.AutoGroupingSettings.Wizard
{
	using System;
	using System.Collections.Generic;
	using System.ComponentModel;
	using System.Data;
	using System.Drawing;
	using System.Text;
	using System.Windows.Forms;

	[Localisation(ControlName = "AGSettingsWizard.ConditionsControl")]
	public partial class ConditionsControl : UserControl
	{
		/* Pojmenování:
		 * - Field - sloupec v tabulkle produktu, např. název, katalogové číslo
		 * - Operator - logický výraz, ">", "<", "=", ...
		 * - Test value - testovaná hodnota; porovnávaná hodnota, jejíž obsah je zdrojem pro porovnání
		 */

		/// <summary>Vstupní parametry konfigurace</summary>
		static string[] fields             = { "CatalogueNumber", "Name", "EAN", "Text1", "Text2", "Text3", "Text4", "Text5", "Number1", "Number2", "Number3", "Number4", "Number5", "Tip", "Action", "Newbie", "Sale", "Preparing", "Sign1", "Sign2", "Sign3", "Sign4", "Sign5", "Sign6", "Sign7", "Sign8", "Sign9", "Sign10", "AGHidden" };
		/// <summary>
		/// Lower-case names compared against lower-cased input. isStringField treats any field
		/// outside the number and bool lists as a string field, so string classification does not
		/// depend on this list.
		/// </summary>
		static string[] textFields         = { "cataloguenumber", "name", "ean", "text1", "text2", "text3", "text4", "text5" };
		static string[] numberFields       = { "number1", "number2", "number3", "number4", "number5" };
		static string[] boolFields         = { "tip", "action", "newbie", "sale", "preparing", "sign1", "sign2", "sign3", "sign4", "sign5", "sign6", "sign7", "sign8", "sign9", "sign10", "aghidden" };

		/// <summary>
		/// fillOperators selects index 0 after filling, so the first entry of each list is the
		/// default operator: "=" for number and string fields, "isset" for bool fields.
		/// </summary>
		static string[] numberOperators    = { "=", "<>", ">", ">=", "<", "<=", "isempty", "!isempty" };
		/// <summary>
		/// The len and countof entries take an integer test value from eNumValue; the other binary
		/// entries take free text from eValue.
		/// </summary>
		static string[] stringOperators    = { "=", "<>", "contains", "!contains", "startswith", "!startswith", "endswith", "!endswith", "isempty", "!isempty", "len", "!len", "lengt", "lenlt", "countof", "!countof", "countofgt", "countoflt", "regexmatch" };
		static string[] boolOperators      = { "isset", "!isset" };

		/// <summary>
		/// Subsets used to decide which value editor is visible and whether TestValue is parsed as
		/// an integer.
		/// </summary>
		static string[] stringLenOperators     = { "len", "!len", "lengt", "lenlt" };
		static string[] stringCharCountOperators = { "countof", "!countof", "countofgt", "countoflt" };

		/// <summary>
		/// Operators that need no test value: the caption omits the value and eValue is hidden.
		/// </summary>
		static string[] unaryOperators     = { "isempty", "!isempty", "isset", "!isset" };

		#region Events lock
		/// <summary>
		/// A counter rather than a flag, so nested lock and unlock pairs only release the handlers
		/// when the outermost pair ends.
		/// </summary>
		private int _eventsLock = 0;

		private void lockEvents()
		{
			_eventsLock++;
		}

		private void unlockEvents()
		{
			// The guard keeps the counter from going negative when unlock is called more often
			// than lock.
			if (_eventsLock > 0) _eventsLock--;
		}

		private bool eventsLocked()
		{
			return _eventsLock > 0;
		}
		#endregion

		/// <summary>
		/// InitializeComponent must run first to create the combos. The fill methods then replace
		/// the item lists, so cbField indexes line up with the fields array.
		/// </summary>
		public ConditionsControl()
		{
			InitializeComponent();

			fillComboFields();
			fillLogicalOperators();

			UpdateGUI();
		}

		/// <summary>
		/// Localization is skipped when no language manager exists, and the designer texts remain.
		/// </summary>
		private void UpdateGUI()
		{
			if (InstanceInfo.Infrastructure != null  &&  InstanceInfo.Infrastructure.LanguageManager != null)
				InstanceInfo.Infrastructure.LanguageManager.LocalizeControl(this);
		}

		/// <summary>
		/// The getter builds a new GroupingConditions from the tree on every call; the setter
		/// rebuilds the whole tree.
		/// </summary>
		[Browsable(false)]
		public GroupingConditions Conditions
		{
			get { return acceptConditionsTree(); }
			set { showConditions(value); }
		}

		#region Conditions GUI
		
		/// <summary>
		/// The tree is rebuilt under the lock and the lock is released before selecting.
		/// AfterSelect then loads the editors; showCondition takes its own lock. With a null
		/// argument the root stays untagged and gets no placeholder.
		/// </summary>
		private void showConditions(GroupingConditions conditions)
		{
			lockEvents();
			try
			{
				treeView1.BeginUpdate();
				treeView1.Nodes.Clear();
				treeView1.Nodes.Add("Skupina podmínek AND");
				
				showConditionTree(treeView1.Nodes[0], conditions);
				treeView1.ExpandAll();
				treeView1.EndUpdate();
			}
			finally
			{
				unlockEvents();
			}

			// Selection happens after EndUpdate. If the root has children, the first child is
			// selected: the first stored item, or the placeholder when the group is empty.
			treeView1.SelectedNode = treeView1.Nodes[0];

			// Vybrat první existující podmínku
			if (treeView1.SelectedNode.Nodes.Count > 0)
			{
				treeView1.SelectedNode = treeView1.Nodes[0].Nodes[0];
				if (cbField.CanFocus) cbField.Focus();
			}
		}

		[Browsable(false)]
		internal GroupingCondition CurrentCondition
		{
			get { return getCurrentCondition(); }
			// Assigning a condition to the placeholder turns it into a real condition node. Its
			// grey colour is reset and a new placeholder is appended to the parent, so the group
			// still ends with one.
			set
			{
				if (treeView1.SelectedNode != null)
				{
					if (value != null  &&  treeView1.SelectedNode.Tag == null)
					{
						treeView1.SelectedNode.ForeColor = treeView1.ForeColor;
						addEmptyConditionNode(treeView1.SelectedNode.Parent);
					}
					treeView1.SelectedNode.Tag = value;
				}
			}
		}

		/// <summary>
		/// Returns null unless the selected node is tagged with a group.
		/// </summary>
		[Browsable(false)]
		internal GroupingConditionTree CurrentConditionGroup
		{
			get { return getCurrentConditionGroup(); }
		}

		/// <summary>
		/// The placeholder is untagged, so acceptConditionsTree skips it, and button1_Click and
		/// drag start ignore it. It is appended last, which later insertions at Count - 1 rely on.
		/// </summary>
		private void addEmptyConditionNode(TreeNode node)
		{
			TreeNode newNode = node.Nodes.Add(getText("NewConditionNode", "Nová podmínka"));
			newNode.ForeColor = System.Drawing.Color.Silver;
			node.Expand();
		}

		/// <summary>
		/// Combo indexes map directly onto the fields array. An index of -1 or past the end yields
		/// an empty name, which getFieldType treats as a string field.
		/// </summary>
		private string getFieldName(int comboIndex)
		{
			if (comboIndex != -1  &&  comboIndex < fields.Length)
				return fields[comboIndex];
			else
				return string.Empty;
		}

		/// <summary>
		/// Case-insensitive linear search. -1 means not found, and showCondition then clears the
		/// cbField selection.
		/// </summary>
		private int getFieldIndex(string fieldName)
		{
			for (int i = 0; i < fields.Length; i++)
			{
				if (fields[i].ToLower() == fieldName.ToLower())
					return i;
			}

			return -1;
		}

		/// <summary>
		/// Compares the lower-cased name, so "Tip" and "TIP" both match.
		/// </summary>
		public static bool isBoolField(string fieldName)
		{
			return Array.IndexOf(boolFields, fieldName.ToLower()) != -1;
		}

		public static bool isNumberField(string fieldName)
		{
			return Array.IndexOf(numberFields, fieldName.ToLower()) != -1;
		}

		/// <summary>
		/// Unknown or empty names also count as string fields.
		/// </summary>
		public static bool isStringField(string fieldName)
		{
			return !isNumberField(fieldName) && !isBoolField(fieldName);
		}

		public static bool isUnaryOperator(string op)
		{
			return Array.IndexOf(unaryOperators, op.ToLower()) != -1;
		}

		public static bool isLenOperator(string op)
		{
			return Array.IndexOf(stringLenOperators, op.ToLower()) != -1;
		}

		public static bool isCharCountOperator(string op)
		{
			return Array.IndexOf(stringCharCountOperators, op.ToLower()) != -1;
		}
		
		/// <summary>
		/// fillOperators uses this type to pick the operator list: bool gives boolOperators, double
		/// gives numberOperators, and anything else gives stringOperators.
		/// </summary>
		private Type getFieldType(string fieldName)
		{
			if (isBoolField(fieldName))
				return typeof(bool);
			else if (isNumberField(fieldName))
				return typeof(double);
			else
				return typeof(string);
		}

		/// <summary>
		/// With no default, a missing text becomes an empty string.
		/// </summary>
		private static string getText(string key)
		{
			return getText(key, string.Empty);
		}

		/// <summary>
		/// Keys get the control prefix; for example, "Operator.len" is looked up as
		/// "AGSettingsWizard.ConditionsControl.Operator.len". An empty or missing result, or no
		/// language manager, returns def.
		/// </summary>
		private static string getText(string key, string def)
		{
			if (InstanceInfo.Infrastructure != null  &&  InstanceInfo.Infrastructure.LanguageManager != null)
			{
				string s = InstanceInfo.Infrastructure.LanguageManager.GetString("AGSettingsWizard.ConditionsControl." + key);
				if (string.IsNullOrEmpty(s)) s = def;
				return s;
			}
			else
				return def;
		}

		#endregion

		#region Combos
		
		/// <summary>
		/// Adds one localized label per fields entry, in the same order. With no language manager
		/// every label is an empty string.
		/// </summary>
		private void fillComboFields()
		{
			cbField.Items.Clear();
			for (int i = 0; i < fields.Length; i++)
			{
				string field = fields[i];
				string s = getText("Field." + field);
				cbField.Items.Add(s);
			}
		}

		/// <summary>
		/// Items are enum values, not text; cbLogicalOperator_Format supplies the display text, and
		/// showLogicalOperator selects by value. NOT is not offered because a NOT group hides this
		/// combo.
		/// </summary>
		private void fillLogicalOperators()
		{
			cbLogicalOperator.Items.Clear();
			cbLogicalOperator.Items.Add(LogicalOperatorEnum.AND);
			cbLogicalOperator.Items.Add(LogicalOperatorEnum.OR);
		}

		/// <summary>
		/// Items are raw operator keys. Setting SelectedIndex to 0 raises
		/// cbOperator_SelectedIndexChanged, which updates editor visibility and, when unlocked,
		/// stores the first operator in the current condition.
		/// </summary>
		private void fillOperators(Type type)
		{
			cbOperator.BeginUpdate();
			cbOperator.Items.Clear();

			string[] ops = stringOperators;
			if (type == typeof(double)) ops = numberOperators;
			if (type == typeof(bool)) ops = boolOperators;

			for (int i = 0; i < ops.Length; i++)
			{
				string op = ops[i];
				cbOperator.Items.Add(op);
			}

			cbOperator.SelectedIndex = 0;
			cbOperator.EndUpdate();
		}

		/// <summary>
		/// Only the displayed text is translated; SelectedItem stays the raw key, or the key itself
		/// is shown when no text exists.
		/// </summary>
		private void cbOperator_Format(object sender, ListControlConvertEventArgs e)
		{
			string s = getText("Operator." + e.Value);
			if (!string.IsNullOrEmpty(s))
			{
				e.Value = s;
			}
		}
		
		/// <summary>
		/// Picking a field refills the operator list, which also resets an existing condition's
		/// operator to the first entry of the new list. On the placeholder, a user choice creates a
		/// condition through the CurrentCondition setter and seeds its operator and text before the
		/// field is stored.
		/// </summary>
		private void cbField_SelectedIndexChanged(object sender, EventArgs e)
		{
			if (cbField.SelectedIndex == -1)
				return;
			
			string fieldName = getFieldName(cbField.SelectedIndex);
			Type fieldType = getFieldType(fieldName);

			fillOperators(fieldType);

			// If this event is caused by some program code, unlock events - not lock!
			if (!eventsLocked())
			{
				if (CurrentCondition == null)
				{
					CurrentCondition = new GroupingCondition();
					if (cbOperator.SelectedItem == null)
					{
						// Locked so the operator handler does not write into the condition being
						// built.
						lockEvents();
						try
						{
							cbOperator.SelectedItem = "=";
						}
						finally
						{
							unlockEvents();
						}
					}

					string op = cbOperator.SelectedItem as string;
					CurrentCondition.Operator = op;
					CurrentCondition.TestValue = eValue.Text;
				}

				CurrentCondition.FieldValue.ValueField = fieldName;
				CurrentConditionUpdated();
			}
		}

		/// <summary>
		/// eValue is shown only for binary operators outside the len and countof groups, eNumValue
		/// for len and countof, and cbChar only for countof. showNum and showText record a switch
		/// between editors, read before eNumValue.Visible changes. For example, going from "=" with
		/// text "abc" to "len" with the spinner at 3 sets TestValue to "3"; going back to
		/// "contains" restores eValue.Text.
		/// </summary>
		private void cbOperator_SelectedIndexChanged(object sender, EventArgs e)
		{
			bool showNum = false;
			bool showText = false;

			var op = cbOperator.SelectedItem as string;
			if (op != null)
			{
				eValue.Visible = !isUnaryOperator(op) && !isLenOperator(op) && !isCharCountOperator(op);
				
				bool isLen = isLenOperator(op) || isCharCountOperator(op);
				if (isLen && eNumValue.Visible != isLen)
				{
					showNum = true;
				}
				if (!isLen && eNumValue.Visible)
				{
					showText = true;
				}

				eNumValue.Visible = isLen;
				cbChar.Visible = isCharCountOperator(op);
			}

			// If this event is caused by some program code, unlock events - not lock!
			if (!eventsLocked())
			{
				if (CurrentCondition != null)
				{
					CurrentCondition.Operator = op;
					// The cast truncates the decimal; the spinner allows 0 to 255.
					if (showNum) CurrentCondition.TestValue = ((int) eNumValue.Value).ToString();
					if (showText) CurrentCondition.TestValue = eValue.Text;
					
					CurrentConditionUpdated();
				}
			}
		}

		/// <summary>
		/// Fills the editors under the lock, so the change handlers do not write back. The field is
		/// set before the operator because selecting a field refills the operator list.
		/// </summary>
		private void showCondition(GroupingCondition condition)
		{
			lockEvents();
			try
			{
				pnlCondition.Tag = condition;

				if (condition != null)
				{
					cbField.SelectedIndex = getFieldIndex(condition.FieldValue.ValueField);
					cbOperator.SelectedItem = condition.Operator;
					eValue.Text = condition.TestValue;
					cbChar.Text = condition.CharToCount;

					// Reset first, so a TestValue that is not an integer leaves the spinner at 0.
					eNumValue.Value = 0;
					if (isLenOperator(condition.Operator)  ||  isCharCountOperator(condition.Operator))
					{
						int n;
						if (int.TryParse(condition.TestValue, out n))
							eNumValue.Value = n;
					}
				}
				else
				{
					// The placeholder (null) case clears the field and shows string operators with
					// empty values.
					cbField.SelectedIndex = -1;

					if (cbOperator.Items.Count == 0)
						fillOperators(typeof(string));

					cbOperator.SelectedIndex = 0;
					eValue.Text = string.Empty;
					eNumValue.Value = 0;
					fillOperators(typeof(string));
				}

				pnlLogicalOperator.Visible = false;
				pnlCondition.Visible = true;
			}
			finally
			{
				unlockEvents();
			}
		}

		/// <summary>
		/// A NOT group shows only the delete button; AND and OR groups show the operator combo set
		/// to their value.
		/// </summary>
		private void showLogicalOperator(GroupingConditionTree conditions)
		{
			pnlCondition.Visible = false;
			pnlLogicalOperator.Visible = true;
			
			if (conditions.LogicalOperator == LogicalOperatorEnum.NOT)
			{
				cbLogicalOperator.Visible = false;
			}
			else
			{
				cbLogicalOperator.Visible = true;
				cbLogicalOperator.SelectedItem = conditions.LogicalOperator;
			}
		}

		/// <summary>
		/// The field label falls back to the raw field name. A "ShortOperator" text is used as a
		/// format string with {0} as the field label; if formatting leaves it unchanged, it is
		/// appended after the field instead. A value is appended unless the operator is unary,
		/// quoted for string fields. For example, with no texts, Number1 "&gt;" 5 gives "Number1
		/// &gt; 5" and Name "contains" abc gives "Name contains 'abc'".
		/// </summary>
		private static string getConditionCaption(GroupingCondition condition)
		{
			if (isCharCountOperator(condition.Operator))
			{
				return getCharCountConditionCaption(condition);
			}

			string fieldName = condition.FieldValue.ValueField;
			string s = getText("Field." + fieldName, fieldName);
			string op = condition.Operator;

			string opLabel = getText("ShortOperator." + op, string.Empty);
			string str = string.Empty;
			if (!string.IsNullOrEmpty(opLabel))
			{
				str = string.Format(opLabel, s);
				if (str == opLabel) str = s + " " + opLabel;
			}
			else
			{
				opLabel = getText("Operator." +  op, op);
				str = s + " " + opLabel;
			}

			if (!isUnaryOperator(op))
			{
				if (isStringField(fieldName))
				{
					str += " '" + condition.TestValue + "'";
				}
				else
					str += " " + condition.TestValue;
			}

			return str;
		}

		/// <summary>
		/// The format arguments are {0} field label, {1} count and {2} character. Without texts,
		/// Name "countofgt" with "-" and 2 gives "Name countofgt - 2".
		/// </summary>
		private static string getCharCountConditionCaption(GroupingCondition condition)
		{
			string fieldName = condition.FieldValue.ValueField;
			string s = getText("Field." + fieldName, fieldName);
			string op = condition.Operator;

			string opLabel = getText("ShortOperator." + op, string.Empty);
			string str     = string.Empty;
			if (!string.IsNullOrEmpty(opLabel))
			{
				str = string.Format(opLabel, s, condition.TestValue, condition.CharToCount);
				if (str == opLabel) str = s + " " + opLabel + " " + condition.CharToCount + " " + condition.TestValue;
			}
			else
			{
				opLabel = getText("Operator." +  op, op);
				str = s + " " + opLabel + " " + condition.CharToCount + " " + condition.TestValue;
			}

			return str;
		}

		private GroupingCondition getCurrentCondition()
		{
			if (treeView1.SelectedNode != null)
			{
				if (treeView1.SelectedNode.Tag != null  &&  treeView1.SelectedNode.Tag is GroupingCondition)
				{
					return treeView1.SelectedNode.Tag as GroupingCondition;
				}
			}

			return null;
		}

		private GroupingConditionTree getCurrentConditionGroup()
		{
			if (treeView1.SelectedNode != null)
			{
				if (treeView1.SelectedNode.Tag != null  &&  treeView1.SelectedNode.Tag is GroupingConditionTree)
				{
					return treeView1.SelectedNode.Tag as GroupingConditionTree;
				}
			}

			return null;
		}

		/// <summary>
		/// Assumes the condition being edited belongs to the selected node, whose caption is
		/// replaced.
		/// </summary>
		private void CurrentConditionUpdated()
		{
			if (CurrentCondition != null)
			{
				treeView1.SelectedNode.Text = getConditionCaption(CurrentCondition);
			}
		}

		/// <summary>
		/// Only nodes tagged with a condition are removed; the placeholder cannot be deleted.
		/// </summary>
		private void button1_Click(object sender, EventArgs e)
		{
			if (CurrentCondition != null)
				treeView1.SelectedNode.Remove();
		}

		private void button2_Click(object sender, EventArgs e)
		{
			
		}

		/// <summary>
		/// The untagged placeholder and condition nodes both open the condition editor; group nodes
		/// open the operator panel.
		/// </summary>
		private void treeView1_AfterSelect(object sender, TreeViewEventArgs e)
		{
			// Switch GUI panels
			if (treeView1.SelectedNode != null)
			{
				if (treeView1.SelectedNode.Tag == null  ||  treeView1.SelectedNode.Tag is GroupingCondition)
				{
					showCondition(treeView1.SelectedNode.Tag as GroupingCondition);
				}
				else if (treeView1.SelectedNode.Tag != null  &&  treeView1.SelectedNode.Tag is GroupingConditionTree)
				{
					showLogicalOperator(treeView1.SelectedNode.Tag as GroupingConditionTree);
				}
			}

			updateButtons(treeView1.SelectedNode.Tag as GroupingConditionItem);
		}

		private void cbLogicalOperator_Format(object sender, ListControlConvertEventArgs e)
		{
			if (e.Value is LogicalOperatorEnum)
			{
				LogicalOperatorEnum op = (LogicalOperatorEnum) e.Value;
				e.Value = getText("LogicalOperator." + op.ToString(), op.ToString());
			}
		}

		#endregion

		/// <summary>
		/// Group buttons are enabled only on group nodes, so new groups always nest inside a group.
		/// Delete-group is disabled on the root node.
		/// </summary>
		private void updateButtons(GroupingConditionItem treeItem)
		{
			bool newEnabled = false;
			if (treeItem is GroupingConditionTree)
			{
				newEnabled = true;
			}

			btnAddAND.Enabled = newEnabled;
			btnAddOr.Enabled = newEnabled;
			btnAddNOT.Enabled = newEnabled;

			newEnabled = treeView1.SelectedNode != treeView1.Nodes[0];
			
			btnDeleteGroup.Enabled = newEnabled;
		}

		private void button4_Click(object sender, EventArgs e)
		{
			addLogicalOperatorNode(LogicalOperatorEnum.NOT);
		}

		private void btnAddOr_Click(object sender, EventArgs e)
		{
			addLogicalOperatorNode(LogicalOperatorEnum.OR);
		}

		/// <summary>
		/// The new group goes before the selected group's last child (the placeholder), or at 0
		/// when the group is empty, and becomes selected. AND and OR groups get a placeholder. For
		/// NOT, the recursive call runs with the NOT node selected, so an AND group is inserted at
		/// index 0 inside it and the selection ends on that inner AND.
		/// </summary>
		private void addLogicalOperatorNode(LogicalOperatorEnum logicalOperator)
		{
			if (treeView1.SelectedNode != null)
			{
				if (treeView1.SelectedNode.Tag is GroupingConditionTree)
				{
					GroupingConditionTree gn = new GroupingConditionTree();
					gn.LogicalOperator = logicalOperator;
					TreeNode nd = new TreeNode(getText("LogicalOperatorNode." + logicalOperator.ToString(), logicalOperator.ToString()));
					int idx = treeView1.SelectedNode.Nodes.Count - 1; // Insert before last node
					if (idx < 0) idx = 0;
					treeView1.SelectedNode.Nodes.Insert(idx, nd);
					nd.Tag = gn;
					treeView1.SelectedNode = nd;

					if (logicalOperator != LogicalOperatorEnum.NOT)
					{
						addEmptyConditionNode(nd);
					}
					else
					{
						// NOT operátor obsahuje vnořenou skupinu AND
						addLogicalOperatorNode(LogicalOperatorEnum.AND);
					}

					nd.Parent.Expand();
				}
			}
		}

		private void btnAddAND_Click(object sender, EventArgs e)
		{
			addLogicalOperatorNode(LogicalOperatorEnum.AND);
		}

		/// <summary>
		/// The question key gets a suffix when the group holds tagged children. Yes deletes the
		/// group with its content, No moves the content up to the parent group, and Cancel does
		/// nothing. Menu mode is suspended only while the dialog is open.
		/// </summary>
		private void btnDeleteGroup_Click(object sender, EventArgs e)
		{
			string caption = "captionDeleteConditionsGroup";
			string query = "queryDeleteConditionsGroup";
			if (CurrentConditionGroup != null  &&  !getIsEmptyCurrentGroup())
				query += "WIthConditions";

			caption = getText(caption, caption);
			query = getText(query, query);

			HTMLDialog.SuspendMenuMode();

			DialogResult result = StandardHTMLDialog.Show(caption, query, MessageBoxButtons.YesNoCancel);

			HTMLDialog.ResumeMenuMode();

			if (result == DialogResult.Cancel)
				return;

			bool deleteWithChildren = (result == DialogResult.Yes);

			removeConditionTree(treeView1.SelectedNode, deleteWithChildren);
		}



		/// <summary>
		/// True when no child is tagged, which includes a group with no children or only a
		/// placeholder.
		/// </summary>
		private bool getIsEmptyCurrentGroup()
		{
			foreach (TreeNode node in treeView1.SelectedNode.Nodes)
			{
				if (node.Tag != null)
					return false;
			}

			return true;
		}

		/// <summary>
		/// Children are copied to an array first because removing them changes node.Nodes. Each
		/// child is inserted at the parent's Count - 1, so the order is kept. For example, with
		/// parent children [G, P], moving a and b gives [G, a, b, P] before G is removed.
		/// </summary>
		private void removeConditionTree(TreeNode node, bool withChildren)
		{
			if (withChildren)
			{
				node.Remove();
			}
			else
			{
				TreeNode[] children = new TreeNode[node.Nodes.Count];
				node.Nodes.CopyTo(children, 0);
				foreach (TreeNode child in children)
				{
					child.Remove();
					int idx = node.Parent.Nodes.Count - 1; // Insert before last node
					if (idx < 0) idx = 0;
					node.Parent.Nodes.Insert(idx, child);
				}

				node.Remove();
			}
		}

		/// <summary>
		/// A null tree leaves the node untouched. Otherwise the node gets the group caption and
		/// Tag, its children, and a trailing placeholder.
		/// </summary>
		private void showConditionTree(TreeNode rootNode, GroupingConditionTree conditionTree)
		{
			if (conditionTree != null)
			{
				rootNode.Text = getText("LogicalOperatorNode." + conditionTree.LogicalOperator.ToString(), conditionTree.LogicalOperator.ToString());

				// According rootNode TAG to conditionTree, so that this conditionTree can be found from UI
				rootNode.Tag = conditionTree;

				foreach (GroupingConditionItem child in conditionTree.ChildItems)
				{
					appendNode(rootNode, child);
				}

				addEmptyConditionNode(rootNode);
			}
		}

		/// <summary>
		/// The node is attached before filling, so nested groups recurse into a node already in the
		/// tree. Items that are neither type leave an empty, untagged node.
		/// </summary>
		private void appendNode(TreeNode rootNode, GroupingConditionItem item)
		{
			TreeNode node = new TreeNode();
			rootNode.Nodes.Add(node);

			if (item is GroupingConditionTree)
			{
				showConditionTree(node, item as GroupingConditionTree);
			}
			else if (item is GroupingCondition)
			{
				GroupingCondition cond = item as GroupingCondition;
				node.Text = getConditionCaption(cond);
				node.Tag = cond;
			}
		}



		/// <summary>
		/// The root node's Tag supplies the top-level logical operator.
		/// </summary>
		private GroupingConditions acceptConditionsTree()
		{
			GroupingConditions conditions = new GroupingConditions();
			acceptConditionsTree(conditions, treeView1.Nodes[0]);

			return conditions;
		}

		/// <summary>
		/// Untagged nodes such as placeholders are skipped; tree order becomes ChildItems order.
		/// </summary>
		private void acceptConditionsTree(GroupingConditionTree conditions, TreeNode rootNode)
		{
			conditions.LogicalOperator = (rootNode.Tag as GroupingConditionTree).LogicalOperator;

			foreach (TreeNode childNode in rootNode.Nodes)
			{
				if (childNode.Tag != null)
				{
					if (childNode.Tag is GroupingConditionTree)
					{
						GroupingConditionTree subTree = new GroupingConditionTree();
						acceptConditionsTree(subTree, childNode);
						conditions.ChildItems.Add(subTree);
					}
					else if (childNode.Tag is GroupingCondition)
					{
						GroupingCondition child = acceptCondition(childNode);
						conditions.ChildItems.Add(child);
					}
				}
			}
		}

		/// <summary>
		/// Returns a new GroupingCondition filled by CopyTo, not the object held in the node's Tag.
		/// </summary>
		private GroupingCondition acceptCondition(TreeNode childNode)
		{
			GroupingCondition cond = childNode.Tag as GroupingCondition;

			GroupingCondition newCond = new GroupingCondition();
			cond.CopyTo(newCond);
			
			return newCond;
		}

		private void eValue_TextChanged(object sender, EventArgs e)
		{
			// If this event is caused by some program code, unlock events - not lock!
			if (!eventsLocked())
			{
				if (CurrentCondition != null)
				{
					CurrentCondition.TestValue = eValue.Text;
					CurrentConditionUpdated();
				}
			}
		}

		#region Treeview drag & drop

		/// <summary>
		/// Untagged nodes, such as placeholders, cannot be dragged.
		/// </summary>
		private void treeView1_ItemDrag(object sender, ItemDragEventArgs e)
		{
			if (e.Item is TreeNode  &&  ((e.Item as TreeNode).Tag != null)) // Item may move only if it has the TAG
				DoDragDrop(e.Item, DragDropEffects.Move);
		}

		/// <summary>
		/// Move is set on entry and DragOver does not change it.
		/// </summary>
		private void treeView1_DragEnter(object sender, DragEventArgs e)
		{
			e.Effect = DragDropEffects.Move;
		}

		/// <summary>
		/// Clears the highlight first, then resolves the node under the cursor. A move happens only
		/// when the target is tagged and getDropTargetNode gives a parent; afterwards the previous
		/// selection is restored if the move changed it.
		/// </summary>
		private void treeView1_DragDrop(object sender, DragEventArgs e)
		{
			if (lastTargetNode != null)
			{
				lastTargetNode.BackColor = treeView1.BackColor;
				lastTargetNode = null;
			}

			if (e.Data.GetDataPresent(typeof (TreeNode)))
			{
				// The mouse locations are relative to the screen, so they must be converted to client coordinates.
				TreeNode sourceNode = e.Data.GetData(typeof (TreeNode)) as TreeNode;
				Point screenPoint = new Point(e.X, e.Y);
				Point clientPoint = treeView1.PointToClient(screenPoint);
				TreeNode targetNode = treeView1.GetNodeAt(clientPoint);

				if (targetNode != null  &&  targetNode.Tag != null)
				{
					DropTargetNode target = getDropTargetNode(sourceNode, targetNode, screenPoint);

					if (target.RootNode != null)
					{
						TreeNode selectedNode = treeView1.SelectedNode;

						sourceNode.Remove();

						// -1 means append at the end of the target parent.
						if (target.TargetIndex == -1)
						{
						target.RootNode.Nodes.Add(sourceNode);
						}
						else
						{
							target.RootNode.Nodes.Insert(target.TargetIndex, sourceNode);
						}

						if (selectedNode != null  &&  treeView1.SelectedNode != selectedNode)
							treeView1.SelectedNode = selectedNode;
					}
				}

				if (targetNode != null)
					targetNode.Expand();
			}
		}

		/// <summary>
		/// Over a group, the source goes before its trailing placeholder. For example, with
		/// children [A, B, P] and A dragged onto the same group, count becomes 2 and the index 1,
		/// so after removal the result is [B, A, P]. An outside node C gets index 2, giving [A, B,
		/// C, P]. Over a condition or placeholder, the source is inserted at that node's index in
		/// its parent.
		/// </summary>
		private DropTargetNode getDropTargetNode(TreeNode sourceNode, TreeNode targetNode, Point point)
		{
			DropTargetNode result = new DropTargetNode();
			result.RootNode = targetNode;
			result.TargetIndex = -1;

			if (targetNode.Tag is GroupingConditionTree)
			{
				// The source stays in the tree here, because DragOver also calls this method; the
				// index below is computed as if the source were already detached.
				int count = targetNode.Nodes.Count;
				if (sourceNode.Parent == targetNode) count--;

				// Uvnitř skupiny je poslední položka vždy jen placeholder (nová podmínka) - nesmí se přemisťovat
				if (targetNode.Nodes.Count > 0  &&  targetNode.Nodes[targetNode.Nodes.Count - 1].Tag == null)
				{
					result.RootNode = targetNode;
					result.TargetIndex = count - 1;
				}
				else
				{
					result.RootNode = targetNode;
					result.TargetIndex = -1;
				}
			}
			else if (targetNode.Tag is GroupingCondition  &&  sourceNode.Tag != null)
			{
				int targetIndex = targetNode.Parent.Nodes.IndexOf(targetNode);
				result.RootNode = targetNode.Parent;
				result.TargetIndex = targetIndex;
			}
			else if (targetNode.Tag == null)
			{
				int targetIndex = targetNode.Parent.Nodes.IndexOf(targetNode);
				result.TargetIndex = targetIndex;
				result.RootNode = targetNode.Parent;
			}
			else
				result.RootNode = null;

			return result;
		}

		/// <summary>
		/// The node highlighted by DragOver, remembered so the next event can restore its colour.
		/// </summary>
		TreeNode lastTargetNode = null;

		/// <summary>
		/// Highlights the hovered node only when a drop there would resolve to a parent; the drop
		/// effect is left unchanged.
		/// </summary>
		private void treeView1_DragOver(object sender, DragEventArgs e)
		{
			if (lastTargetNode != null)
				lastTargetNode.BackColor = treeView1.BackColor;

			if (e.Data.GetDataPresent(typeof (TreeNode)))
			{
				// The mouse locations are relative to the screen, so they must be converted to client coordinates.
				TreeNode sourceNode = e.Data.GetData(typeof (TreeNode)) as TreeNode;
				Point screenPoint = new Point(e.X, e.Y);
				Point clientPoint = treeView1.PointToClient(screenPoint);
				TreeNode targetNode = treeView1.GetNodeAt(clientPoint);

				if (targetNode != null  &&  targetNode.Tag != null)
				{
					DropTargetNode target = getDropTargetNode(sourceNode, targetNode, screenPoint);

					if (target.RootNode != null)
					{
						targetNode.BackColor = Color.Aquamarine;
						lastTargetNode = targetNode;
					}
				}
			}
		}

		private void treeView1_DragLeave(object sender, EventArgs e)
		{
			if (lastTargetNode != null)
			{
				lastTargetNode.BackColor = treeView1.BackColor;
				lastTargetNode = null;
			}
		}

		/// <summary>
		/// Index -1 draws the empty-selection text without painting a background. Selected items
		/// use the highlight text colour, offset 3 px right and 1 px down.
		/// </summary>
		private void cbField_DrawItem(object sender, DrawItemEventArgs e)
		{
			string s;
			if (e.Index == -1)
			{
				s = getText("EmptyField", "(Vyberte pole...)");
			}
			else
			{
				s = cbField.Items[e.Index] as string;
				e.DrawBackground();
			}

			Color clr = cbField.ForeColor;
			if ((e.State & DrawItemState.Selected) == DrawItemState.Selected) clr = SystemColors.HighlightText;

			using (Brush b = new SolidBrush(clr))
			{
				e.Graphics.DrawString(s, cbField.Font, b, e.Bounds.Left + 3, e.Bounds.Top + 1);
			}
		}

		#region Texts

		/// <summary>
		/// Builds a one-line text for the whole condition set, passing it to the group routine as a
		/// tree.
		/// </summary>
		public static string getConditionsDescription(GroupingConditions conditions)
		{
			return getConditionsTreeDescription(conditions);
		}

		/// <summary>
		/// For example, with texts "AND" and "OR", an AND group holding a, b and an OR group of c
		/// and d gives "a AND b AND (c OR d)". A NOT group containing x gives its NOT text, or
		/// "NOT" when missing, before x.
		/// </summary>
		private static string getConditionsTreeDescription(GroupingConditionTree conditions)
		{
			string s = string.Empty;

			for (int i = 0; i < conditions.ChildItems.Count; i++)
			{
				// The group's short operator is placed between siblings, and before the first one
				// only for NOT; nested groups are put in parentheses.
				if (!string.IsNullOrEmpty(s)) s = s + " " + getCondText("ShortLogicalOperator." + conditions.LogicalOperator) + " ";

				GroupingConditionItem item = conditions.ChildItems[i];

				if (item is GroupingConditionTree)
					s = s + "(" + getConditionsTreeDescription(item as GroupingConditionTree) + ")";
				else
					s += getConditionCaption(item as GroupingCondition);
			}

			if (conditions.LogicalOperator == LogicalOperatorEnum.NOT)
				s = getCondText("ShortLogicalOperator." + conditions.LogicalOperator, conditions.LogicalOperator.ToString()) + " " + s;

			return s;
		}

		#endregion

		#region Condition control texts

		private static string getCondText(string key)
		{
			return getCondText(key, string.Empty);
		}

		/// <summary>
		/// Returns def only when both lookups give an empty result or no language manager exists.
		/// </summary>
		private static string getCondText(string key, string def)
		{
			string result = getText(key, string.Empty);
			if (!string.IsNullOrEmpty(result)) return result;


			if (InstanceInfo.Infrastructure != null  &&  InstanceInfo.Infrastructure.LanguageManager != null)
			{
				result = InstanceInfo.Infrastructure.LanguageManager.GetString("AGSettingsWizard.ConditionsControl." + key);
				if (string.IsNullOrEmpty(result)) result = def;
				return result;
			}
			else
				return def;
		}
		#endregion

		#endregion

		/// <summary>
		/// The decimal is truncated to an integer string, matching how showCondition parses it
		/// back.
		/// </summary>
		private void eNumValue_ValueChanged(object sender, EventArgs e)
		{
			// If this event is caused by some program code, unlock events - not lock!
			if (!eventsLocked())
			{
				if (CurrentCondition != null)
				{
					CurrentCondition.TestValue = ((int) eNumValue.Value).ToString();
					CurrentConditionUpdated();
				}
			}
		}

		/// <summary>
		/// A character picked from the list is stored verbatim as its item text.
		/// </summary>
		private void cbChar_SelectedIndexChanged(object sender, EventArgs e)
		{
			// If this event is caused by some program code, unlock events - not lock!
			if (eventsLocked()) return;

			if (CurrentCondition != null  &&  cbChar.SelectedIndex != -1)
			{
				CurrentCondition.CharToCount = cbChar.Text;
				CurrentConditionUpdated();
			}
		}

		/// <summary>
		/// Typed text is stored as well; an empty box is ignored, so the previous character stays.
		/// </summary>
		private void cbChar_TextUpdate(object sender, EventArgs e)
		{
			// If this event is caused by some program code, unlock events - not lock!
			if (eventsLocked()) return;

			if (CurrentCondition != null  &&  !string.IsNullOrEmpty(cbChar.Text))
			{
				CurrentCondition.CharToCount = cbChar.Text;
				CurrentConditionUpdated();
			}
		}

		#region DropTargetNode
		/// <summary>
		/// The result of getDropTargetNode: RootNode null means no drop, and TargetIndex -1 means
		/// append.
		/// </summary>
		private class DropTargetNode
		{
			public TreeNode RootNode;
			public int TargetIndex;
		}
		#endregion
	}
}
