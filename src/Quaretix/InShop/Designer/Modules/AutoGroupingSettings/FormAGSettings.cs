/*
 * Edits the "Autogrouping" global settings section through an AllGroupingOptions working copy, and
 * can start grouping or query its status on the shop server. The constructor fills three combo
 * boxes with enum values; the Load handler localizes the form, calls LoadSetting, then fills the
 * rules grid, the aggregation controls and the option checkboxes inside the event lock. Each UI
 * area has a show method that copies options into controls and, for signs and options, an accept
 * method that copies them back; AcceptAndSave runs the accept steps and writes the section only
 * when the options differ from the snapshot taken at load. Server calls run asynchronously, and
 * their callbacks return to the UI thread through Invoke.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using System.Data;
using Quaretix;
using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.Designer;
using Quaretix.InShop.Designer.GUI;

using Quaretix.InShop.Designer.Modules.AutoGroupingSettings.Wizard;
using Quaretix.InShop.Modules.Custom.AutoGrouping;
using Quaretix.InShop.Designer.GUI.Components;
using Quaretix.InShop.Designer.GUI.Dialogs;
using Quaretix.InShop.Designer.Modules.AutoGroupingSettings;
using Quaretix.InShop.Designer.Modules.AutoGroupingSettings.Controls;
using System.ServiceModel;
using Quaretix.InShop.Designer.Modules.AutoGroupingSettings.Exchange;
using Quaretix.InShop.Designer.Modules.AutoGroupingSettings.Properties;

namespace Quaretix.InShop.Designer.Modules.AutoGroupingSettings
{
    public partial class FormAGSettings : Form
    {
        /// <summary>
        /// Sign property names shown as combo rows in gridAggregableSigns, in this order. Each name
        /// is the grid item ID, the "Field." caption key, and the name matched without regard to
        /// case against MainStoreAggregateSigns. acceptAggregableSigns treats every item ID not
        /// starting with "NUMBER" (ignoring case) as a sign, so a name added here must not start
        /// that way.
        /// </summary>
        private string[] signs = { "Newbie", "Action", "Tip", "Preparing", "Sale", "SaleForbidden", "Forbidden", "Hidden", "Sign1", "Sign2", "Sign3", "Sign4", "Sign5", "Sign6", "Sign7", "Sign8", "Sign9", "Sign10" };
        /// <summary>
        /// Own-number property names. Each one starts with "Number", and acceptAggregableSigns
        /// relies on that prefix to read these grid items back as AggregableNumber objects rather
        /// than sign modes.
        /// </summary>
        private string[] ownNumbers = { "Number1", "Number2", "Number3", "Number4", "Number5" };

        /// <summary>
        /// The designer adds fixed text items to the three aggregation combos. The constructor
        /// replaces them with boxed enum values in Enum.GetValues order, so combo index i always
        /// matches modes[i] in the get*ModeIndex and get*ModeByCombo helpers. The Format handlers
        /// then turn each value into localized text.
        /// </summary>
        public FormAGSettings()
        {
            InitializeComponent();

            // Form placement is registered only when the infrastructure exists; with no
            // infrastructure the form still builds but its placement is not managed.
            if (InstanceInfo.Infrastructure != null)
                InstanceInfo.Infrastructure.FormPlacementManager.RegisterForm(this, InstanceInfo.ModuleInstance.ModuleName);

            // Clearing first drops the designer's text items. From here on SelectedItem is an enum
            // value, which the cast in cbUpdateMainAvailability_SelectedIndexChanged requires.
            cbUpdateMainStoreState.Items.Clear();
            foreach (AllGroupingOptions.SignAggregationModeEnum mode in getSignAggregationModes())
                cbUpdateMainStoreState.Items.Add(mode);

            cbUpdateMainAvailability.Items.Clear();
            foreach (AllGroupingOptions.AggregationModeEnum mode in getAggregationModes())
                cbUpdateMainAvailability.Items.Add(mode);
            
            cbUpdateMainStoreAmount.Items.Clear();
            foreach (AllGroupingOptions.AggregationModeEnum mode in getAggregationModes())
                cbUpdateMainStoreAmount.Items.Add(mode);
        }

        /// <summary>
        /// The options object that the form edits. It stays null until LoadSetting runs from the
        /// Load handler, and AcceptAndSave writes it back to _section.
        /// </summary>
        public AllGroupingOptions GroupingOptions
        {
            get { return _groupingOptions; }
        }

        /// <summary>
        /// Nesting counter behind lockEvents/unlockEvents. Every lock is paired with an unlock in a
        /// finally block, and unlocking never takes the counter below zero, so an extra unlock is
        /// harmless.
        /// </summary>
        private int _eventsLock = 0;
        private void lockEvents()
        {
            _eventsLock++;
        }
        private void unlockEvents()
        {
            if (_eventsLock > 0)
                _eventsLock--;
        }
        /// <summary>
        /// True while at least one lockEvents call is still waiting for its matching unlock.
        /// </summary>
        private bool eventsLocked()
        {
            return _eventsLock > 0;
        }

        /// <summary>
        /// Reuses _groupingOptions if it already exists, otherwise creates it. Then it fetches the
        /// "Autogrouping" section or, when none exists, creates one and sets its code. An existing
        /// section gets PrepareForUpdate before loading. The loaded options are copied into a fresh
        /// _originalGroupingOptions, and AcceptAndSave compares against that copy.
        /// InstanceInfo.Infrastructure is used here without a null check, so it must be set before
        /// the form loads.
        /// </summary>
        private void LoadSetting()
        {
            if (_groupingOptions == null)
            {
                _groupingOptions = new AllGroupingOptions();
            }

            _section = InstanceInfo.Infrastructure.BusinessCore.GetGlobalSettSection("Autogrouping");
            if (_section == null)
            {
                _section = InstanceInfo.Infrastructure.BusinessCore.CreateGlobalSettSection();
                _section.SectionCode = "Autogrouping";
            }
            else
                _section.PrepareForUpdate();

            _groupingOptions.Load(_section);
            _originalGroupingOptions = new AllGroupingOptions();
            _groupingOptions.CopyTo(_originalGroupingOptions);

            // Status checks need a shop domain, so the status button is disabled while the domain
            // is null or empty.
            if (string.IsNullOrEmpty(InstanceInfo.Infrastructure.ShopInfo.Domain))
                btnCheckStatus.Enabled = false;
            else
                btnCheckStatus.Enabled = true;
        }

        /// <summary>
        /// Panel visibility is set from the rule count first. Then all rows are cleared and Count
        /// rows are added in one call, so row i shows and tags rule i. Selecting the name cell of
        /// row 0 raises CurrentCellChanged, which shows that rule's detail. With no rules the grid
        /// stays empty and has no current cell.
        /// </summary>
        private void ShowRulesInGrid()
        {
            UpdatePanelsVisibility();
            dgRules.Rows.Clear();
            if (GroupingOptions.GroupingRules.Count > 0)
            {
                dgRules.Rows.Add(GroupingOptions.GroupingRules.Count);
                for (int i = 0; i < GroupingOptions.GroupingRules.Count; i++)
                {
                    GroupingRule rule = GroupingOptions.GroupingRules[i];
                    DataGridViewRow row = dgRules.Rows[i];
                    showRuleInRow(rule, row);
                }

                dgRules.CurrentCell = dgRules.Rows[0].Cells[1];
            }
        }

        /// <summary>
        /// Exactly one state is visible: with 0 rules only pnlNoRules shows; with 1 or more rules
        /// the tabs and the enable checkbox show and pnlNoRules hides.
        /// </summary>
        private void UpdatePanelsVisibility()
        {
            pnlNoRules.Visible = _groupingOptions.GroupingRules.Count == 0;
            tabControl1.Visible = _groupingOptions.GroupingRules.Count > 0;
            chkEnabled.Visible = _groupingOptions.GroupingRules.Count > 0;
        }

        /// <summary>
        /// Column layout is 0 = active checkbox, 1 = name, 2 = description, 3 = conditions. row.Tag
        /// holds the rule object itself, and getCurrentRule and the double-click handler use it to
        /// map a row back to its rule.
        /// </summary>
        private static void showRuleInRow(GroupingRule rule, DataGridViewRow row)
        {
            row.Tag = rule;
            row.Cells[0].Value = rule.Active;
            row.Cells[1].Value = rule.Name;
            
            string part1 = null;
            string part2 = null;

            string groupingValue = getGroupingValueDescription(rule.GroupingValue);

            part1 = groupingValue;
            string resultDescription = string.Empty;
            // When main products are created, the source phrase is appended only if both
            // MainSetting and NewMainSetting are non-null; otherwise the text is just the prefix.
            // The else branch reads rule.MainSetting without a null check, so it needs MainSetting
            // set.
            if (rule.CreateMainProductEnabled)
            {
                resultDescription += "Hlavní vytvářet podle ";
                if (rule.MainSetting != null && rule.MainSetting.NewMainSetting != null)
                {
                    resultDescription += getNewMainSourceDescription(rule.MainSetting.NewMainSetting);
                }
            }
            else
            {
                if (rule.MainSetting.IsMainProduct)
                    resultDescription += "Hlavní má hodnotu v " + getFieldValueDescription(rule.MainSetting.GroupingValueField);
                else
                    resultDescription += "Bez hlavních výrobků";
            }

            part2 = resultDescription;

            // The two parts are joined by ", ". For a rule grouping on field Code (no translation)
            // that creates mains from the cheapest item, the text is "Podle pole Code, Hlavní
            // vytvářet podle nejlevnější".
            string description = part1 + ", " + part2;
            row.Cells[2].Value = description;           
            // A null or empty condition set shows the "IncludeAll" text; any other set is
            // described by ConditionsControl.
            if ((rule.GroupingConditions != null) && (!rule.GroupingConditions.IsEmpty) )
                row.Cells[3].Value = getConditionsDescription(rule.GroupingConditions);
            else
                row.Cells[3].Value = getText("IncludeAll", "vše");
        }

        /// <summary>
        /// Maps the main-product source to a localized phrase. For markedbysignitem the signing
        /// field's caption is put into the {0} slot through getCondText, whose default is an empty
        /// string, so a field with no translation leaves the slot empty. A source not listed in the
        /// switch gives an empty string.
        /// </summary>
        private static string getNewMainSourceDescription(NewMainSetting newMainSetting)
        {
            string resultDescription = string.Empty;
            switch (newMainSetting.Source)
            {
                case NewMainSetting.NewMainSourceEnum.anyitem: resultDescription += getText("NewMainSourceEnum.anyItem", "libovolné položky"); break;
                case NewMainSetting.NewMainSourceEnum.firstcataloguenumber: resultDescription += getText("NewMainSourceEnum.firstcataloguenumber", "první položky"); break;
                case NewMainSetting.NewMainSourceEnum.markedbysignitem: resultDescription += string.Format(getText("NewMainSourceEnum.markedbysignitem", "označené {0}"), getCondText("Field." + newMainSetting.SigningField)); break; 
                case NewMainSetting.NewMainSourceEnum.minpriceitem: resultDescription += getText("NewMainSourceEnum.minpriceitem", "nejlevnější"); break;
            }
            return resultDescription;
        }

        /// <summary>
        /// Prefixes the field description used for the grouping value, for example "Podle pole
        /// Code".
        /// </summary>
        private static string getGroupingValueDescription(FieldValueSetting valueSetting)
        {
            return "Podle pole " + getFieldValueDescription(valueSetting);
        }

        /// <summary>
        /// Starts with the field caption. When Partial is set, it appends a parenthesised range
        /// chosen in three cases: a fixed start with ByLength, a fixed start with a fixed end, and
        /// anything else, which is built from the position helpers. Example: a fixed start of 4
        /// with length 3 gives "Code (3 znaků počínaje 4.)".
        /// </summary>
        private static string getFieldValueDescription(FieldValueSetting valueSetting)
        {
            string description = getFieldCaption(valueSetting.ValueField);
            if (valueSetting.Partial)
            {
                description += " ";

                string partDescription;
                if ((valueSetting.StartingPosition.positionType == PositionTypeEnum.Fixed) &&
                    (valueSetting.ByLength))
                {
                    
                    // Any fixed start of 1 or below, including 0 and negative values, is described
                    // as counting from the first character; for example length 3 gives "prvních 3
                    // znaků".
                    if (valueSetting.StartingPosition.fixedPosition <= 1)
                        partDescription = string.Format("prvních {0} znaků", valueSetting.Length);
                    else
                        partDescription = string.Format("{0} znaků počínaje {1}.", valueSetting.Length, valueSetting.StartingPosition.fixedPosition);
                    description += "(" + partDescription + ")";
                }
                else if ((valueSetting.StartingPosition.positionType == PositionTypeEnum.Fixed) &&
                    (valueSetting.EndingPosition.positionType == PositionTypeEnum.Fixed))
                {
                    // Both ends fixed, for example start 2 and end 5, gives "(2.-5. znak)".
                    partDescription = string.Format("{0}.-{1}. znak", valueSetting.StartingPosition.fixedPosition, valueSetting.EndingPosition.fixedPosition);
                    description += "(" + partDescription + ")";
                }
                else
                {
                    // Reached when the start is not fixed, or when it is fixed but neither
                    // ByLength nor a fixed end applies. The start phrase comes from
                    // getPartialFromPosition; the end is either a length or the
                    // getPartialToPosition phrase.
                    string fromPosition = getPartialFromPosition(valueSetting);

                    if (valueSetting.ByLength)
                        description += "(" + string.Format("{0} znaků", valueSetting.Length) + " od " + fromPosition + ")";
                    else
                    {
                        string toPosition = getPartialToPosition(valueSetting);
                        description += "(od " + fromPosition + " do " + toPosition + ")";
                    }
                }
            }
            return description;
        }

        /// <summary>
        /// Looks up the caption under "Field." plus the field name, and falls back to the raw field
        /// name when no translation is found.
        /// </summary>
        private static string getFieldCaption(string fieldName)
        {
            return getCondText("Field." + fieldName, fieldName);
        }

        /// <summary>
        /// Returns the localized "TRUE"/"FALSE" text, with fallbacks "Ano" and "Ne".
        /// </summary>
        private string boolToString(bool value)
        {
            if (value)
                return getText("TRUE", "Ano");
            else
                return getText("FALSE", "Ne");
        }
        /// <summary>
        /// Builds the phrase for the end of a partial value. A position type not handled in the
        /// switch leaves it empty. A non-zero shift is appended with its sign flipped: a shift of 2
        /// after End gives "konce -2 zn", and a shift of -1 gives "konce +1 zn".
        /// </summary>
        private static string getPartialToPosition(FieldValueSetting fieldSetting)
        {
            string description = string.Empty;
            switch (fieldSetting.EndingPosition.positionType)
            {
                case PositionTypeEnum.Fixed: 
                    description = fieldSetting.EndingPosition.fixedPosition + ". znaku";
                    break;
                case PositionTypeEnum.FirstChar:
                    description = string.Format(getText("EndingPosition.FirstChar", "znaku '{0}'"), fieldSetting.EndingPosition.specificChar); 
                    break;
                case PositionTypeEnum.LastChar:
                    description = string.Format(getText("EndingPosition.LastChar", "posledního znaku '{0}'"), fieldSetting.EndingPosition.specificChar); 
                    break;
                case PositionTypeEnum.End :
                    description = getText("EndingPosition.End", "konce");
                    break;
            }
            if (fieldSetting.EndingPosition.shift != 0)
            {
                if (fieldSetting.EndingPosition.shift > 0)
                    description += " -";
                else
                    description += " +";
                description += Math.Abs(fieldSetting.EndingPosition.shift).ToString() + " " + getText("char", "zn");
            }
            return description;
        }

        /// <summary>
        /// Builds the phrase for the start of a partial value. This switch has no End case, and
        /// unlike the end phrase the shift keeps its own sign: FirstChar '-' with shift 1 gives
        /// "znaku '-' +1 zn".
        /// </summary>
        private static string getPartialFromPosition(FieldValueSetting fieldSetting)
        {
            string description = string.Empty;
            switch (fieldSetting.StartingPosition.positionType)
            {
                case PositionTypeEnum.Fixed:
                    description = fieldSetting.StartingPosition.fixedPosition + ". znaku";
                    break;
                case PositionTypeEnum.FirstChar:
                    description = string.Format(getText("StartingPosition.FirstChar", "znaku '{0}'"), fieldSetting.StartingPosition.specificChar);
                    break;
                case PositionTypeEnum.LastChar:
                    description = string.Format(getText("StartingPosition.LastChar", "posledního znaku '{0}'"), fieldSetting.StartingPosition.specificChar);
                    break;
            }
            if (fieldSetting.StartingPosition.shift != 0)
            {
                if (fieldSetting.StartingPosition.shift > 0)
                    description += " +";
                else
                    description += " -";
                description += Math.Abs(fieldSetting.StartingPosition.shift).ToString() + " " + getText("char", "zn");
            }
            return description;
        }

        /// <summary>
        /// Adds a header row to detailGrid. The header text is used as given, without lookup.
        /// </summary>
        private void AddHeader(string key, string header)
        {
            detailGrid.AddHeader(key, header, true, 0);
        }
        /// <summary>
        /// Adds a read-only text row with an empty value. The header is used as given, without
        /// lookup.
        /// </summary>
        private void AddText(string key, string header)
        {
            detailGrid.AddStringPropertyItemReadOnly(key, header, string.Empty, false, false, 0);
        }
        private void AddRow(string key, string defCaption, string value)
        {
            AddRow(key, defCaption, value, false);
        }
        /// <summary>
        /// The string AddRow overloads all pass through to the five-argument form. Defaults are
        /// margin 0 and not bold. The key is both the grid item ID and the localization key for the
        /// caption.
        /// </summary>
        private void AddRow(string key, string defCaption, string value, bool bold)
        {
            AddRow(key, defCaption, value, 0, bold);
        }
        private void AddRow(string key, string defCaption, string value, int leftMargin)
        {
            AddRow(key, defCaption, value, leftMargin, false);
        }
        private void AddRow(string key, string defCaption, string value, int leftMargin, bool bold)
        {
            detailGrid.AddStringPropertyItemReadOnly(key, getText(key, defCaption), value, false, bold, leftMargin);
        }

        /// <summary>
        /// Boolean and integer values use their own grid item types, and their captions are
        /// localized in the same way as string rows.
        /// </summary>
        private void AddRow(string key, string defCaption, bool value)
        {
            detailGrid.AddBooleanPropertyItem(key, getText(key, defCaption), value, false);
        }
        private void AddRow(string key, string defCaption, int value)
        {
            AddRow(key, defCaption, value, 0);
        }
        private void AddRow(string key, string defCaption, int value, int leftMargin)
        {
            detailGrid.AddIntegerPropertyItem(key, getText(key, defCaption), value, false, leftMargin);
        }

        /// <summary>
        /// Looks up "FormAGSettings." plus the key, so "IncludeAll" is read as
        /// "FormAGSettings.IncludeAll". A null or empty result, or a missing LanguageManager,
        /// returns def. The method uses InstanceInfo.Infrastructure without a null check.
        /// </summary>
        private static string getText(string key, string def)
        {
            if (InstanceInfo.Infrastructure.LanguageManager != null)
            {
                string result = InstanceInfo.Infrastructure.LanguageManager.GetString("FormAGSettings." + key);
                if (string.IsNullOrEmpty(result))
                    result = def;
                return result;
            }
            else
                return def;
        }

        /// <summary>
        /// Opens the rule wizard. On OK the new rule is appended, so its list position matches the
        /// grid row added below. Panel visibility is not updated here; btnCreateNewRule_Click does
        /// that for the first rule.
        /// </summary>
        private void btnAddRule_Click(object sender, EventArgs e)
        {
            GroupingRuleWizard grWizard = new GroupingRuleWizard();
            DialogResult result = grWizard.ShowDialog();
            if (result == DialogResult.OK)
            {
                GroupingRule rule = grWizard.Rule;
                // The rule is added before the default name is set, so the count already includes
                // it. A third unnamed rule becomes "Pravidlo 3".
                GroupingOptions.GroupingRules.Add(rule); 
                if (string.IsNullOrEmpty(rule.Name))
                    rule.Name = "Pravidlo " + GroupingOptions.GroupingRules.Count.ToString();

                // Rows.Add returns the index of the appended row. Making its name cell current
                // selects the new rule, and ShowRuleDetail shows its detail.
                int index = dgRules.Rows.Add();
                showRuleInRow(rule, dgRules.Rows[index]);
                dgRules.CurrentCell = dgRules.Rows[index].Cells[1];
                ShowRuleDetail(rule);
            }
        }

        /// <summary>
        /// The detail is rebuilt only when the current row's rule differs by reference from
        /// _showingRule, so moving between cells of the same row does not redraw it. A tag that is
        /// not a GroupingRule is passed on as null.
        /// </summary>
        private void dgRules_CurrentCellChanged(object sender, EventArgs e)
        {
            if (dgRules.CurrentRow != null)
            {
                if (_showingRule != dgRules.CurrentRow.Tag)
                    ShowRuleDetail(dgRules.CurrentRow.Tag as GroupingRule);
            }
        }

        /// <summary>
        /// _originalGroupingOptions is a snapshot taken at load and after each save; AcceptAndSave
        /// compares against it with Equals to skip writing unchanged settings.
        /// </summary>
        private AllGroupingOptions _groupingOptions;
        private AllGroupingOptions _originalGroupingOptions;

        /// <summary>
        /// _showingRule is the rule whose detail is shown, compared by reference. _section is the
        /// settings section that LoadSetting loads or creates and AcceptAndSave writes; the
        /// grouping button does nothing while it is null.
        /// </summary>
        private GroupingRule _showingRule;
        private Quaretix.InShop.BusinessLayer.GlobalSettSection _section;


        private void panel3_Paint(object sender, PaintEventArgs e)
        {

        }

        /// <summary>
        /// Settings are loaded before any controls are filled. Filling them sets Checked and
        /// SelectedIndex, which raises change events, so it runs under lockEvents. The finally
        /// block releases the lock even when filling throws.
        /// </summary>
        private void FormAGSettings_Load(object sender, EventArgs e)
        {
            if (InstanceInfo.Infrastructure != null)
                InstanceInfo.Infrastructure.LanguageManager.LocalizeControl(this);

            LoadSetting();
                            
            lockEvents();
            try
            {                
                ShowRulesInGrid();
                showAggregableSigns();
                showOptions();
            }
            finally
            {
                unlockEvents();
            }            
        }

        /// <summary>
        /// Copies the three option flags into their checkboxes; acceptOptions copies them back.
        /// </summary>
        private void showOptions()
        {
            chkEnabled.Checked = _groupingOptions.Enabled;
            chkDebugEnabled.Checked = _groupingOptions.DebugEnabled;
            chkManualMode.Checked = _groupingOptions.ManualMode;
        }

        /// <summary>
        /// Reads the checkboxes back into the options. AcceptAndSave calls this before comparing,
        /// so checkbox changes count as differences.
        /// </summary>
        private void acceptOptions()
        {
            _groupingOptions.Enabled = chkEnabled.Checked;
            _groupingOptions.DebugEnabled = chkDebugEnabled.Checked;
            _groupingOptions.ManualMode = chkManualMode.Checked;
        }

        /// <summary>
        /// Read again from the current row's tag on every access. It is null when there is no
        /// current row or the tag is not a GroupingRule.
        /// </summary>
        public GroupingRule CurrentRule
        {
            get { return getCurrentRule(); }
        }

        private GroupingRule getCurrentRule()
        {
            if (dgRules.CurrentRow != null)
                return dgRules.CurrentRow.Tag as GroupingRule;
            else
                return null;
        }

        /// <summary>
        /// Does nothing when no row is current.
        /// </summary>
        private void btnEditRule_Click(object sender, EventArgs e)
        {
            if (CurrentRule == null)
                return;

            doEditRule(CurrentRule);
            
        }

        /// <summary>
        /// The wizard edits a copy made by the GroupingRule copy constructor, so Cancel leaves the
        /// stored rule unchanged. On OK the result is copied into CurrentRule and shown in the
        /// current row, so editedRule must be the current row's rule, as it is when this is called
        /// from the edit button.
        /// </summary>
        private void doEditRule(GroupingRule editedRule)
        {
            GroupingRule editRule = new GroupingRule(editedRule);
            GroupingRuleWizard grWizard = new GroupingRuleWizard();
            grWizard.Rule = editRule;            
            if (grWizard.ShowDialog() == DialogResult.OK)
            {
                grWizard.Rule.CopyTo(CurrentRule);                
                showRuleInRow(CurrentRule, dgRules.CurrentRow);
                ShowRuleDetail(CurrentRule);
            }
        }

        /// <summary>
        /// The Save and close button has DialogResult OK, so the form closes after this handler has
        /// saved.
        /// </summary>
        private void button1_Click(object sender, EventArgs e)
        {
            AcceptAndSave();
        }

        /// <summary>
        /// Control values must be accepted before the comparison, or it would compare old values.
        /// The section is written only when the options differ from the snapshot; after a save the
        /// snapshot is refreshed, so a second save with no changes writes nothing.
        /// EnsureGlobalOptions runs before the comparison, so anything it changes is part of it.
        /// </summary>
        private void AcceptAndSave()
        {
            acceptAggregableSigns();
            acceptOptions();
            _groupingOptions.EnsureGlobalOptions();
            if (!_groupingOptions.Equals(_originalGroupingOptions))
            {
                _groupingOptions.Save(_section); 
                _groupingOptions.CopyTo(_originalGroupingOptions);
            }
        }


        private void chkEnabled_CheckedChanged(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Delegates to ConditionsControl so the grid text matches the text used in the wizard.
        /// </summary>
        private static string getConditionsDescription(GroupingConditions conditions)
        {
            return ConditionsControl.getConditionsDescription(conditions);
        }

        /// <summary>
        /// Same lookup as the two-argument form, with an empty string as the final fallback.
        /// </summary>
        private static string getCondText(string key)
        {
            return getCondText(key, string.Empty);
        }
        /// <summary>
        /// Tries three lookups in order. For "Field.Sign1" it tries "FormAGSettings.Field.Sign1"
        /// first, then "AGSettingsWizard.ConditionsControl.Field.Sign1", then returns def. The
        /// second lookup is skipped when there is no infrastructure or no LanguageManager.
        /// </summary>
        private static string getCondText(string key, string def)
        {
            string result = getText(key, string.Empty);
            if (!string.IsNullOrEmpty(result))
                return result;
            else if (InstanceInfo.Infrastructure != null && InstanceInfo.Infrastructure.LanguageManager != null)
            {
                result = InstanceInfo.Infrastructure.LanguageManager.GetString("AGSettingsWizard.ConditionsControl." + key);
                if (string.IsNullOrEmpty(result))
                    result = def;
                return result;
            }
            else
                return def;
        }

        /// <summary>
        /// Builds "field operator value", using the raw field name and operator tag when no
        /// translation exists. The value is left out for unary operators and quoted for string
        /// fields. A string field Code, operator tag X and value AB give "Code X 'AB'".
        /// </summary>
        private static string getConditionCaption(GroupingCondition condition)
        {
            string field = condition.FieldValue.ValueField;
            string fieldLabel = getCondText("Field." + field, field);
            string operatorTag = condition.Operator;
            string operatorLabel = getCondText("Operator." + operatorTag, operatorTag);
            string caption = fieldLabel + " " + operatorLabel;
            if (!ConditionsControl.isUnaryOperator(operatorTag))
            {
                if (ConditionsControl.isStringField(field))
                {
                    caption += " '" + condition.TestValue + "'";
                }
                else
                    caption += " " + condition.TestValue;

            }
            return caption;
        }

        /// <summary>
        /// Reuses the add-rule handler. A count of exactly 1 afterwards means the first rule was
        /// just created, so the empty-state panel gives way to the tabs and grouping is switched
        /// on. If the wizard was cancelled the count stays 0 and nothing changes.
        /// </summary>
        private void btnCreateNewRule_Click(object sender, EventArgs e)
        {
            btnAddRule_Click(sender, e);
            if (GroupingOptions.GroupingRules.Count == 1)
            {                
                UpdatePanelsVisibility();
                chkEnabled.Checked = true;
            }
        }

        private void pnlNoRules_Resize(object sender, EventArgs e)
        {
            // Centers the button horizontally. A 799-pixel client width and a 167-pixel button
            // give Left = (799 - 167) / 2 = 316.
            btnCreateNewRule.Left = (pnlNoRules.ClientRectangle.Width - btnCreateNewRule.Width) / 2;
        }

        /// <summary>
        /// Asks for confirmation, with the rule name in the message. On Yes the rule is removed
        /// from both the options list and the grid. The panels are then updated, so deleting the
        /// last rule brings back the no-rules panel.
        /// </summary>
        private void btnDeleteRule_Click(object sender, EventArgs e)
        {
            if (CurrentRule == null)
                return;

            string caption = getText("captionDeleteRule", "Odstranit pravidlo");
            string msg = string.Format(getText("queryDeleteRule", "Opravdu si přejete odstranit pravidlo seskupení '{0}'?"), CurrentRule.Name);
            if (StandardHTMLDialog.Show(caption, msg, MessageBoxButtons.YesNo, MessageBoxIcon.Warning) == DialogResult.Yes)
            {
                _groupingOptions.GroupingRules.Remove(CurrentRule);
                dgRules.Rows.Remove(dgRules.CurrentRow);
                UpdatePanelsVisibility();
            }
        }

        /// <summary>
        /// Commits in-grid edits to the current rule: column 0 only when the value is a bool,
        /// column 1 only when it is non-null. The detail is then redrawn.
        /// </summary>
        private void dgRules_CellEndEdit(object sender, DataGridViewCellEventArgs e)
        {
            if (CurrentRule == null)
                return;

            if (e.ColumnIndex == 0)
            {
                if (dgRules.CurrentRow.Cells[0].Value is bool)
                {                    
                    CurrentRule.Active = (bool)dgRules.CurrentRow.Cells[0].Value;
                    ShowRuleDetail(CurrentRule);                    
                }
            }
            if (e.ColumnIndex == 1)
            {
                if (dgRules.CurrentRow.Cells[1].Value != null)
                {
                    CurrentRule.Name = dgRules.CurrentRow.Cells[1].Value.ToString();
                    ShowRuleDetail(CurrentRule);
                }
            }
        }

        private void dgRules_CellDoubleClick(object sender, DataGridViewCellEventArgs e)
        {
            // Clicks on the header row give RowIndex -1 and are ignored, as are rows whose tag is
            // not a rule.
            if ((e.RowIndex >= 0) && (e.RowIndex < dgRules.Rows.Count))
            {                
                GroupingRule rule = dgRules.Rows[e.RowIndex].Tag as GroupingRule;
                if (rule != null)
                    doEditRule(rule);
            }
        }

        /// <summary>
        /// Reacts while the cell is still being edited rather than when the edit ends. For column 0
        /// it copies a bool cell value into Active and redraws the detail.
        /// </summary>
        private void dgRules_CurrentCellDirtyStateChanged(object sender, EventArgs e)
        {
            if ((dgRules.CurrentCell == null) || (CurrentRule == null))
                return;

            if (dgRules.CurrentCell.ColumnIndex == 0)
            {
                if (dgRules.CurrentRow.Cells[0].Value is bool)
                {
                    CurrentRule.Active = (bool)dgRules.CurrentRow.Cells[0].Value;
                    ShowRuleDetail(CurrentRule);
                }
            }
        }

        /// <summary>
        /// Case-insensitive linear search by sign name; returns null when the options have no
        /// entry.
        /// </summary>
        private AllGroupingOptions.AggregableSign getAggregableSign(string signName)
        {
            foreach (AllGroupingOptions.AggregableSign sign in _groupingOptions.MainStoreAggregateSigns)
            {
                if (sign.SignName.ToLower() == signName.ToLower())
                    return sign;
            }
            return null;
        }

        /// <summary>
        /// Case-insensitive linear search by property name; returns null when the options have no
        /// entry.
        /// </summary>
        private AllGroupingOptions.AggregableNumber getAggregableNumber(string numName)
        {
            foreach (AllGroupingOptions.AggregableNumber number in _groupingOptions.MainStoreAggregateNumbers)
            {
                if (number.PropertyName.ToLower() == numName.ToLower())
                    return number;
            }
            return null;
        }
   
        /// <summary>
        /// Index 0 of the min/max combo means the shortest time (UseMinItemsAvailability) and index
        /// 1 the longest. That combo is visible only when availability aggregation is not none. The
        /// grid is then rebuilt between BeginUpdate and EndUpdate.
        /// </summary>
        private void showAggregableSigns()
        {
            cbUpdateMainStoreState.SelectedIndex = getSignAggregationModeIndex(_groupingOptions.UpdateMainStoreState);
            cbUpdateMainAvailability.SelectedIndex = getAggregationModeIndex(_groupingOptions.UpdateMainAvailability);
            if (_groupingOptions.UseMinItemsAvailability)
                cbUseMinMaxAvailability.SelectedIndex = 0;
            else
                cbUseMinMaxAvailability.SelectedIndex = 1;
            cbUseMinMaxAvailability.Visible = _groupingOptions.UpdateMainAvailability != AllGroupingOptions.AggregationModeEnum.none;
            cbUpdateMainStoreAmount.SelectedIndex = getAggregationModeIndex(_groupingOptions.UpdateMainStoreAmount);

            gridAggregableSigns.BeginUpdate();
            gridAggregableSigns.DeleteItems();
            {
                // Doplníme značky do property gridu

                object[] modes = getSignAggregationModesAsObjects();

                // Each sign gets a combo row whose selected index is its stored mode. A sign with
                // no stored entry shows none.
                foreach (string sign in signs)
                {
                    AllGroupingOptions.SignAggregationModeEnum mode = AllGroupingOptions.SignAggregationModeEnum.none;
                    AllGroupingOptions.AggregableSign aggregableSign = getAggregableSign(sign);
                    if (aggregableSign != null)
                    {
                        mode = aggregableSign.Mode;
                    }
                    int currentItemIndex = getSignAggregationModeIndex(mode);
                    gridAggregableSigns.AddComboBoxPropertyItem(sign, getFieldCaption(sign), currentItemIndex, modes, false, false);
                }

                modes = getNumberAggregationModesAsObjects();

                foreach (string number in ownNumbers)
                {
                    AllGroupingOptions.AggregableNumber aggregableNumber = getAggregableNumber(number);
                    // Numbers with no stored entry get a new AggregableNumber with only the name
                    // set. The object is handed to the grid as the item value, which
                    // acceptAggregableSigns later reads back.
                    if (aggregableNumber == null)
                    {
                        aggregableNumber = new AllGroupingOptions.AggregableNumber();
                        aggregableNumber.PropertyName = number;
                    }

                    AggregateNumberControl control = new AggregateNumberControl();
                    control.OnDataChanged += new EventHandler(numberControl_OnDataChanged);

                    gridAggregableSigns.AddCustomPropertyItem(number, getFieldCaption(number), control, aggregableNumber, false, false);
                    control.Dock = DockStyle.Fill;                    
                }
            }
            gridAggregableSigns.EndUpdate();
        }

        private void numberControl_OnDataChanged(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Boxes the typed enum array into object[] because the grid's combo items take objects.
        /// </summary>
        private static object[] getSignAggregationModesAsObjects()
        {
            AllGroupingOptions.SignAggregationModeEnum[] modes = getSignAggregationModes();
            object[] result = new object[modes.Length];
            for (int i = 0; i < modes.Length; i++)
                result[i] = modes[i];
            return result;
        }

        private static object[] getNumberAggregationModesAsObjects()
        {
            AllGroupingOptions.AggregationModeEnum[] modes = getNumberAggregationModes();
            object[] result = new object[modes.Length];
            for (int i = 0; i < modes.Length; i++)
                result[i] = modes[i];
            return result;
        }

        /// <summary>
        /// The availability flag is true only for index 0; index 1 and no selection both give
        /// false. Both lists are rebuilt from the grid items and replace the old ones entirely, so
        /// they hold only aggregations whose mode is not none.
        /// </summary>
        private void acceptAggregableSigns()
        {
            _groupingOptions.UpdateMainStoreState = getSignAggregationModeByCombo(cbUpdateMainStoreState.SelectedIndex);
            _groupingOptions.UpdateMainAvailability = getAggregationModeByCombo(cbUpdateMainAvailability.SelectedIndex);
            _groupingOptions.UpdateMainStoreAmount = getAggregationModeByCombo(cbUpdateMainStoreAmount.SelectedIndex);
            switch (cbUseMinMaxAvailability.SelectedIndex)
            {
                case 0: _groupingOptions.UseMinItemsAvailability = true; break;
                default: _groupingOptions.UseMinItemsAvailability = false; break;
            }
            List<AllGroupingOptions.AggregableSign> signs = new List<AllGroupingOptions.AggregableSign>();
            List<AllGroupingOptions.AggregableNumber> numbers = new List<AllGroupingOptions.AggregableNumber>();
            for (int i = 0; i < gridAggregableSigns.Items.Count; i++)
            {
                AVPropertyGrid.IPropertyItem item = gridAggregableSigns.Items[i];
                {
                    string id = item.ID;
                    // Upper-casing makes the prefix check ignore case: "Number3" becomes "NUMBER3"
                    // and is read as a number; "Sign1" is read as a sign.
                    bool isNumber = id.ToUpper().StartsWith("NUMBER");

                    if (!isNumber)
                    {
                        AllGroupingOptions.SignAggregationModeEnum signMode = AllGroupingOptions.SignAggregationModeEnum.none;

                        object aggregationMode = item.Value;
                        // The combo item value may be an index or an enum value. Both are handled,
                        // and an index is mapped through the same enum order the combos were
                        // filled in.
                        if (aggregationMode is int)
                        {
                            int aggregationModeComboIndex = (int)aggregationMode;
                            signMode = getSignAggregationModeByCombo(aggregationModeComboIndex);
                        }
                        if (aggregationMode is AllGroupingOptions.SignAggregationModeEnum)
                        {
                            signMode = (AllGroupingOptions.SignAggregationModeEnum)aggregationMode;
                        }

                        // A sign left at none is not stored. Since showAggregableSigns shows a
                        // missing sign as none, saving and reopening shows the same modes.
                        if (signMode != AllGroupingOptions.SignAggregationModeEnum.none)
                        {
                            AllGroupingOptions.AggregableSign sign = new AllGroupingOptions.AggregableSign();
                            sign.SignName = id;
                            sign.Mode = signMode;
                            signs.Add(sign);
                        }
                    }
                    else
                    {
                        AllGroupingOptions.AggregationModeEnum numberMode = AllGroupingOptions.AggregationModeEnum.none;
                        object aggregationMode = item.Value;
                        if (aggregationMode is AllGroupingOptions.AggregableNumber)
                        {
                            AllGroupingOptions.AggregableNumber number = aggregationMode as AllGroupingOptions.AggregableNumber;
                            numberMode = number.Mode;
                            
                            if (numberMode != AllGroupingOptions.AggregationModeEnum.none)
                            {
                                // The AggregableNumber is the same instance the grid edits, so its
                                // Mode already reflects the control. Only its name is reset to the
                                // item ID.
                                number.PropertyName = id;
                                number.Mode = numberMode;
                                numbers.Add(number);
                            }
                        }

                    }
                }
            }
            _groupingOptions.MainStoreAggregateSigns = signs;
            _groupingOptions.MainStoreAggregateNumbers = numbers;
        }

        /// <summary>
        /// Position of the mode in Enum.GetValues order, matching the combo items. Array.IndexOf
        /// returns -1 for a value not found.
        /// </summary>
        private int getSignAggregationModeIndex(AllGroupingOptions.SignAggregationModeEnum mode)
        {
            AllGroupingOptions.SignAggregationModeEnum[] modes = getSignAggregationModes();
            return Array.IndexOf(modes, mode);
        }

        private int getNumberAggregationModeIndex(AllGroupingOptions.AggregationModeEnum mode)
        {
            AllGroupingOptions.AggregationModeEnum[] modes = getNumberAggregationModes();
            return Array.IndexOf(modes, mode);
        }

        private int getAggregationModeIndex(AllGroupingOptions.AggregationModeEnum mode)
        {
            AllGroupingOptions.AggregationModeEnum[] modes = getAggregationModes();
            return Array.IndexOf(modes, mode);
        }

        /// <summary>
        /// Inverse of the index helpers: combo index i selects modes[i] from the same
        /// Enum.GetValues array that filled the combo.
        /// </summary>
        private AllGroupingOptions.SignAggregationModeEnum getSignAggregationModeByCombo(int index)
        {
            AllGroupingOptions.SignAggregationModeEnum[] modes = getSignAggregationModes();
            return modes[index];
        }

        private AllGroupingOptions.AggregationModeEnum getNumberAggregationModeByCombo(int index)
        {
            AllGroupingOptions.AggregationModeEnum[] modes = getNumberAggregationModes();
            return modes[index];
        }

        private AllGroupingOptions.AggregationModeEnum getAggregationModeByCombo(int index)
        {
            AllGroupingOptions.AggregationModeEnum[] modes = getAggregationModes();
            return modes[index];
        }

        /// <summary>
        /// Enum.GetValues returns an array of the enum's own type, sorted by underlying value, so
        /// the "as" cast yields that typed array and the order stays the same between calls.
        /// </summary>
        private static AllGroupingOptions.SignAggregationModeEnum[] getSignAggregationModes()
        {
            return Enum.GetValues(typeof(AllGroupingOptions.SignAggregationModeEnum)) as AllGroupingOptions.SignAggregationModeEnum[];
        }

        /// <summary>
        /// Same values and order as getAggregationModes; the number grid items and the availability
        /// and amount combos share one enum.
        /// </summary>
        private static AllGroupingOptions.AggregationModeEnum[] getNumberAggregationModes()
        {
            return Enum.GetValues(typeof(AllGroupingOptions.AggregationModeEnum)) as AllGroupingOptions.AggregationModeEnum[];
        }

        private static AllGroupingOptions.AggregationModeEnum[] getAggregationModes()
        {
            return Enum.GetValues(typeof(AllGroupingOptions.AggregationModeEnum)) as AllGroupingOptions.AggregationModeEnum[];
        }

        /// <summary>
        /// Changes only conversions to string. Sign modes are looked up under
        /// "SignAggregationMode." and other modes under "AggregationMode.", each falling back to
        /// the enum name.
        /// </summary>
        private void gridAggregableSigns_ComboBoxFormat(object sender, int rowIndex, ListControlConvertEventArgs e)
        {
            if ((e.Value is AllGroupingOptions.SignAggregationModeEnum) && (e.DesiredType == typeof(string))) 
            {
                e.Value = getText("SignAggregationMode." + e.Value.ToString(), e.Value.ToString());
            }
            if ((e.Value is AllGroupingOptions.AggregationModeEnum) && (e.DesiredType == typeof(string)))
            {
                e.Value = getText("AggregationMode." + e.Value.ToString(), e.Value.ToString());
            }
        }

        private void cbUpdateMainAvailability_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Hides the min/max selector when availability aggregation is none. The cast relies on
            // the items being the enum values added in the constructor.
            cbUseMinMaxAvailability.Visible = ((AllGroupingOptions.AggregationModeEnum)cbUpdateMainAvailability.SelectedItem) != AllGroupingOptions.AggregationModeEnum.none;
        }

        private void cbUpdateMainStoreAmount_Format(object sender, ListControlConvertEventArgs e)
        {
            if ((e.Value is AllGroupingOptions.AggregationModeEnum) && (e.DesiredType == typeof(string)))
            {
                // The amount combo uses its own "AmountAggregationMode." prefix, so the same enum
                // values can be worded differently here than in the availability combo.
                e.Value = getText("AmountAggregationMode." + e.Value.ToString(), e.Value.ToString());
            }
        }

        /// <summary>
        /// Looks up availability mode text under "AggregationMode.", falling back to the enum name.
        /// </summary>
        private void cbUpdateMainAvailability_Format(object sender, ListControlConvertEventArgs e)
        {
            if ((e.Value is AllGroupingOptions.AggregationModeEnum) && (e.DesiredType == typeof(string)))
            {
                e.Value = getText("AggregationMode." + e.Value.ToString(), e.Value.ToString());
            }
        }

        /// <summary>
        /// Looks up store state mode text under "SignAggregationMode.", falling back to the enum
        /// name.
        /// </summary>
        private void cbUpdateMainStoreState_Format(object sender, ListControlConvertEventArgs e)
        {
            if ((e.Value is AllGroupingOptions.SignAggregationModeEnum) && (e.DesiredType == typeof(string)))
            {
                e.Value = getText("SignAggregationMode." + e.Value.ToString(), e.Value.ToString());
            }
        }

        /// <summary>
        /// Saves first, then refuses to start while the section is marked as changed but not sent,
        /// because the server groups by the settings it already has. Next it logs in to the
        /// exchange web service and starts grouping asynchronously.
        /// </summary>
        private void btnDoGrouping_Click(object sender, EventArgs e)
        {
            if (_section != null)
            {
                AcceptAndSave();

                if (_section.ChangedAndNotSend)
                {
                    string caption = string.Empty;
                    string errMessage = string.Empty;

                    caption = getText("captionSettingNotSent", "Nastavení nebylo odesláno");
                    errMessage = getText("errSettingNotSent", "Nastavení seskupování ještě nebylo odesláno na server. Před spuštěním sesupování je nutné odeslat nastavení na server.");
                    StandardHTMLDialog.Show(caption, errMessage, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }

                string domain = InstanceInfo.Infrastructure.ShopInfo.Domain;
                string user = InstanceInfo.Infrastructure.ShopInfo.ExchangeUser;
                string password = InstanceInfo.Infrastructure.ShopInfo.ExchangePassword;
                string url = InstanceInfo.Infrastructure.ShopInfo.getWebServiceUrl("exchange.asmx");
                try
                {
                    // The basic HTTP binding keeps cookies for the session and switches to
                    // transport security when the shop has HTTPS enabled.
                    EndpointAddress endPointAddress = new EndpointAddress(url);
                    BasicHttpBinding httpBinding = new BasicHttpBinding();
                    httpBinding.AllowCookies = true;
                    if (InstanceInfo.Infrastructure.ShopInfo.HTTPSIsEnabled)
                        httpBinding.Security.Mode = BasicHttpSecurityMode.Transport;

                    ExchangeLoginSoapClient exchangeClient = new ExchangeLoginSoapClient(httpBinding, endPointAddress);
                    // The scope makes OperationContext.Current belong to this client's channel, so
                    // the login reply's HTTP headers can be read inside it.
                    using (OperationContextScope sc = new OperationContextScope(exchangeClient.InnerChannel))
                    {
                        // Reading .Result blocks the UI thread until the login reply arrives. A
                        // failure surfaces as an exception and is reported by the catch below as a
                        // connection failure that names the domain.
                        bool result = exchangeClient.SimpleLogin(user, password, "0").Result;
                        if (result)
                        {
                            System.ServiceModel.Channels.HttpResponseMessageProperty LastResponse;
                            // The HTTP response property of the login reply is read from the
                            // incoming message properties, and the Set-Cookie header is taken from
                            // it.
                            LastResponse = (System.ServiceModel.Channels.HttpResponseMessageProperty)System.ServiceModel.OperationContext.Current.IncomingMessageProperties[System.ServiceModel.Channels.HttpResponseMessageProperty.Name];
                            string Cookie = LastResponse.Headers["Set-Cookie"];
                            this.Cursor = Cursors.AppStarting;
                            // Returns immediately. exchangeClient_Finished runs later on a
                            // callback thread and gets the client back as AsyncState to call
                            // EndDoAutoGrouping.
                            exchangeClient.BeginDoAutoGrouping(exchangeClient_Finished, exchangeClient);
                        }
                        else
                        {
                            string caption = getText("captionServiceLoginFailed", "Nelze se spojit");
                            string errMessage = getText("msgServiceLoginFailed", "Přihlášení neproběhlo úspěšně. Zkontrolujte údaje pro připojení k serveru.");
                            StandardHTMLDialog.Show(caption, errMessage, MessageBoxButtons.OK, MessageBoxIcon.Error);
                        }
                    }
                }
                catch (Exception)
                {
                    string caption = getText("captionServiceConnectionFailed", "Nelze se spojit");
                    string errMessage = string.Format(getText("msgServiceConnectionFailed", "Nelze se spojit se serverem na adrese {0}. Zkontrolujte údaje pro připojení k serveru."), domain);
                    StandardHTMLDialog.Show(caption, errMessage, MessageBoxButtons.OK, MessageBoxIcon.Error);
                }

            }
        }

        private void setNormalCursor()
        {
            this.Cursor = Cursors.Default;
        }

        /// <summary>
        /// Runs on the async callback thread, so the cursor reset and the final dialog go through
        /// Invoke. The message starts as an unknown error with the Information icon. An exception
        /// from EndDoAutoGrouping replaces it with the exception text. A null result with no
        /// exception keeps those starting values.
        /// </summary>
        private void exchangeClient_Finished(IAsyncResult result)
        {            
            this.Invoke(new Action(setNormalCursor));
          
            if (result.IsCompleted)
            {

                object resultbox = null;
                MessageBoxIcon icon = MessageBoxIcon.Information;
                string caption;
                string errMessage;
                
                caption = getText("captionGroupingFailed", "Seskupení selhalo");
                errMessage = getText("errUnknownError", "Neznámá chyba");

                ExchangeLoginSoapClient exchangeClient = result.AsyncState as ExchangeLoginSoapClient;

                try
                {   
                    resultbox = exchangeClient.EndDoAutoGrouping(result);
                }
                catch (Exception exception)
                {
                    caption = getText("captionGroupingFailed", "Seskupení selhalo");
                    errMessage = exception.Message;
                    icon = MessageBoxIcon.Error;
                }

                if (resultbox != null)
                {
                    Quaretix.InShop.Designer.Modules.AutoGroupingSettings.Exchange.AutoGroupingResult grResult = resultbox as Quaretix.InShop.Designer.Modules.AutoGroupingSettings.Exchange.AutoGroupingResult;
                    if (grResult != null)
                    {
                        // Updates the status button from the status returned with the result
                        // before the outcome dialog is shown.
                        showServiceStatus(grResult.Status);
                        if (!grResult.Result)
                        {
                            icon = MessageBoxIcon.Error;
                            caption = getText("captionGroupingFailed", "Seskupení selhalo");
                            errMessage = grResult.Error;
                            // LastReason is added only after a non-empty error: error "X" with
                            // reason "Y" gives "X\nY", while an empty error stays empty.
                            if (!string.IsNullOrEmpty(errMessage))
                                errMessage += "\n" + grResult.Status.LastReason;

                        }
                        else
                        {
                            caption = getText("captionGroupingSucceeded", "Seskupení proběhlo úspěšně");
                            // For example, 12 affected items and 3 affected groups fill both slots
                            // of the success message.
                            errMessage = string.Format(getText("msgGroupingResult", "Bylo seskupeno {0} položek do {1} skupin."), grResult.Status.AffectedItemsCount, grResult.Status.AffectedGroupingCount);
                        }
                    }
                }
                this.Invoke(new Action(() => StandardHTMLDialog.Show(caption, errMessage, MessageBoxButtons.OK, icon)));
            }
        }

        private void btnCheckStatus_Click(object sender, EventArgs e)
        {
            checkStatus();
        }

        /// <summary>
        /// Starts the checker with this form's handler attached. A false StartCheck means the login
        /// failed, and the button changes at once to the disconnected icon and the login-failed
        /// texts. Any exception during setup gives the disconnected texts; the endpoint-not-found
        /// case shows the same result as the general catch.
        /// </summary>
        private void checkStatus()
        {
            try
            {
                // probehne asynchronne
                // po obdrzeni vysledku se udela invoke v GUI vlakne s nastavenim daneho stavu
                GroupingStatusChecker checker = new GroupingStatusChecker();
                checker.OnStatusFinished += new EventHandler<GroupingStatusEventArgs>(checker_OnStatusFinished);
                if (!checker.StartCheck())
                {
                    mkToolTip1.TitleColor = Color.Orange;
                    btnCheckStatus.BackgroundImage = Resources.disconnected_32x32;
                    mkToolTip1.ToolTipTitle = getText("ServiceStatus.LoginFailed", ""); ;
                    string toolTip = getText("ServiceStatusDesc.LoginFailed", "");
                    mkToolTip1.SetToolTip(btnCheckStatus, toolTip);
                }
            }
            catch (EndpointNotFoundException)
            {
                mkToolTip1.TitleColor = Color.Orange;
                btnCheckStatus.BackgroundImage = Resources.disconnected_32x32;
                mkToolTip1.ToolTipTitle = getText("ServiceStatus.Disconnected", "");
                string toolTip = getText("ServiceStatusDesc.Disconnected", "");
                mkToolTip1.SetToolTip(btnCheckStatus, toolTip);
            }
            catch (Exception)
            {
                mkToolTip1.TitleColor = Color.Orange;
                btnCheckStatus.BackgroundImage = Resources.disconnected_32x32;
                mkToolTip1.ToolTipTitle = getText("ServiceStatus.Disconnected", "");
                string toolTip = getText("ServiceStatusDesc.Disconnected", "");
                mkToolTip1.SetToolTip(btnCheckStatus, toolTip);
            }
        }

        /// <summary>
        /// A received status is shown by showServiceStatus, which invokes on its own. With no
        /// status, an error text containing both "SoapException" and "GetAutoGroupingStatus"
        /// selects the old-server-version texts; any other case, including a null error, selects
        /// the disconnected texts.
        /// </summary>
        private void checker_OnStatusFinished(object sender, GroupingStatusEventArgs e)
        {
            string title = getText("Status.Unknown", "Stav nezjištěn");
            string toolTip = "—";
            if (e.Status != null)
            {
                showServiceStatus(e.Status);
            }
            else
            {
                Image backgroundImage = Resources.disconnected_32x32;
                if ((e.Error != null) && e.Error.Contains("SoapException") && e.Error.Contains("GetAutoGroupingStatus"))
                {
                    title = getText("ServiceStatus.OldServerVersion", ""); ;
                    toolTip = getText("ServiceStatusDesc.OldServerVersion", "");
                }
                else
                {
                    title = getText("ServiceStatus.Disconnected", "");
                    toolTip = getText("ServiceStatusDesc.Disconnected", "");
                }
                this.Invoke(new Action<Image, string, string>(setCheckStatus), backgroundImage, title, toolTip);
            }
        }

        /// <summary>
        /// Chooses the button image from the service state and builds the tooltip text. The title
        /// and description are looked up under "ServiceStatus." and "ServiceStatusDesc." plus the
        /// enum name. It is called from the status checker and from the grouping callback, so the
        /// final update goes through Invoke.
        /// </summary>
        private void showServiceStatus(AutoGroupingStatus Status)
        {
            string title, toolTip;
            Image backgroundImage = Resources.Service_unknown_32x32;

            switch (Status.ServiceStatus)
            {
                case EnumAGServiceStatus.NOT_SET:
                case EnumAGServiceStatus.MODULE_NOT_REGISTERED:
                    backgroundImage = Resources.Service_Exclamation_32x32;
                    mkToolTip1.TitleColor = Color.Orange;
                    break;
                case EnumAGServiceStatus.INACTIVE:
                    backgroundImage = Resources.Service_Stop_32x32;
                    mkToolTip1.TitleColor = Color.Gray;
                    break;
                case EnumAGServiceStatus.ACTIVE:
                    // An ACTIVE service whose last run succeeded gets the OK image. An ACTIVE
                    // service with no recorded result or a failed run gets the ready image.
                    if (Status.LastResult.HasValue && Status.LastResult.Value)
                        backgroundImage = Resources.Service_OK_32x32;
                    else
                        backgroundImage = Resources.Service_ready_32x32;
                    break;
            }

            toolTip = getText("ServiceStatusDesc." + Status.ServiceStatus.ToString(), string.Empty);
            // The title falls back to the enum name; the description falls back to empty.
            title = getText("ServiceStatus." + Status.ServiceStatus.ToString(), Status.ServiceStatus.ToString());

            // The run details are shown only when a last result exists; otherwise the tooltip
            // becomes the "not run yet" text and the description is dropped.
            if (Status.LastResult.HasValue)
            {
                string result = getText("Status.Success", "ÚSPĚŠNĚ");
                if (Status.LastResult.HasValue && !Status.LastResult.Value)
                {
                    result = getText("Status.Failed", "NEÚSPĚŠNĚ");
                    if (Status.ServiceStatus == EnumAGServiceStatus.ACTIVE)
                    {
                        this.mkToolTip1.ToolTipIcon = ToolTipIcon.Error;
                        this.mkToolTip1.TitleColor = Color.DarkRed;
                    }
                }
                else
                {
                    if (Status.ServiceStatus == EnumAGServiceStatus.ACTIVE)
                    {
                        this.mkToolTip1.ToolTipIcon = ToolTipIcon.Info;
                        this.mkToolTip1.TitleColor = Color.SkyBlue;
                    }
                }

                string date = FormatDateTime(Status.LastRun);
                    
                if (!string.IsNullOrEmpty(toolTip))
                    toolTip += "\n\n";
                // The tooltip continues with the last run time and result, then the total items
                // and groups, each on its own line.
                toolTip += string.Format(getText("Status.LastRunAt", "Naposledy spuštěno: {0} "), date) + " " + string.Format(getText("Status.WithResult", "{0}"), result);
                toolTip += "\n";
                toolTip += string.Format(getText("Status.TotalItems", "Celkem seskupeno položek: {0}"), Status.TotalItemsCount);
                toolTip += "\n";
                toolTip += string.Format(getText("Status.TotalGroups", "Do skupin: {0}"), Status.TotalGroupingCount);
                // Affected counts are added only when they can differ from the totals. With mode
                // "ALL", 5 total groups and 5 affected groups they are left out; with any other
                // mode they are shown.
                if ((Status.LastRunMode != "ALL") || (Status.TotalGroupingCount != Status.AffectedGroupingCount))
                {
                    toolTip += "\n";
                    toolTip += string.Format(getText("Status.AffectedItems", "Naposledy seskupeno položek: {0}"), Status.AffectedItemsCount);
                    toolTip += "\n";
                    toolTip += string.Format(getText("Status.AffectedGroups", "Z {0} skupin"), Status.AffectedGroupingCount);
                }
                toolTip += "\n";
                if (Status.LastDurationTicks.HasValue)
                {
                    // The duration is stored as ticks, so it is turned into a TimeSpan before
                    // formatting; the line is skipped when no duration was recorded.
                    string duration = FormatDuration(new TimeSpan(Status.LastDurationTicks.Value));
                    toolTip += string.Format(getText("Status.LastDuration", "Trvání: {0}"), duration);
                }
            }
            else
                toolTip = getText("Status.NotRunYet", "Dosud nespuštěno");

            // Every state other than ACTIVE ends with the Warning icon, which replaces any icon
            // set above.
            if (Status.ServiceStatus != EnumAGServiceStatus.ACTIVE)
                this.mkToolTip1.ToolTipIcon = ToolTipIcon.Warning;

            this.Invoke(new Action<Image, string, string>(setCheckStatus), backgroundImage, title, toolTip);
        }

        /// <summary>
        /// Runs on the UI thread through Invoke and applies the title, text and image together.
        /// OwnerDraw is set again on every update.
        /// </summary>
        private void setCheckStatus(Image backgroundImage, string title, string toolTip)
        {
            mkToolTip1.ToolTipTitle = title;
            mkToolTip1.OwnerDraw = true;

            mkToolTip1.SetToolTip(btnCheckStatus, toolTip);
            btnCheckStatus.BackgroundImage = backgroundImage;

        }

        /// <summary>
        /// One minute or more uses the general short format, so 90 seconds shows as "0:01:30".
        /// Shorter times show seconds and hundredths, with the hundredths cut off rather than
        /// rounded: 2.345 s shows as "2.34 s". If the custom format throws, the general format is
        /// used.
        /// </summary>
        private string FormatDuration(TimeSpan duration)
        {
            if (duration.TotalMinutes >= 1)
            {
                return duration.ToString("g");
            }
            else
            {
                try
                {
                    return duration.ToString(@"%s\.ff") + " s";
                }
                catch (Exception)
                {
                    return duration.ToString("g");
                }
            }            
        }

        /// <summary>
        /// Shows only the time for today, the localized "yesterday" word plus the time for the day
        /// before, and the short date plus time for anything else, all in the current culture's
        /// short formats.
        /// </summary>
        private string FormatDateTime(DateTime date)
        {
            if (date.Date == DateTime.Today)
            {                
                return date.ToShortTimeString();
            }
            else if (date.Date == DateTime.Today.AddDays(-1))
            {                  
                return getText("Yesterday", "včera") + " "  + date.ToShortTimeString();
            }                        
            else
                return date.ToShortDateString() + " " + date.ToShortTimeString();
        }

    }
}
