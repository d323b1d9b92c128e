/*
 * A form control that edits one field-value extraction setting: which product field is read,
 * whether only part of it is taken, and how that part is bounded (start and end positions, a
 * length, or a regular expression). Assigning Setting stores the object, or a new default for
 * null, and forces Partial for the catalogue number. It then fills the controls while an event
 * lock is held. The handlers write each later user change straight into that same object and raise
 * DataChanged, and they skip both steps while the lock is held. The start and end rows share
 * handlers that tell the rows apart by sender.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Quaretix.InShop.Designer.GUI;

namespace Quaretix.InShop.Designer.Modules.AutoGroupingSettings.Wizard
{
    /// <summary>
    /// Changes are made in place on the object given to Setting, so a caller holding that reference
    /// sees every edit without reading Setting back.
    /// </summary>
    public class FieldValueControl : System.Windows.Forms.UserControl
    {
        /// <summary>
        /// Null until Setting is first assigned; the handlers dereference it, so Setting must be
        /// set before any user input reaches them.
        /// </summary>
        private Quaretix.InShop.Modules.Custom.AutoGrouping.FieldValueSetting _setting;
        /// <summary>
        /// Nesting depth of lockEvents calls; zero means handlers write to _setting and raise
        /// DataChanged.
        /// </summary>
        private int _eventsLock = 0;
        /// <summary>
        /// The user's last own Partial choice, kept apart from chkPartial so that a forced tick for
        /// the catalogue number does not replace it.
        /// </summary>
        private bool _userWantsPartial = false;

        public FieldValueControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The lock is a counter, so nested lock and unlock pairs work. Handlers check it so that
        /// filling the controls from _setting does not write back to it or raise DataChanged.
        /// </summary>
        private void lockEvents()
        {
            _eventsLock++;
        }
        private void unlockEvents()
        {
            // Extra unlocks stop at zero instead of going negative.
            if (_eventsLock > 0)
                _eventsLock--;
        }
        private bool eventsLocked()
        {
            return (_eventsLock > 0);
        }

        /// <summary>
        /// A null value is replaced by a new default setting, so the handlers can use _setting
        /// without null checks.
        /// </summary>
        public Quaretix.InShop.Modules.Custom.AutoGrouping.FieldValueSetting Setting
        {
            get { return _setting; }
            set
            {
                // Localization runs on every assignment, before the values are shown, so texts set
                // by showSetting are not overwritten afterwards.
                if (!this.DesignMode)
                    UpdateGUI();
                _setting = value;
                if (_setting == null)
                    _setting = new Quaretix.InShop.Modules.Custom.AutoGrouping.FieldValueSetting();

                //Partial = true for catlog.number
                if (_setting.ValueField.ToLower() == "cataloguenumber")
                    ((Quaretix.InShop.Modules.Custom.AutoGrouping.ValueExtractionSetting)_setting).Partial = true;

                //show setting:
                lockEvents();
                // The finally keeps the lock count balanced even if a control rejects a value
                // while loading, for example a number outside a box's range.
                try
                {
                    showSetting();
                }
                finally
                {
                    unlockEvents();
                }
            }
        }

        /// <summary>
        /// The getter reads the combo's Visible, and the setter also resizes the panel and the
        /// control.
        /// </summary>
        public bool MainCharVisible
        {
            get { return cbMainChar.Visible; }
            set { setMainCharVisible(value); }
        }

        #region Events
        /// <summary>
        /// Raised once after each user change has been written to the setting, never while the lock
        /// is held.
        /// </summary>
        public event EventHandler DataChanged;
        #endregion

        /// <summary>
        /// Must run with the lock held, as the Setting setter does; otherwise every control it
        /// fills would write its value back.
        /// </summary>
        private void showSetting()
        {
            //Field
            cbFieldName.SelectedIndex = getFieldIndex(_setting.ValueField);
            // _userWantsPartial keeps the user's own choice. This lets it come back after
            // switching away from a field that forces Partial.
            chkPartial.Checked = ((Quaretix.InShop.Modules.Custom.AutoGrouping.ValueExtractionSetting)_setting).Partial;
            _userWantsPartial = ((Quaretix.InShop.Modules.Custom.AutoGrouping.ValueExtractionSetting)_setting).Partial;

            // The start row is shown first. When it selects the regular expression, the end row
            // is hidden again after it has been shown.
            showStartingPosition();
            showEndingPosition();
            if (((Quaretix.InShop.Modules.Custom.AutoGrouping.ValueExtractionSetting)_setting).ByRegEx)
            {
                setRegexVisible(true);
                eRegEx.Text = ((Quaretix.InShop.Modules.Custom.AutoGrouping.ValueExtractionSetting)_setting).RegEx;
                // RegExGroup must be at least 1, the minimum set for numRegexGroup in
                // InitializeComponent.
                numRegexGroup.Value = ((Quaretix.InShop.Modules.Custom.AutoGrouping.ValueExtractionSetting)_setting).RegExGroup;
            }

            //Visibility
            if (((Quaretix.InShop.Modules.Custom.AutoGrouping.ValueExtractionSetting)_setting).Partial)
            {
                // The direct call at the end sets Enabled again from chkPartial, so both paths
                // agree.
                panelFromTo.Enabled = true;
            }
            else
                panelFromTo.Enabled = false;

            // Called directly because setting SelectedIndex does not raise the event when the
            // index is unchanged. The visibility of Partial and the panel still has to follow the
            // field. The lock is held here, so nothing is written back.
            cbFieldName_SelectedIndexChanged(this.cbFieldName, System.EventArgs.Empty);
        }

        /// <summary>
        /// Resizes the panel and the whole control to end just below the last visible row, with 2
        /// px and 1 px margins.
        /// </summary>
        private void setMainCharVisible(bool value)
        {
            chkMainCharEnabled.Visible = value;
            cbMainChar.Visible = value;
            if (value)
            {
                // With the designer sizes: chkMainCharEnabled ends at 57 + 17 = 74, so the panel
                // height is 76. The panel starts at 29, so the control height is 29 + 76 + 1 =
                // 106; without the main-char row it is 29 + (29 + 21 + 2) + 1 = 82.
                panelFromTo.Height = this.chkMainCharEnabled.Bottom + 2;
            }
            else
                panelFromTo.Height = this.cbEndingPositionType.Bottom + 2;
            this.Height = panelFromTo.Bottom + 1;
        }

        /// <summary>
        /// Skipped in the designer and when no language manager is available.
        /// </summary>
        public void UpdateGUI()
        {
            if (!this.DesignMode && InstanceInfo.Infrastructure != null && InstanceInfo.Infrastructure.LanguageManager != null)
                InstanceInfo.Infrastructure.LanguageManager.LocalizeControl(this);
        }

        /// <summary>
        /// Zabarví combobox "Pole" červeně, pokud je zvolené pole, které neexistuje.
        /// </summary>
        /// <param name="value"></param>
        public void SetFieldMissing(bool value)
        {
            // An unknown field name gives index -1 and no selection, so this colour applies to the
            // combo's empty text, shown while nothing is selected.
            if (value)
            {
                cbFieldName.EmptyForeColor = Color.Red;
            }
            else
                cbFieldName.EmptyForeColor = SystemColors.GrayText;
        }

        #region Show
        /// <summary>
        /// Setting SelectedIndex raises the shared type handler when the index changes; with the
        /// lock held, that handler only adjusts visibility.
        /// </summary>
        private void showEndingPosition()
        {
            if (((Quaretix.InShop.Modules.Custom.AutoGrouping.ValueExtractionSetting)_setting).ByLength)
            {
                // Item 0 of the end combo is the by-length choice; the number box then holds
                // Length instead of a position.
                cbEndingPositionType.SelectedIndex = 0;
                numEndingPosition.Visible = true;
                numEndingPosition.Value = ((Quaretix.InShop.Modules.Custom.AutoGrouping.ValueExtractionSetting)_setting).Length;
                lblEndingPosition.Visible = false;
            }
            else
            {
                showPosition(((Quaretix.InShop.Modules.Custom.AutoGrouping.ValueExtractionSetting)_setting).EndingPosition,
                    cbEndingPositionType, numEndingPosition, cbEndingPositionChar, true);
                lblEndingPosition.Visible = true;
                // In by-length mode the end shift is not loaded, so numEndShift keeps whatever
                // value it had.
                numEndShift.Value = ((Quaretix.InShop.Modules.Custom.AutoGrouping.ValueExtractionSetting)_setting).EndingPosition.shift;
            }
        }
        private void showStartingPosition()
        {
            if (((Quaretix.InShop.Modules.Custom.AutoGrouping.ValueExtractionSetting)_setting).ByRegEx)
            {
                // The shared handler, raised by this change, calls setRegexVisible(true); the
                // start shift and position are not loaded in this mode.
                cbStartingPositionType.SelectedIndex = 5;
            }
            else
            {
                showPosition(((Quaretix.InShop.Modules.Custom.AutoGrouping.ValueExtractionSetting)_setting).StartingPosition,
                    cbStartingPositionType, numStartingPosition, cbStartingPositionChar, false);
                numStartShift.Value= ((Quaretix.InShop.Modules.Custom.AutoGrouping.ValueExtractionSetting)_setting).StartingPosition.shift;
            }
        }
        /// <summary>
        /// Shared by the start and end rows. The end combo has an extra first item ("by length"),
        /// so its index is one higher than the start combo's for the same position type.
        /// </summary>
        private void showPosition(Quaretix.InShop.Modules.Custom.AutoGrouping.PositionSetting posSetting,
            ComboBox posTypeCombo, NumericUpDown num, ComboBox charCombo, bool ending)
        {
            // Example: an end position of FirstChar maps to 2, then +1 gives 3, the end combo's
            // FirstChar item; a start LastChar maps to 4 with no shift.
            int index = getPositionTypeIndex(posSetting);
            if (ending)
                index++;
            // This may raise the shared type handler, which under the lock only sets visibility;
            // the lines below set it again from the stored type.
            posTypeCombo.SelectedIndex = index;
            // The number and character are loaded whatever the type, so they are already in place
            // if the user switches to a type that shows them.
            num.Value = posSetting.fixedPosition;
            charCombo.Text = posSetting.specificChar;
            // Index 0 means "from the beginning" or "to the end", which needs no number, so the
            // number box is shown only for an explicit position.
            num.Visible = (posSetting.positionType == Quaretix.InShop.Modules.Custom.AutoGrouping.PositionTypeEnum.Fixed && posTypeCombo.SelectedIndex!=0);
            // SecondChar shows no character box, only FirstChar and LastChar do.
            charCombo.Visible = (posSetting.positionType == Quaretix.InShop.Modules.Custom.AutoGrouping.PositionTypeEnum.FirstChar
                || posSetting.positionType == Quaretix.InShop.Modules.Custom.AutoGrouping.PositionTypeEnum.LastChar);
        }
        #endregion

        /// <summary>
        /// Raises event DataChanged.
        /// </summary>
        private void RaiseDataChanged()
        {
            // With no subscribers nothing happens; the subscribers run synchronously before the
            // handler that called this returns.
            if (this.DataChanged != null)
            {
                this.DataChanged(this, System.EventArgs.Empty);
            }
        }

        #region Params conversion
        /// <summary>
        /// Maps a stored position to its index in the start combo. An end position that is
        /// EndOfValue also returns 0 from here, and +1 makes it 1, the "end" item. An Exactly
        /// position of 1 or less is the same as the beginning, so it shows as item 0.
        /// </summary>
        private int getPositionTypeIndex(Quaretix.InShop.Modules.Custom.AutoGrouping.PositionSetting positionSetting)
        {
            switch (positionSetting.positionType)
            {
                case Quaretix.InShop.Modules.Custom.AutoGrouping.PositionTypeEnum.Fixed:
                    // Example: fixedPosition 1 or 0 gives item 0, "from the beginning";
                    // fixedPosition 5 gives item 1 with 5 in the number box.
                    if (positionSetting.fixedPosition <= 1)
                        return 0;
                    else
                        return 1;
                case Quaretix.InShop.Modules.Custom.AutoGrouping.PositionTypeEnum.FirstChar:
                    return 2;
                case Quaretix.InShop.Modules.Custom.AutoGrouping.PositionTypeEnum.SecondChar:
                    return 3;
                case Quaretix.InShop.Modules.Custom.AutoGrouping.PositionTypeEnum.LastChar:
                    return 4;
            }
            // Reached by End and by any type not listed above, all shown as item 0 before the end
            // row's +1.
            return 0;
        }
        /// <summary>
        /// The reverse of getPositionTypeIndex. The caller passes the end combo's index already
        /// reduced by one, so 0 means "end of value" for the end row and "beginning" for the start
        /// row. An index of -1 (no selection) falls back to Exactly.
        /// </summary>
        private Quaretix.InShop.Modules.Custom.AutoGrouping.PositionTypeEnum getPositionType(int index, bool ending)
        {
            // Example: end combo item 3 arrives here as 2 and gives FirstChar. The end combo's
            // by-length item arrives as -1 and gives Fixed, which the caller does not store while
            // ByLength is set.
            switch (index)
            {
                case -1:
                    return Quaretix.InShop.Modules.Custom.AutoGrouping.PositionTypeEnum.Fixed;
                case 0:
                    if (ending)
                        return Quaretix.InShop.Modules.Custom.AutoGrouping.PositionTypeEnum.End;
                    else
                        return Quaretix.InShop.Modules.Custom.AutoGrouping.PositionTypeEnum.Fixed;
                case 1:
                    return Quaretix.InShop.Modules.Custom.AutoGrouping.PositionTypeEnum.Fixed;
                case 2:
                    return Quaretix.InShop.Modules.Custom.AutoGrouping.PositionTypeEnum.FirstChar;
                case 3:
                    return Quaretix.InShop.Modules.Custom.AutoGrouping.PositionTypeEnum.SecondChar;
                case 4:
                    return Quaretix.InShop.Modules.Custom.AutoGrouping.PositionTypeEnum.LastChar;
                // Covers index 5 and above; the regex item never reaches here because the caller
                // skips this call for it.
                default:
                    return Quaretix.InShop.Modules.Custom.AutoGrouping.PositionTypeEnum.Fixed;
            }
        }

        /// <summary>
        /// Indexes must match the item order of cbFieldName and the array in getFieldName. Matching
        /// ignores case. An unknown name gives -1, which leaves the combo empty and shows its empty
        /// text.
        /// </summary>
        private int getFieldIndex(string fieldName)
        {
            // Lower-casing lets stored names in any casing match, so "TEXT1" and "Text1" both give
            // 2.
            switch (fieldName.ToLower())
            {
                case "cataloguenumber":
                    return 0;
                case "name":
                    return 1;
                case "text1":
                    return 2;
                case "text2":
                    return 3;
                case "text3":
                    return 4;
                case "text4":
                    return 5;
                case "text5":
                    return 6;
                case "number1":
                    return 7;
                case "number2":
                    return 8;
                case "number3":
                    return 9;
                case "number4":
                    return 10;
                case "number5":
                    return 11;
                case "text1+text2":
                    return 12;
                case "text1+text3":
                    return 13;
                default:
                    return -1;
            }
        }
        /// <summary>
        /// The inverse of getFieldIndex. Index must be 0..13; -1 must be filtered out by the
        /// caller.
        /// </summary>
        private string getFieldName(int index)
        {
            // Example: index 12 gives "Text1+Text2", and getFieldIndex of that name gives 12
            // again; an index outside 0..13 throws IndexOutOfRangeException.
            string[] result={
                "CatalogueNumber", "Name", "Text1", "Text2", "Text3", "Text4", "Text5",
                "Number1", "Number2", "Number3", "Number4", "Number5", "Text1+Text2", "Text1+Text3" };
            return result[index];
        }

        /// <summary>
        /// Custom numbers are taken whole only, so Partial is hidden for them.
        /// </summary>
        private bool canBePartial(string fieldName)
        {
            //vlastni cisla nelze pouzit jako partial
            return (!fieldName.ToLower().StartsWith("number"));
        }
        /// <summary>
        /// Must match the check in the Setting setter, which forces Partial for the same field
        /// name.
        /// </summary>
        private bool mustBePartial(string fieldName)
        {
            return (fieldName.ToLower() == "cataloguenumber");
        }
        #endregion

        #region Event handlers
        /// <summary>
        /// Runs on a user pick and, with the lock held, from showSetting. It sets visibility, then
        /// forces or restores Partial, enables the panel, and writes back last.
        /// </summary>
        private void cbFieldName_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            // No field is chosen. Partial is hidden, but the panel stays visible at run time, and
            // nothing is written to the setting.
            if (cbFieldName.SelectedIndex == -1)
            {
                chkPartial.Visible = false;
                panelFromTo.Visible = !DesignMode;
                return;
            }
            // Example: index 7 gives "Number1", which cannot be partial; the box and panel are
            // hidden at run time, but the box keeps its checked state, and Partial is written from
            // it below.
            string fieldName = getFieldName(cbFieldName.SelectedIndex);
            bool canPartial = canBePartial(fieldName);  //number jen jako cely
            chkPartial.Visible = (canPartial || DesignMode);
            // In the designer, both stay visible so the layout can be edited.
            panelFromTo.Visible = (canPartial || DesignMode);             //musi se zobrazit i pri navrhu

            if (canPartial)
            {
                bool mustPartial = mustBePartial(fieldName); //cat.cislo jen jako partial
                // A disabled box stops the user from unticking Partial for the catalogue number.
                chkPartial.Enabled = !mustPartial;
                lockEvents();
                try
                {
                    // A field that must be partial forces the box on. Otherwise a ticked box goes
                    // back to what the user last chose. The lock keeps chkPartial_CheckedChanged
                    // from overwriting _userWantsPartial with this forced value.
                    if (!chkPartial.Enabled)
                    {
                        chkPartial.Checked = true;
                    }
                    else
                    {
                        // Example: moving from the catalogue number (forced tick) to Text1 while
                        // _userWantsPartial is false unticks the box; an unticked box stays
                        // unticked.
                        if (chkPartial.Checked)
                            chkPartial.Checked = _userWantsPartial;
                    }
                }
                finally
                {
                    unlockEvents();
                }
            }
            //enabled:
            panelFromTo.Enabled = chkPartial.Checked;
            // Written only for a user change. During showSetting the lock is held and the setting
            // is already the source.
            if (!eventsLocked())
            {
                // Field and Partial are written together, so a tick forced for the catalogue
                // number reaches the setting with the field.
                _setting.ValueField = fieldName;
                ((Quaretix.InShop.Modules.Custom.AutoGrouping.ValueExtractionSetting)_setting).Partial = chkPartial.Checked;
                RaiseDataChanged();
            }
        }
        /// <summary>
        /// Shared by both type combos; the locals start as the start-row controls and are switched
        /// to the end row when the sender is cbEndingPositionType.
        /// </summary>
        private void cbStartingPositionType_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            ComboBox cb = sender as ComboBox;
            bool isEnding = (cb == cbEndingPositionType);
            NumericUpDown num = numStartingPosition;
            ComboBox ch = cbStartingPositionChar;
            NumericUpDown sh = numStartShift;
            Label sl = lblStartShift;
            // The end combo's index is lowered by one below, so both rows share the same index
            // meaning from here on.
            int index = cb.SelectedIndex;
            // Only the start combo can select the regular expression, so regEx stays false for the
            // end row.
            bool regEx = false;
            if (isEnding)
            {
                num = numEndingPosition;
                ch = cbEndingPositionChar;
                sh = numEndShift;
                sl = lblEndShift;
                index--;
            }
            else
            {
                // Item 5 of the start combo is the regular expression. It takes over the whole
                // range, so the end row is hidden by setRegexVisible.
                if (index == 5)
                {
                    regEx = true;
                }
            }
            // Regex mode swaps the end row for the regex boxes; any other pick swaps them back
            // before the row's own boxes are set below.
            setRegexVisible(regEx);
            bool byLength = false;
            // Stays Fixed in regex mode, where it is neither computed nor stored.
            Quaretix.InShop.Modules.Custom.AutoGrouping.PositionTypeEnum positionType=Quaretix.InShop.Modules.Custom.AutoGrouping.PositionTypeEnum.Fixed;
            if (!regEx)
            {
                if (isEnding)
                {
                    // The raw index is used here, because the lowered index is -1 for "number of
                    // characters".
                    if (cb.SelectedIndex == 0)
                    {
                        byLength = true;
                        numEndingPosition.Visible = true;
                        lblEndingPosition.Visible = false;
                    }
                    else
                    {
                        lblEndingPosition.Visible = true;
                    }
                }
                // Example: end item 1 arrives as 0 and gives End, so the number box is hidden and
                // the shift is shown; start item 1 gives Fixed and shows the number box.
                positionType = getPositionType(index, isEnding);
                // With "by length", the number box holds the length. Otherwise it is needed only
                // for an explicit position, not for index 0.
                num.Visible = (byLength || positionType == Quaretix.InShop.Modules.Custom.AutoGrouping.PositionTypeEnum.Fixed && index != 0);
                ch.Visible = (!byLength) && (positionType == Quaretix.InShop.Modules.Custom.AutoGrouping.PositionTypeEnum.FirstChar
                    || positionType == Quaretix.InShop.Modules.Custom.AutoGrouping.PositionTypeEnum.LastChar);
                // A shift is offered only for positions that are relative to a character or to the
                // end.
                sh.Visible = (positionType == Quaretix.InShop.Modules.Custom.AutoGrouping.PositionTypeEnum.FirstChar
                    || positionType == Quaretix.InShop.Modules.Custom.AutoGrouping.PositionTypeEnum.LastChar
                    || positionType == Quaretix.InShop.Modules.Custom.AutoGrouping.PositionTypeEnum.End);
                // The "+" or "-" label follows its shift box.
                sl.Visible = sh.Visible;
            }
            // Under the lock this pick came from showSetting, so nothing is written and
            // DataChanged is not raised.
            if (!eventsLocked())
            {
                if (!regEx)
                {
                    ((Quaretix.InShop.Modules.Custom.AutoGrouping.ValueExtractionSetting)_setting).ByRegEx = false;
                    // The position type is written only when it is not by length, so a previously
                    // stored end position is kept while the length is used.
                    if (!isEnding)
                        ((Quaretix.InShop.Modules.Custom.AutoGrouping.ValueExtractionSetting)_setting).StartingPosition.positionType = positionType;
                    else
                    {
                        ((Quaretix.InShop.Modules.Custom.AutoGrouping.ValueExtractionSetting)_setting).ByLength = byLength;
                        if (!byLength)
                            ((Quaretix.InShop.Modules.Custom.AutoGrouping.ValueExtractionSetting)_setting).EndingPosition.positionType = positionType;
                    }
                    // A hidden shift box may still hold an old value, so it is copied only when it
                    // applies.
                    if (sh.Visible)
                    {
                        if (!isEnding)
                            ((Quaretix.InShop.Modules.Custom.AutoGrouping.ValueExtractionSetting)_setting).StartingPosition.shift = (int)sh.Value;
                        else
                            ((Quaretix.InShop.Modules.Custom.AutoGrouping.ValueExtractionSetting)_setting).EndingPosition.shift = (int)sh.Value;
                    }
                }
                else
                {
                    ((Quaretix.InShop.Modules.Custom.AutoGrouping.ValueExtractionSetting)_setting).ByRegEx = true;
                    ((Quaretix.InShop.Modules.Custom.AutoGrouping.ValueExtractionSetting)_setting).RegEx = eRegEx.Text;
                }
                // Raised once per user pick, in regex mode as well.
                RaiseDataChanged();
            }
        }
        /// <summary>
        /// The regex boxes sit where the end row's type combo and number are, so each mode shows
        /// one set in that place.
        /// </summary>
        private void setRegexVisible(bool value)
        {
            lblEndingPosition.Visible = !value;
            cbEndingPositionChar.Visible = !value;
            cbEndingPositionType.Visible = !value;
            numEndingPosition.Visible = !value;
            eRegEx.Visible = value;
            numRegexGroup.Visible = value;
        }
        /// <summary>
        /// Shared by the start and end number boxes. For the end row, the value is the length when
        /// ByLength is set, and a fixed position otherwise.
        /// </summary>
        private void numStartingPosition_ValueChanged(object sender, System.EventArgs e)
        {
            // For the end box the stored ByLength decides the target, so the type combo must
            // already have written ByLength; this holds because it writes on each user pick.
            if (!eventsLocked())
            {
                NumericUpDown num = sender as NumericUpDown;
                // The sender is compared by reference; every other sender is taken as the start
                // box.
                bool isEnding = (sender == numEndingPosition);
                if (!isEnding)
                {
                    ((Quaretix.InShop.Modules.Custom.AutoGrouping.ValueExtractionSetting)_setting).StartingPosition.fixedPosition = (int)num.Value;
                }
                else
                {
                    if (((Quaretix.InShop.Modules.Custom.AutoGrouping.ValueExtractionSetting)_setting).ByLength)
                    {
                        ((Quaretix.InShop.Modules.Custom.AutoGrouping.ValueExtractionSetting)_setting).Length = (int)num.Value;
                    }
                    else
                        ((Quaretix.InShop.Modules.Custom.AutoGrouping.ValueExtractionSetting)_setting).EndingPosition.fixedPosition =(int) num.Value;
                }
                // One DataChanged per value step, so each up-down click raises it.
                RaiseDataChanged();
            }
        }
        /// <summary>
        /// TextUpdate catches typed characters and SelectedIndexChanged catches list picks. Both
        /// store the combo text as the separator for the row that raised it.
        /// </summary>
        private void cbStartingPositionChar_TextUpdate(object sender, System.EventArgs e)
        {
            // Under the lock, the text set by showPosition is not written back.
            if (eventsLocked())
                return;
            ComboBox cb = sender as ComboBox;
            bool isEnding = (sender == cbEndingPositionChar);
            if (!isEnding)
                ((Quaretix.InShop.Modules.Custom.AutoGrouping.ValueExtractionSetting)_setting).StartingPosition.specificChar = cb.Text;
            else
                ((Quaretix.InShop.Modules.Custom.AutoGrouping.ValueExtractionSetting)_setting).EndingPosition.specificChar = cb.Text;
            RaiseDataChanged();
        }
        /// <summary>
        /// Ticking the box always shows the panel, even if it was hidden for an empty field.
        /// Unticking only disables it.
        /// </summary>
        private void chkPartial_CheckedChanged(object sender, System.EventArgs e)
        {
            // Enabled and Visible follow the box even under the lock, so loading a setting also
            // updates the panel.
            panelFromTo.Enabled = chkPartial.Checked;
            if (chkPartial.Checked)
                panelFromTo.Visible = true;
            // The lock also stops a forced tick from overwriting _userWantsPartial.
            if (!eventsLocked())
            {
                ((Quaretix.InShop.Modules.Custom.AutoGrouping.ValueExtractionSetting)_setting).Partial = chkPartial.Checked;
                // Remembered so that a later field change can restore it.
                _userWantsPartial = ((Quaretix.InShop.Modules.Custom.AutoGrouping.ValueExtractionSetting)_setting).Partial;
                RaiseDataChanged();
            }
        }

        /// <summary>
        /// Written on each unlocked change, although the type handler copies the shift only while
        /// its box is visible.
        /// </summary>
        private void numStartShift_ValueChanged(object sender, System.EventArgs e)
        {
            if (!eventsLocked())
            {
                ((Quaretix.InShop.Modules.Custom.AutoGrouping.ValueExtractionSetting)_setting).StartingPosition.shift= (int)numStartShift.Value;
                RaiseDataChanged();
            }
        }
        private void numEndShift_ValueChanged(object sender, System.EventArgs e)
        {
            if (!eventsLocked())
            {
                ((Quaretix.InShop.Modules.Custom.AutoGrouping.ValueExtractionSetting)_setting).EndingPosition.shift= (int)numEndShift.Value;
                RaiseDataChanged();
            }
        }

        /// <summary>
        /// Stores the combo's Text as it stands after the pick; item text is not converted before
        /// it is written.
        /// </summary>
        private void cbStartingPositionChar_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (eventsLocked())
                return;
            ComboBox cb = sender as ComboBox;
            bool isEnding = (sender == cbEndingPositionChar);
            if (!isEnding)
                ((Quaretix.InShop.Modules.Custom.AutoGrouping.ValueExtractionSetting)_setting).StartingPosition.specificChar = cb.Text;
            else
                ((Quaretix.InShop.Modules.Custom.AutoGrouping.ValueExtractionSetting)_setting).EndingPosition.specificChar = cb.Text;
            RaiseDataChanged();
        }

        /// <summary>
        /// The group number is stored as well, so a freshly chosen regular expression gets the
        /// group shown in the box.
        /// </summary>
        private void eRegEx_TextChanged(object sender, EventArgs e)
        {
            // Under the lock, showSetting's text is not written back.
            if (eventsLocked())
                return;
            ((Quaretix.InShop.Modules.Custom.AutoGrouping.ValueExtractionSetting)_setting).RegEx = eRegEx.Text;
            ((Quaretix.InShop.Modules.Custom.AutoGrouping.ValueExtractionSetting)_setting).RegExGroup = (int)numRegexGroup.Value;
            RaiseDataChanged();
        }

        private void numRegexGroup_ValueChanged(object sender, EventArgs e)
        {
            // Only the group is written; RegEx keeps the value from the last text change.
            if (eventsLocked())
                return;
            ((Quaretix.InShop.Modules.Custom.AutoGrouping.ValueExtractionSetting)_setting).RegExGroup = (int)numRegexGroup.Value;
            RaiseDataChanged();
        }
        #endregion

        /// <summary>
        /// Created in InitializeComponent and disposed in Dispose.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Disposes the container before the base, which disposes the child controls.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code
        /// <summary>
        /// The item order of cbFieldName, cbStartingPositionType and cbEndingPositionType defined
        /// here is what getFieldIndex, getFieldName, getPositionTypeIndex, getPositionType and the
        /// regex index 5 rely on. Reordering items changes what is stored. Both rows' type, number
        /// and character controls are wired to the same handlers.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.panelFromTo = new System.Windows.Forms.Panel();
            this.numRegexGroup = new Quaretix.InShop.Designer.GUI.Components.PKNumericUpDown(this.components);
            this.eRegEx = new System.Windows.Forms.TextBox();
            this.cbMainChar = new Quaretix.InShop.Designer.GUI.Components.PKComboBox();
            this.chkMainCharEnabled = new System.Windows.Forms.CheckBox();
            this.numEndShift = new Quaretix.InShop.Designer.GUI.Components.PKNumericUpDown(this.components);
            this.lblEndShift = new System.Windows.Forms.Label();
            this.numStartShift = new Quaretix.InShop.Designer.GUI.Components.PKNumericUpDown(this.components);
            this.numEndingPosition = new Quaretix.InShop.Designer.GUI.Components.PKNumericUpDown(this.components);
            this.cbEndingPositionChar = new Quaretix.InShop.Designer.GUI.Components.PKComboBox();
            this.cbEndingPositionType = new Quaretix.InShop.Designer.GUI.Components.PKComboBox();
            this.lblEndingPosition = new System.Windows.Forms.Label();
            this.numStartingPosition = new Quaretix.InShop.Designer.GUI.Components.PKNumericUpDown(this.components);
            this.cbStartingPositionType = new Quaretix.InShop.Designer.GUI.Components.PKComboBox();
            this.lblStartingPosition = new System.Windows.Forms.Label();
            this.cbStartingPositionChar = new Quaretix.InShop.Designer.GUI.Components.PKComboBox();
            this.lblStartShift = new System.Windows.Forms.Label();
            this.chkPartial = new System.Windows.Forms.CheckBox();
            this.lblFieldName = new System.Windows.Forms.Label();
            this.cbFieldName = new Quaretix.InShop.Designer.GUI.Components.PKNullComboBox();
            this.panelFromTo.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numRegexGroup)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numEndShift)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numStartShift)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numEndingPosition)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numStartingPosition)).BeginInit();
            this.SuspendLayout();
            // 
            // panelFromTo
            // 
            this.panelFromTo.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.panelFromTo.Controls.Add(this.numRegexGroup);
            this.panelFromTo.Controls.Add(this.eRegEx);
            this.panelFromTo.Controls.Add(this.cbMainChar);
            this.panelFromTo.Controls.Add(this.chkMainCharEnabled);
            this.panelFromTo.Controls.Add(this.numEndShift);
            this.panelFromTo.Controls.Add(this.lblEndShift);
            this.panelFromTo.Controls.Add(this.numStartShift);
            this.panelFromTo.Controls.Add(this.numEndingPosition);
            this.panelFromTo.Controls.Add(this.cbEndingPositionChar);
            this.panelFromTo.Controls.Add(this.cbEndingPositionType);
            this.panelFromTo.Controls.Add(this.lblEndingPosition);
            this.panelFromTo.Controls.Add(this.numStartingPosition);
            this.panelFromTo.Controls.Add(this.cbStartingPositionType);
            this.panelFromTo.Controls.Add(this.lblStartingPosition);
            this.panelFromTo.Controls.Add(this.cbStartingPositionChar);
            this.panelFromTo.Controls.Add(this.lblStartShift);
            this.panelFromTo.Location = new System.Drawing.Point(98, 29);
            this.panelFromTo.Name = "panelFromTo";
            this.panelFromTo.Size = new System.Drawing.Size(284, 56);
            this.panelFromTo.TabIndex = 7;
            // 
            // numRegexGroup
            // 
            this.numRegexGroup.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.numRegexGroup.Location = new System.Drawing.Point(238, 29);
            this.numRegexGroup.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.numRegexGroup.Name = "numRegexGroup";
            this.numRegexGroup.SelectAllOnFocus = false;
            this.numRegexGroup.Size = new System.Drawing.Size(43, 20);
            this.numRegexGroup.TabIndex = 15;
            this.numRegexGroup.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.numRegexGroup.Visible = false;
            this.numRegexGroup.ValueChanged += new System.EventHandler(this.numRegexGroup_ValueChanged);
            // 
            // eRegEx
            // 
            this.eRegEx.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.eRegEx.Location = new System.Drawing.Point(29, 30);
            this.eRegEx.Name = "eRegEx";
            this.eRegEx.Size = new System.Drawing.Size(206, 20);
            this.eRegEx.TabIndex = 14;
            this.eRegEx.Visible = false;
            this.eRegEx.TextChanged += new System.EventHandler(this.eRegEx_TextChanged);
            // 
            // cbMainChar
            // 
            this.cbMainChar.FormattingEnabled = true;
            this.cbMainChar.Items.AddRange(new object[] {
            "-",
            ".",
            ",",
            "/",
            "|",
            "(mezera)"});
            this.cbMainChar.Location = new System.Drawing.Point(166, 52);
            this.cbMainChar.Name = "cbMainChar";
            this.cbMainChar.Size = new System.Drawing.Size(52, 21);
            this.cbMainChar.TabIndex = 13;
            this.cbMainChar.Visible = false;
            // 
            // chkMainCharEnabled
            // 
            this.chkMainCharEnabled.AutoSize = true;
            this.chkMainCharEnabled.Location = new System.Drawing.Point(8, 57);
            this.chkMainCharEnabled.Name = "chkMainCharEnabled";
            this.chkMainCharEnabled.Size = new System.Drawing.Size(108, 17);
            this.chkMainCharEnabled.TabIndex = 12;
            this.chkMainCharEnabled.Text = "počínaje znakem";
            this.chkMainCharEnabled.UseVisualStyleBackColor = true;
            this.chkMainCharEnabled.Visible = false;
            // 
            // numEndShift
            // 
            this.numEndShift.Location = new System.Drawing.Point(237, 29);
            this.numEndShift.Name = "numEndShift";
            this.numEndShift.SelectAllOnFocus = false;
            this.numEndShift.Size = new System.Drawing.Size(43, 20);
            this.numEndShift.TabIndex = 10;
            this.numEndShift.Visible = false;
            this.numEndShift.ValueChanged += new System.EventHandler(this.numEndShift_ValueChanged);
            // 
            // lblEndShift
            // 
            this.lblEndShift.AutoSize = true;
            this.lblEndShift.Location = new System.Drawing.Point(224, 32);
            this.lblEndShift.Name = "lblEndShift";
            this.lblEndShift.Size = new System.Drawing.Size(10, 13);
            this.lblEndShift.TabIndex = 11;
            this.lblEndShift.Text = "-";
            this.lblEndShift.Visible = false;
            // 
            // numStartShift
            // 
            this.numStartShift.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.numStartShift.Location = new System.Drawing.Point(237, 6);
            this.numStartShift.Name = "numStartShift";
            this.numStartShift.SelectAllOnFocus = false;
            this.numStartShift.Size = new System.Drawing.Size(43, 20);
            this.numStartShift.TabIndex = 8;
            this.numStartShift.Visible = false;
            this.numStartShift.ValueChanged += new System.EventHandler(this.numStartShift_ValueChanged);
            // 
            // numEndingPosition
            // 
            this.numEndingPosition.Location = new System.Drawing.Point(165, 30);
            this.numEndingPosition.Name = "numEndingPosition";
            this.numEndingPosition.SelectAllOnFocus = false;
            this.numEndingPosition.Size = new System.Drawing.Size(43, 20);
            this.numEndingPosition.TabIndex = 7;
            this.numEndingPosition.ValueChanged += new System.EventHandler(this.numStartingPosition_ValueChanged);
            // 
            // cbEndingPositionChar
            // 
            this.cbEndingPositionChar.FormattingEnabled = true;
            this.cbEndingPositionChar.Items.AddRange(new object[] {
            "-",
            ".",
            ",",
            "/",
            "|",
            "(mezera)"});
            this.cbEndingPositionChar.Location = new System.Drawing.Point(168, 30);
            this.cbEndingPositionChar.Name = "cbEndingPositionChar";
            this.cbEndingPositionChar.Size = new System.Drawing.Size(52, 21);
            this.cbEndingPositionChar.TabIndex = 6;
            this.cbEndingPositionChar.SelectedIndexChanged += new System.EventHandler(this.cbStartingPositionChar_SelectedIndexChanged);
            this.cbEndingPositionChar.TextUpdate += new System.EventHandler(this.cbStartingPositionChar_TextUpdate);
            // 
            // cbEndingPositionType
            // 
            this.cbEndingPositionType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbEndingPositionType.FormattingEnabled = true;
            this.cbEndingPositionType.Items.AddRange(new object[] {
            "počet znaků",
            "konce",
            "pozice",
            "prvního znaku",
            "druhého znaku",
            "posledního znaku"});
            this.cbEndingPositionType.Location = new System.Drawing.Point(29, 29);
            this.cbEndingPositionType.Name = "cbEndingPositionType";
            this.cbEndingPositionType.Size = new System.Drawing.Size(130, 21);
            this.cbEndingPositionType.TabIndex = 5;
            this.cbEndingPositionType.SelectedIndexChanged += new System.EventHandler(this.cbStartingPositionType_SelectedIndexChanged);
            // 
            // lblEndingPosition
            // 
            this.lblEndingPosition.AutoSize = true;
            this.lblEndingPosition.Location = new System.Drawing.Point(4, 33);
            this.lblEndingPosition.Name = "lblEndingPosition";
            this.lblEndingPosition.Size = new System.Drawing.Size(19, 13);
            this.lblEndingPosition.TabIndex = 4;
            this.lblEndingPosition.Text = "do";
            // 
            // numStartingPosition
            // 
            this.numStartingPosition.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.numStartingPosition.Location = new System.Drawing.Point(165, 5);
            this.numStartingPosition.Name = "numStartingPosition";
            this.numStartingPosition.SelectAllOnFocus = false;
            this.numStartingPosition.Size = new System.Drawing.Size(43, 20);
            this.numStartingPosition.TabIndex = 3;
            this.numStartingPosition.ValueChanged += new System.EventHandler(this.numStartingPosition_ValueChanged);
            // 
            // cbStartingPositionType
            // 
            this.cbStartingPositionType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbStartingPositionType.FormattingEnabled = true;
            this.cbStartingPositionType.Items.AddRange(new object[] {
            "začátku",
            "pozice",
            "prvního znaku",
            "druhého znaku",
            "posledního znaku",
            "regulární výraz"});
            this.cbStartingPositionType.Location = new System.Drawing.Point(29, 4);
            this.cbStartingPositionType.Name = "cbStartingPositionType";
            this.cbStartingPositionType.Size = new System.Drawing.Size(130, 21);
            this.cbStartingPositionType.TabIndex = 1;
            this.cbStartingPositionType.SelectedIndexChanged += new System.EventHandler(this.cbStartingPositionType_SelectedIndexChanged);
            // 
            // lblStartingPosition
            // 
            this.lblStartingPosition.AutoSize = true;
            this.lblStartingPosition.Location = new System.Drawing.Point(4, 8);
            this.lblStartingPosition.Name = "lblStartingPosition";
            this.lblStartingPosition.Size = new System.Drawing.Size(19, 13);
            this.lblStartingPosition.TabIndex = 0;
            this.lblStartingPosition.Text = "od";
            // 
            // cbStartingPositionChar
            // 
            this.cbStartingPositionChar.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.cbStartingPositionChar.FormattingEnabled = true;
            this.cbStartingPositionChar.Items.AddRange(new object[] {
            "-",
            ".",
            ",",
            "/",
            "|",
            "(mezera)"});
            this.cbStartingPositionChar.Location = new System.Drawing.Point(167, 5);
            this.cbStartingPositionChar.Name = "cbStartingPositionChar";
            this.cbStartingPositionChar.Size = new System.Drawing.Size(52, 21);
            this.cbStartingPositionChar.TabIndex = 2;
            this.cbStartingPositionChar.SelectedIndexChanged += new System.EventHandler(this.cbStartingPositionChar_SelectedIndexChanged);
            this.cbStartingPositionChar.TextUpdate += new System.EventHandler(this.cbStartingPositionChar_TextUpdate);
            // 
            // lblStartShift
            // 
            this.lblStartShift.AutoSize = true;
            this.lblStartShift.Location = new System.Drawing.Point(222, 9);
            this.lblStartShift.Name = "lblStartShift";
            this.lblStartShift.Size = new System.Drawing.Size(13, 13);
            this.lblStartShift.TabIndex = 9;
            this.lblStartShift.Text = "+";
            this.lblStartShift.Visible = false;
            // 
            // chkPartial
            // 
            this.chkPartial.AutoSize = true;
            this.chkPartial.Location = new System.Drawing.Point(17, 32);
            this.chkPartial.Name = "chkPartial";
            this.chkPartial.Size = new System.Drawing.Size(66, 17);
            this.chkPartial.TabIndex = 6;
            this.chkPartial.Text = "Jen část";
            this.chkPartial.UseVisualStyleBackColor = true;
            this.chkPartial.CheckedChanged += new System.EventHandler(this.chkPartial_CheckedChanged);
            // 
            // lblFieldName
            // 
            this.lblFieldName.AutoSize = true;
            this.lblFieldName.Location = new System.Drawing.Point(12, 8);
            this.lblFieldName.Name = "lblFieldName";
            this.lblFieldName.Size = new System.Drawing.Size(31, 13);
            this.lblFieldName.TabIndex = 5;
            this.lblFieldName.Text = "Pole:";
            // 
            // cbFieldName
            // 
            this.cbFieldName.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.cbFieldName.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
            this.cbFieldName.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbFieldName.EmptyFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Italic, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this.cbFieldName.EmptyForeColor = System.Drawing.SystemColors.GrayText;
            this.cbFieldName.EmptyText = "(Vyberte pole...)";
            this.cbFieldName.FormattingEnabled = true;
            this.cbFieldName.Items.AddRange(new object[] {
            "Katalogové číslo",
            "Název",
            "Vlastní text 1",
            "Vlastní text 2",
            "Vlastní text 3",
            "Vlastní text 4",
            "Vlastní text 5",
            "Vlastní číslo 1",
            "Vlastní číslo 2",
            "Vlastní číslo 3",
            "Vlastní číslo 4",
            "Vlastní číslo 5",
            "Vlastní text1+text2",
            "Vlastní text1+text3"});
            this.cbFieldName.Location = new System.Drawing.Point(55, 5);
            this.cbFieldName.Name = "cbFieldName";
            this.cbFieldName.Size = new System.Drawing.Size(324, 21);
            this.cbFieldName.TabIndex = 4;
            this.cbFieldName.SelectedIndexChanged += new System.EventHandler(this.cbFieldName_SelectedIndexChanged);
            // 
            // FieldValueControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.panelFromTo);
            this.Controls.Add(this.lblFieldName);
            this.Controls.Add(this.cbFieldName);
            this.Controls.Add(this.chkPartial);
            this.Name = "FieldValueControl";
            this.Size = new System.Drawing.Size(391, 85);
            this.panelFromTo.ResumeLayout(false);
            this.panelFromTo.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numRegexGroup)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numEndShift)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numStartShift)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numEndingPosition)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numStartingPosition)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion

        /// <summary>
        /// Holds both position rows, the regex boxes and the main-char row; setMainCharVisible sets
        /// its height, and Partial enables it.
        /// </summary>
        private System.Windows.Forms.Panel panelFromTo;
        private Quaretix.InShop.Designer.GUI.Components.PKNumericUpDown numEndingPosition;
        private Quaretix.InShop.Designer.GUI.Components.PKComboBox cbEndingPositionChar;
        /// <summary>
        /// Has one more leading item than the start combo, the by-length choice, which the handlers
        /// offset by one.
        /// </summary>
        private Quaretix.InShop.Designer.GUI.Components.PKComboBox cbEndingPositionType;
        private System.Windows.Forms.Label lblEndingPosition;
        private Quaretix.InShop.Designer.GUI.Components.PKNumericUpDown numStartingPosition;
        private Quaretix.InShop.Designer.GUI.Components.PKComboBox cbStartingPositionChar;
        /// <summary>
        /// Its last item, index 5, is the regular expression, which exists only on the start row.
        /// </summary>
        private Quaretix.InShop.Designer.GUI.Components.PKComboBox cbStartingPositionType;
        private System.Windows.Forms.Label lblStartingPosition;
        private System.Windows.Forms.CheckBox chkPartial;
        private System.Windows.Forms.Label lblFieldName;
        /// <summary>
        /// Its item order must match getFieldIndex and getFieldName; -1 means no field is chosen.
        /// </summary>
        private Quaretix.InShop.Designer.GUI.Components.PKNullComboBox cbFieldName;
        private Quaretix.InShop.Designer.GUI.Components.PKNumericUpDown numEndShift;
        private System.Windows.Forms.Label lblEndShift;
        private Quaretix.InShop.Designer.GUI.Components.PKNumericUpDown numStartShift;
        private System.Windows.Forms.Label lblStartShift;
        /// <summary>
        /// Only its visibility is handled in this control; no handler reads or writes its value.
        /// </summary>
        private Quaretix.InShop.Designer.GUI.Components.PKComboBox cbMainChar;
        private System.Windows.Forms.CheckBox chkMainCharEnabled;
        /// <summary>
        /// Shown in place of the end row while ByRegEx is set; its text is stored as RegEx.
        /// </summary>
        private System.Windows.Forms.TextBox eRegEx;
        private Quaretix.InShop.Designer.GUI.Components.PKNumericUpDown numRegexGroup;
    }
}
