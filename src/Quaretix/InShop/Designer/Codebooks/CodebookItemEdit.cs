/*
 * Lets one codebook item be edited in a property grid and saved, as the edit control that a master
 * edit form drives. IndexChanged wraps the current item in an ItemValues descriptor, which narrows
 * the item's properties to writable, browsable ones of primitive, enum, string, DateTime or
 * decimal type, nullable ones included. ItemValues hands the item back as the owner of those
 * properties, so the grid writes straight into the item. Each committed grid edit goes through
 * DataChanged, which sets the changed flag and tells the master form. UpdateObject then saves the
 * item or, when the prompt is declined, rereads a stored one; the flag is cleared only after a
 * successful save.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.Designer.GUI.Dialogs;
using Quaretix.InShop.Designer.Modules;

namespace Quaretix.InShop.Designer.Codebooks
{
    /// <summary>
    /// Editor of one item of the plain codebooks: the item's own simple values (texts, numbers,
    /// switches, dates, choices) in a property grid; saved with the item's Save.
    /// </summary>
    public class CodebookItemEdit : UserControl, IMasterEditControl
    {
        private DesignerInfrastructure infrastructure;
        /// <summary>
        /// Factory given by the owner; CreateNewItem only calls it, so new items come from it and
        /// from nowhere else.
        /// </summary>
        private Func<BaseBusinessObject> createItem;
        private BaseBusinessObject actualItem;
        private EditorModes editorMode;
        private IMasterEditForm masterEditForm;
        /// <summary>
        /// Set by DataChanged and cleared by IndexChanged and by a successful save; while it is
        /// false, UpdateObject does no work.
        /// </summary>
        private bool dataChanged;
        private PropertyGrid pgItem;

        public CodebookItemEdit(DesignerInfrastructure infrastructure, Func<BaseBusinessObject> createItem)
        {
            this.infrastructure = infrastructure;
            this.createItem = createItem;
            pgItem = new PropertyGrid();
            pgItem.Dock = DockStyle.Fill;
            pgItem.ToolbarVisible = false;
            pgItem.PropertySort = PropertySort.Alphabetical;
            // Only values the grid has committed raise this, so text still being typed in a cell
            // does not mark the item changed.
            pgItem.PropertyValueChanged += delegate(object s, PropertyValueChangedEventArgs e) { DataChanged(); };
            Controls.Add(pgItem);
            Size = new System.Drawing.Size(460, 380);
        }

        public BaseBusinessObject ActualItem
        {
            get { return actualItem; }
            set { actualItem = value; }
        }

        public UserControl ClientUserControl
        {
            get { return this; }
        }

        public EditorModes EditorMode
        {
            set { editorMode = value; }
        }

        public IMasterEditForm MasterEditForm
        {
            set { masterEditForm = value; }
        }

        public string CurrentWindowText
        {
            get
            {
                // Edit mode picks the edit caption, and any other mode picks the new-item caption.
                string text = infrastructure.LanguageManager.GetString(editorMode == EditorModes.Edit ? "CodebookItemEdit.EditCaption" : "CodebookItemEdit.NewCaption");
                LangISObjectBase langItem = actualItem as LangISObjectBase;
                // The format gets the name as its first argument and the caption as its second;
                // e.g. "{0} - {1}" with the name "Box" gives "Box - " followed by the caption.
                if (masterEditForm != null && langItem != null && !String.IsNullOrEmpty(langItem.Name))
                    text = string.Format(masterEditForm.TaskBarTextFormat, langItem.Name, text);
                return text;
            }
        }

        public bool IsDataChanged
        {
            get { return dataChanged; }
        }

        public BaseBusinessObject CreateNewItem()
        {
            return createItem();
        }

        public BaseBusinessObject OnActualItemChanging(BaseBusinessObject item)
        {
            return item;
        }

        public void IndexChanged()
        {
            // A new wrapper is built for each item, and the flag is cleared afterwards, because
            // moving to another item is not an edit.
            pgItem.SelectedObject = actualItem == null ? null : new ItemValues(actualItem);
            dataChanged = false;
        }

        public void DataChanged()
        {
            dataChanged = true;
            if (masterEditForm != null)
                masterEditForm.DataChanged();
        }

        public bool UpdateObject(bool showMessage, bool checkVersion)
        {
            // With nothing to save the call reports success, so callers can go on at once.
            if (!dataChanged || actualItem == null)
                return true;
            if (showMessage)
            {
                if (StandardHTMLDialog.Show(infrastructure.LanguageManager.GetString(69), infrastructure.LanguageManager.GetString(68),
                        MessageBoxButtons.YesNo, MessageBoxIcon.Question, infrastructure.LanguageManager) == DialogResult.No)
                {
                    // The grid wrote into the item at once: a stored item is read again.
                    if (editorMode == EditorModes.Edit)
                        actualItem.Refresh();
                    return true;
                }
            }
            try
            {
                actualItem.Save(checkVersion);
            }
            catch (Exception e)
            {
                // A failed save shows the exception message and returns false, and dataChanged
                // stays true, so the edits are still pending.
                StandardHTMLDialog.Show(infrastructure.LanguageManager.GetString(267), e.Message, MessageBoxButtons.OK, MessageBoxIcon.Error, infrastructure.LanguageManager);
                return false;
            }
            dataChanged = false;
            return true;
        }

        public void FocusDefaultControl()
        {
            pgItem.Focus();
        }

        public bool RefreshItemInCollection(int index, SortedCollection dataCollection)
        {
            return true;
        }

        public void ActiveLanguageChanged()
        {
            pgItem.Refresh();
        }

        public void DefaultCurrencyChanged()
        {
            pgItem.Refresh();
        }

        public void BeforeMasterFormClosing()
        {
        }

        public void MasterFormClosing()
        {
        }

        /// <summary>
        /// The item as the grid shows it: only its writable values of simple types.
        /// </summary>
        private class ItemValues : CustomTypeDescriptor
        {
            private BaseBusinessObject item;

            /// <summary>
            /// The base descriptor is the item's own, so anything not overridden here is still
            /// described by the item's type.
            /// </summary>
            public ItemValues(BaseBusinessObject item) : base(TypeDescriptor.GetProvider(item).GetTypeDescriptor(item))
            {
                this.item = item;
            }

            public override PropertyDescriptorCollection GetProperties()
            {
                return GetProperties(null);
            }

            public override PropertyDescriptorCollection GetProperties(Attribute[] attributes)
            {
                List<PropertyDescriptor> result = new List<PropertyDescriptor>();
                foreach (PropertyDescriptor pd in TypeDescriptor.GetProperties(item))
                {
                    // Nullable types are judged by their underlying type, so an int? property is
                    // kept like an int, while a property of a class type is left out.
                    Type t = Nullable.GetUnderlyingType(pd.PropertyType) ?? pd.PropertyType;
                    if (!pd.IsReadOnly && pd.IsBrowsable && (t.IsPrimitive || t.IsEnum || t == typeof(string) || t == typeof(DateTime) || t == typeof(decimal)))
                        result.Add(pd);
                }
                return new PropertyDescriptorCollection(result.ToArray());
            }

            public override object GetPropertyOwner(PropertyDescriptor pd)
            {
                // Returning the item, and not this wrapper, makes the grid read and set values on
                // the real item.
                return item;
            }
        }
    }
}
