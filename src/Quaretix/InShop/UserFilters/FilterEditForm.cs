/*
 * Builds a filter editing dialog entirely in code and keeps it in step with the filter's model.
 * The constructor lays out the controls, fills the tree from filter.Levels with each node's Tag
 * holding its FilterLevel, and selects the first node. The grid edits only shownLevel:
 * BeforeSelect writes the grid back through storeConditions and cancels the selection change when
 * a value fails to parse, and AfterSelect loads the newly selected level through showConditions.
 * Added and removed levels, operator changes and stored conditions go into the filter at once,
 * while name, tool tip and fast flag are written only by OK, which stores the grid a final time.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Quaretix.InShop.Designer.Modules;

namespace Quaretix.InShop.UserFilters
{
    /// <summary>
    /// Editor of one user filter: its name and tool tip, the tree of levels (each joining its
    /// conditions by its logical operator) and the conditions of the selected level. Confirming
    /// writes the edited levels back into the filter.
    /// </summary>
    internal class FilterEditForm : Form
    {
        /// <summary>
        /// Used only by getText to look up the form's texts.
        /// </summary>
        private DesignerInfrastructure infrastructure;
        /// <summary>
        /// Names offered in the Field column; storeConditions maps a chosen name back to one of
        /// these.
        /// </summary>
        private List<Constraint> constraints;
        private Filter filter;

        private TextBox tbName;
        private TextBox tbToolTip;
        private TreeView tvLevels;
        private ComboBox cbLogicalOperator;
        private DataGridView dgConditions;
        private CheckBox chkFast;
        private CheckBox chkActivate;
        /// <summary>
        /// Level whose conditions the grid shows; null before the first selection and after a level
        /// is removed, which makes storeConditions do nothing.
        /// </summary>
        private FilterLevel shownLevel;

        public FilterEditForm(DesignerInfrastructure infrastructure, List<Constraint> constraints, Filter filter, bool allowFastFilter)
        {
            this.infrastructure = infrastructure;
            this.constraints = constraints;
            this.filter = filter;

            Text = getText("Caption", "Filter");
            FormBorderStyle = FormBorderStyle.Sizable;
            StartPosition = FormStartPosition.CenterParent;
            MinimizeBox = false;
            ShowInTaskbar = false;
            ClientSize = new Size(640, 440);

            addLabel(getText("Name", "Name"), 12, 15);
            tbName = new TextBox();
            tbName.SetBounds(110, 12, 518, 20);
            tbName.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            tbName.Text = filter.Name;
            Controls.Add(tbName);

            addLabel(getText("ToolTip", "Tool tip"), 12, 41);
            tbToolTip = new TextBox();
            tbToolTip.SetBounds(110, 38, 518, 20);
            tbToolTip.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            tbToolTip.Text = filter.ToolTip;
            Controls.Add(tbToolTip);

            tvLevels = new TreeView();
            tvLevels.SetBounds(12, 68, 190, 290);
            tvLevels.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left;
            // Keeps the shown level highlighted while the user works in the grid.
            tvLevels.HideSelection = false;
            tvLevels.BeforeSelect += tvLevels_BeforeSelect;
            tvLevels.AfterSelect += tvLevels_AfterSelect;
            Controls.Add(tvLevels);

            addButton(getText("AddLevel", "Add level"), 12, 364, btnAddLevel_Click);
            addButton(getText("AddSubLevel", "Add sublevel"), 107, 364, btnAddSubLevel_Click);
            addButton(getText("RemoveLevel", "Remove level"), 12, 392, btnRemoveLevel_Click);

            addLabel(getText("LogicalOperator", "Conditions joined by"), 212, 71);
            cbLogicalOperator = new ComboBox();
            cbLogicalOperator.DropDownStyle = ComboBoxStyle.DropDownList;
            cbLogicalOperator.SetBounds(350, 68, 120, 21);
            // Only the four primary operators are offered; the aliases share their values.
            cbLogicalOperator.Items.AddRange(new object[] { EnumLogicalOperator.AND, EnumLogicalOperator.OR, EnumLogicalOperator.NAND, EnumLogicalOperator.NOR });
            cbLogicalOperator.SelectedIndexChanged += cbLogicalOperator_SelectedIndexChanged;
            Controls.Add(cbLogicalOperator);

            dgConditions = new DataGridView();
            dgConditions.SetBounds(212, 96, 416, 262);
            dgConditions.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            // The placeholder row this adds is skipped by storeConditions through IsNewRow.
            dgConditions.AllowUserToAddRows = true;
            dgConditions.AllowUserToDeleteRows = true;
            dgConditions.RowHeadersWidth = 24;
            dgConditions.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;
            DataGridViewComboBoxColumn colConstraint = new DataGridViewComboBoxColumn();
            colConstraint.HeaderText = getText("Constraint", "Field");
            foreach (Constraint constraint in constraints)
                colConstraint.Items.Add(constraint.ConstraintName);
            DataGridViewComboBoxColumn colOperator = new DataGridViewComboBoxColumn();
            colOperator.HeaderText = getText("Operator", "Operator");
            // Aliases such as equal and ISEQUAL have the same value and so the same ToString text;
            // the Contains check lists each operator value once.
            foreach (string name in Enum.GetNames(typeof(EnumSearchOperator)))
                if (!colOperator.Items.Contains(Enum.Parse(typeof(EnumSearchOperator), name).ToString()))
                    colOperator.Items.Add(Enum.Parse(typeof(EnumSearchOperator), name).ToString());
            DataGridViewTextBoxColumn colValue = new DataGridViewTextBoxColumn();
            colValue.HeaderText = getText("Value", "Value");
            DataGridViewTextBoxColumn colProperty = new DataGridViewTextBoxColumn();
            colProperty.HeaderText = getText("Property", "Property");
            dgConditions.Columns.AddRange(new DataGridViewColumn[] { colConstraint, colOperator, colValue, colProperty });
            Controls.Add(dgConditions);

            chkFast = new CheckBox();
            chkFast.Text = getText("Fast", "Fast filter");
            chkFast.SetBounds(212, 366, 200, 20);
            chkFast.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            // Set from the filter even when hidden, so OK writes back the earlier IsFast when fast
            // filters are not allowed.
            chkFast.Checked = filter.IsFast;
            chkFast.Visible = allowFastFilter;
            Controls.Add(chkFast);

            chkActivate = new CheckBox();
            chkActivate.Text = getText("Activate", "Use the filter now");
            chkActivate.SetBounds(212, 390, 200, 20);
            chkActivate.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            chkActivate.Visible = allowFastFilter;
            Controls.Add(chkActivate);

            Button btnOK = addButton(getText("btnOK", "OK"), 472, 406, btnOK_Click);
            btnOK.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            // No click handler: DialogResult.Cancel closes the dialog by itself, leaving name,
            // tool tip and fast flag unchanged, while level edits already made stay in the filter.
            Button btnCancel = addButton(getText("btnCancel", "Cancel"), 553, 406, null);
            btnCancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            btnCancel.DialogResult = DialogResult.Cancel;
            AcceptButton = btnOK;
            CancelButton = btnCancel;

            // Gives the tree a node to select; this empty level stays in the filter even if the
            // dialog is cancelled.
            if (filter.Levels.Count == 0)
                filter.Levels.Add(new FilterLevel());
            fillTree(tvLevels.Nodes, filter.Levels);
            tvLevels.ExpandAll();
            // Selecting fires BeforeSelect, where storeConditions returns true because nothing is
            // shown yet, then AfterSelect, which shows the first level.
            tvLevels.SelectedNode = tvLevels.Nodes[0];
        }

        /// <summary>
        /// False whenever the box is hidden, since it starts unchecked and only the user can tick
        /// it.
        /// </summary>
        public bool ActivateFilter
        {
            get { return chkActivate.Checked; }
        }

        private string getText(string key, string defaultText)
        {
            // Example: key "Caption" is looked up as "FilterEditForm.Caption" in the "Normal"
            // texts; a null or empty result falls back to "Filter".
            string text = infrastructure.LanguageManager.GetString("Normal", "FilterEditForm." + key);
            return String.IsNullOrEmpty(text) ? defaultText : text;
        }

        private void addLabel(string text, int left, int top)
        {
            Label label = new Label();
            label.Text = text;
            label.AutoSize = true;
            label.Location = new Point(left, top);
            Controls.Add(label);
        }

        private Button addButton(string text, int left, int top, EventHandler click)
        {
            Button button = new Button();
            button.Text = text;
            button.SetBounds(left, top, 95, 23);
            // Every button is anchored bottom-left here; the constructor re-anchors OK and Cancel
            // bottom-right.
            button.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            if (click != null)
                button.Click += click;
            Controls.Add(button);
            return button;
        }

        private void fillTree(TreeNodeCollection nodes, IList<FilterLevel> levels)
        {
            foreach (FilterLevel level in levels)
            {
                TreeNode node = nodes.Add(levelText(level));
                // The selection handlers and level buttons reach the FilterLevel behind a node
                // through this Tag.
                node.Tag = level;
                fillTree(node.Nodes, level.ChildLevels);
            }
        }

        private string levelText(FilterLevel level)
        {
            // The localized "Level" followed by the operator in parentheses;
            // cbLogicalOperator_SelectedIndexChanged refreshes it when the operator changes.
            return getText("Level", "Level") + " (" + level.LogicalOperator + ")";
        }

        /// <summary>
        /// Writes the grid into the shown level's conditions; false (with a message) when a value
        /// does not fit its field.
        /// </summary>
        private bool storeConditions()
        {
            // Nothing shown yet or the shown level was just removed, so there is nothing to write
            // back.
            if (shownLevel == null)
                return true;
            // Commits the cell being edited so its value is read below.
            dgConditions.EndEdit();
            List<SelectCondition> conditions = new List<SelectCondition>();
            foreach (DataGridViewRow row in dgConditions.Rows)
            {
                // Rows without a field are dropped, so clearing the field deletes that condition.
                if (row.IsNewRow || row.Cells[0].Value == null)
                    continue;
                // Names are compared with case; a name with no matching constraint gets a new
                // Constraint, whose DataType defaults to string.
                Constraint constraint = constraints.Find(delegate(Constraint c) { return c.ConstraintName == (string)row.Cells[0].Value; });
                if (constraint == null)
                {
                    constraint = new Constraint();
                    constraint.ConstraintName = (string)row.Cells[0].Value;
                }
                SelectCondition condition = new SelectCondition();
                condition.Constraint = constraint;
                // An empty operator cell means ISEQUAL.
                condition.SearchOperator = row.Cells[1].Value == null ? EnumSearchOperator.ISEQUAL
                    : (EnumSearchOperator)Enum.Parse(typeof(EnumSearchOperator), (string)row.Cells[1].Value);
                string value = Convert.ToString(row.Cells[2].Value);
                if (!String.IsNullOrEmpty(value))
                {
                    try
                    {
                        // Only format, cast and overflow errors are reported and focus the bad
                        // cell; any other exception passes on. An empty value cell leaves Value
                        // unset.
                        condition.Value = FilterManager.ParseValue(value, constraint.DataType, condition.SearchOperator);
                    }
                    catch (Exception ex)
                    {
                        if (ex is FormatException || ex is InvalidCastException || ex is OverflowException)
                        {
                            MessageBox.Show(this, ex.Message, Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
                            dgConditions.CurrentCell = row.Cells[2];
                            // Returning here leaves the level's earlier conditions untouched.
                            return false;
                        }
                        throw;
                    }
                }
                string property = Convert.ToString(row.Cells[3].Value);
                // An empty property cell is stored as null.
                condition.PropertyUID = String.IsNullOrEmpty(property) ? null : property;
                conditions.Add(condition);
            }
            // The level's list is replaced only after every row parsed.
            shownLevel.SelectConditions.Clear();
            foreach (SelectCondition condition in conditions)
                shownLevel.SelectConditions.Add(condition);
            return true;
        }

        private void showConditions(FilterLevel level)
        {
            // shownLevel is set before the combo box, so the SelectedIndexChanged this may raise
            // writes the operator to this level and relabels its node.
            shownLevel = level;
            dgConditions.Rows.Clear();
            cbLogicalOperator.SelectedItem = level.LogicalOperator;
            foreach (SelectCondition condition in level.SelectConditions)
            {
                string constraintName = condition.Constraint == null ? null : condition.Constraint.ConstraintName;
                DataGridViewComboBoxColumn colConstraint = (DataGridViewComboBoxColumn)dgConditions.Columns[0];
                // A combo box cell whose value is not among its column's items makes the grid
                // raise DataError, so names of stored conditions missing from the constraints are
                // added first.
                if (constraintName != null && !colConstraint.Items.Contains(constraintName))
                    colConstraint.Items.Add(constraintName);
                // Int arrays and dates are formatted by FilterManager.FormatValue; other values
                // are converted to plain text.
                dgConditions.Rows.Add(constraintName, condition.SearchOperator.ToString(),
                    condition.Value is int[] || condition.Value is DateTime ? FilterManager.FormatValue(condition.Value) : Convert.ToString(condition.Value),
                    condition.PropertyUID);
            }
        }

        private void tvLevels_BeforeSelect(object sender, TreeViewCancelEventArgs e)
        {
            // Cancelling keeps the current level selected, with its grid still open, when a value
            // cannot be parsed.
            if (!storeConditions())
                e.Cancel = true;
        }

        private void tvLevels_AfterSelect(object sender, TreeViewEventArgs e)
        {
            showConditions((FilterLevel)e.Node.Tag);
        }

        private void cbLogicalOperator_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (shownLevel == null || cbLogicalOperator.SelectedItem == null)
                return;
            // Writes straight into the level, so the change stays even if the dialog is cancelled.
            shownLevel.LogicalOperator = (EnumLogicalOperator)cbLogicalOperator.SelectedItem;
            tvLevels.SelectedNode.Text = levelText(shownLevel);
        }

        private void addLevel(TreeNodeCollection nodes, IList<FilterLevel> levels)
        {
            FilterLevel level = new FilterLevel();
            levels.Add(level);
            TreeNode node = nodes.Add(levelText(level));
            node.Tag = level;
            // Selecting the new node stores the current grid through BeforeSelect and shows the
            // empty level through AfterSelect.
            tvLevels.SelectedNode = node;
        }

        private void btnAddLevel_Click(object sender, EventArgs e)
        {
            // The new level becomes a sibling of the selected one, and a top-level level when the
            // selected node has no parent or nothing is selected.
            TreeNode parent = tvLevels.SelectedNode == null ? null : tvLevels.SelectedNode.Parent;
            if (parent == null)
                addLevel(tvLevels.Nodes, filter.Levels);
            else
                addLevel(parent.Nodes, ((FilterLevel)parent.Tag).ChildLevels);
        }

        private void btnAddSubLevel_Click(object sender, EventArgs e)
        {
            if (tvLevels.SelectedNode == null)
                return;
            // addLevel selects the new child, so SelectedNode.Parent on the next line is the level
            // that received it.
            addLevel(tvLevels.SelectedNode.Nodes, ((FilterLevel)tvLevels.SelectedNode.Tag).ChildLevels);
            tvLevels.SelectedNode.Parent.Expand();
        }

        private void btnRemoveLevel_Click(object sender, EventArgs e)
        {
            TreeNode node = tvLevels.SelectedNode;
            // The filter keeps at least one level.
            if (node == null || (node.Parent == null && tvLevels.Nodes.Count == 1))
                return;
            // The level is taken from the filter's list or its parent's, matching where its node
            // sits.
            FilterLevel level = (FilterLevel)node.Tag;
            if (node.Parent == null)
                filter.Levels.Remove(level);
            else
                ((FilterLevel)node.Parent.Tag).ChildLevels.Remove(level);
            // Cleared before node.Remove so any storeConditions run during the removal returns at
            // once instead of writing the grid into the removed level.
            shownLevel = null;
            node.Remove();
            // The node the tree selects after the removal, if any, is shown in the grid.
            if (tvLevels.SelectedNode != null)
                showConditions((FilterLevel)tvLevels.SelectedNode.Tag);
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            // A blank name keeps the dialog open with focus on the name box.
            if (String.IsNullOrEmpty(tbName.Text.Trim()))
            {
                tbName.Focus();
                return;
            }
            // A value that fails to parse keeps the dialog open; storeConditions has already shown
            // the message.
            if (!storeConditions())
                return;
            filter.Name = tbName.Text.Trim();
            filter.ToolTip = tbToolTip.Text;
            filter.IsFast = chkFast.Checked;
            // Setting DialogResult closes the modal dialog with OK.
            DialogResult = DialogResult.OK;
        }
    }
}
