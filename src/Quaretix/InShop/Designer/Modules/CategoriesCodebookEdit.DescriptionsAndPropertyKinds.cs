using System;
using System.ComponentModel;
using System.Data;
using System.Text;
using System.Windows.Forms;
using Quaretix.InShop.Designer;
using Quaretix.InShop.Designer.GUI.Components;
using Quaretix.InShop.Designer.ImageSelector;
using System.Drawing.Imaging;
using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.Designer.UrlReferences;
using Quaretix.InShop.Designer.ImageViewer;
using Quaretix.InShop.Designer.SQLFS;
using Quaretix.InShop.Misc.FileLog;
using Quaretix.InShop.Misc.Utils;
#if DYNSQL
using Quaretix.InShop.Netlib;
#else
#endif

namespace Quaretix.InShop.Designer.Modules
{
    public partial class CategoriesCodebookEdit : UserControl, IMasterEditControl
    {
        private void pbBanner_Click(object sender, EventArgs e)
        {            
            LevelLangAttrs ll = (LevelLangAttrs)tbLangAttrs.GetLanguageAttribute(ActualItemObject.LevelLangAttrs, tbLangAttrs.GetSelectedLanguageID());
            if (ll != null)
            {
                SQLFile file = sqlFileSystem.GetFileByID(ll.IDBanner);
                if (file != null)
                {
                    AsyncImageViewer imageViewer = new AsyncImageViewer();
                    imageViewer.ShowImage(file, infrastructure);                    
                }
            }
        }

        private void linkLabel1_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            pbBanner_Click(sender, EventArgs.Empty);
        }


        #region Description editor

        private void EnsurePrevDescriptionImages()
        {            
            if (_prevDescriptionImages == null)
            {                
                HtmlImageHelper imgHelper = new HtmlImageHelper(ActualItemObject, infrastructure, tbLangAttrs.GetSelectedLanguage(), _fileLog);
                EnsurePrevDescriptionImages(imgHelper);
            }
        }

        private void EnsurePrevDescriptionImages(HtmlImageHelper imgHelper)
        {            
            if (_prevDescriptionImages == null)
            {
                debug("EnsurePrevDescriptionImages");
                _prevDescriptionImages = imgHelper.getDescriptionFiles(URLReference.EnumUrlReferenceType.DESCRIPTIONFILES, tbLangAttrs.Languages);
                _prevEnhDescriptionImages = imgHelper.getDescriptionFiles(URLReference.EnumUrlReferenceType.ENHDESCRIPTIONFILES, tbLangAttrs.Languages);
                debug("EnsurePrevDescriptionImages end");
            }
        }

        private void debug(string msg)
        {
            if (_fileLog != null)
                _fileLog.Write(msg);
        }

        private string getXhtmlBody(WYSIWYGEditor editor)
        {
            URLReference.EnumUrlReferenceType refType = URLReference.EnumUrlReferenceType.DESCRIPTIONFILES;
            if (editor == wysiwygEditorEnhancedDescription)
                refType = URLReference.EnumUrlReferenceType.ENHDESCRIPTIONFILES;
            return getXhtmlBody(editor, refType);
        }

        private string getXhtmlBody(WYSIWYGEditor editor, URLReference.EnumUrlReferenceType refType)
        {
            debug("getXhtmlBody");
            string editorBody = editor.XhtmlBodyCode;
            if (editor.InsertImageEnabled)
            {
                HtmlImageHelper imgHelper = new HtmlImageHelper(ActualItemObject, infrastructure, tbLangAttrs.GetSelectedLanguage(), _fileLog);
                string parsedBody = imgHelper.ParseAndSaveImages(refType, editorBody, true, ref _insertedFiles, false);
                return parsedBody;
            }
            else return editorBody;
        }

        private void removeUnusedDescriptionImages()
        {
            HtmlImageHelper treeFileRef = new HtmlImageHelper(ActualItemObject, infrastructure, tbLangAttrs.GetSelectedLanguage(), _fileLog);
            treeFileRef.RemoveUnusedDescriptionImages(ref _prevDescriptionImages, ref _prevEnhDescriptionImages, tbLangAttrs.Languages);
        }

        private void removeInsertedFiles()
        {
            if (_insertedFiles != null)
            {
                foreach (Guid insFile in _insertedFiles)
                {
                    sqlFileSystem.DeleteFileImmediately(insFile);
                }
                _insertedFiles.Clear();
            }
        }

        #endregion Description editor

        private void panel12_Paint(object sender, PaintEventArgs e)
        {
        }

        private void panel12_DoubleClick(object sender, EventArgs e)
        {
        }

        private void btnSelectExternal_Click(object sender, EventArgs e)
        {
        }

        private void tvExternal_OnSelected(object sender, EventArgs e)
        {
            ExternalCategorizationTreeView tv = sender as ExternalCategorizationTreeView;
            TextBox tb = tv.Tag as TextBox;
            
            tb.Text = tv.SelectedPath;            
        }

        private void tvExternal_OnCloseClicked(object sender, EventArgs e)
        {
            if (_popup != null)
                _popup.Hide();
        }

        private void popup_Closed(object sender, ToolStripDropDownClosedEventArgs e)
        {
            PKPopup popup = sender as PKPopup;
            if (popup != null)
            {
                if (popup.Cancelled)
                {
                    ExternalCategorizationTreeView tv = popup.Content as ExternalCategorizationTreeView;
                    TextBox tb = tv.Tag as TextBox;
                    tb.Text = _backupExternalPath;
                }
            }
            _popup = null;
            _backupExternalPath = null;
        }

        private TextBox getExternalCategoryTextBox(Object button)
        {
            if (button == btnSelectZboziCZCategory)
                return tbZboziCZCategory;
            if (button == btnSelectHeurekaCategory)
                return tbHeurekaCategory;
            return tbGoogleCategory;
        }

        private void btnSelectExternal_Click_1(object sender, EventArgs e)
        {
            ExternalCategorizationTreeView tv = new ExternalCategorizationTreeView();            
            TextBox tb = getExternalCategoryTextBox(sender);
            tv.Tag = tb;

            string serviceName = "Googlecz";
            if (sender == this.btnSelectHeurekaCategory)
            {
                serviceName = "Heurekacz";
            }
            else if (sender == this.btnSelectZboziCZCategory)
            {
                serviceName = "Zbozicz";
            }
            tv.ServiceName = serviceName;

            
            
            _backupExternalPath = tb.Text;
            tv.SelectedPath = tb.Text;

            tv.OnClose += new EventHandler(tvExternal_OnCloseClicked);
            tv.Width = tb.Width;
            PKPopup popup = new PKPopup(tv);
            popup.Resizable = true;
            popup.Closed += new ToolStripDropDownClosedEventHandler(this.popup_Closed);
            tv.OnSelected += new EventHandler(tvExternal_OnSelected);
            popup.Show(tb);
            _popup = popup;
        }

        private void tbGoogleCategory_TextChanged(object sender, EventArgs e)
        {
            ActualItemObject.ExternalCategoryForGoogleCZ = tbGoogleCategory.Text;
            TextBoxTextChanged(sender, e);
        }

        private void tbHeurekaCategory_TextChanged(object sender, EventArgs e)
        {
            ActualItemObject.ExternalCategoryForHeurekaCZ = tbHeurekaCategory.Text;
            TextBoxTextChanged(sender, e);
        }

        private void tbZboziCZCategory_TextChanged(object sender, EventArgs e)
        {
            ActualItemObject.ExternalCategoryForZboziCZ = tbZboziCZCategory.Text;
            TextBoxTextChanged(sender, e);
        }

        private void clPropertyKinds_Format(object sender, ListControlConvertEventArgs e)
        {
            if (e.Value is EnumPropertyKind)
            {                
                e.Value = getPropertyKindName((EnumPropertyKind)e.Value);
            }
        }

        private string getPropertyKindName(EnumPropertyKind kind)
        {            
            if (InstanceInfo.Infrastructure.LanguageManager != null)
            {
                string value = InstanceInfo.Infrastructure.LanguageManager.GetString("Normal", "PropertiesCodebookEdit.PropertyKind." + kind.ToString());
                if (!String.IsNullOrEmpty(value))
                    return value;
            }
            return kind.ToString();
        }
        
        private void clPropertyKinds_ItemCheck(object sender, ItemCheckEventArgs e)
        {
            if (disableEvents)
                return;
            DataChanged();
        }

        private void clPropertyKinds_SelectedIndexChanged(object sender, EventArgs e)
        {
            UpdatePropertyKindsUpDownButtons();
        }

        private void UpdatePropertyKindsUpDownButtons()
        {            
            if (clPropertyKinds.SelectedIndex == -1)
            {
                this.tsParamKindDown.Enabled = false;
                this.tsParamKindUp.Enabled = false;
            }
            else
            {                
                if (clPropertyKinds.GetItemChecked(clPropertyKinds.SelectedIndex))
                {
                    this.tsParamKindDown.Enabled = clPropertyKinds.SelectedIndex < clPropertyKinds.Items.Count - 1;
                    this.tsParamKindUp.Enabled = clPropertyKinds.SelectedIndex > 0;
                }
                else
                {
                    this.tsParamKindDown.Enabled = false;
                    this.tsParamKindUp.Enabled = false;
                }
            }            
        }

        private void tsParamKindUp_Click(object sender, EventArgs e)
        {
            
            int ind = clPropertyKinds.SelectedIndex;
            if (ind == -1)
            {
                if (clPropertyKinds.Items.Count == 0)
                    return;
                clPropertyKinds.SelectedIndex = 0;
                ind = 0;
            }
            else
            {
                Object item = clPropertyKinds.Items[ind];
                bool checkVal = clPropertyKinds.GetItemChecked(ind);

                bool checkVal2 = clPropertyKinds.GetItemChecked(ind-1);
                Object prev = clPropertyKinds.Items[ind - 1];
                clPropertyKinds.Items.RemoveAt(ind - 1);
                clPropertyKinds.Items.Insert(ind, prev);
                clPropertyKinds.SelectedIndex = ind - 1;
                clPropertyKinds.SetItemChecked(clPropertyKinds.SelectedIndex, checkVal);
                clPropertyKinds.SetItemChecked(ind, checkVal2);
                UpdatePropertyKindsUpDownButtons();
            }            
        }

        private void tsParamKindDown_Click(object sender, EventArgs e)
        {
            int ind = clPropertyKinds.SelectedIndex;
            if (ind == -1)
            {
                if (clPropertyKinds.Items.Count == 0)
                    return;
                clPropertyKinds.SelectedIndex = 0;
                ind = 0;
            }

            Object item = clPropertyKinds.Items[ind];
            bool checkVal = clPropertyKinds.GetItemChecked(ind);

            bool checkVal2 = clPropertyKinds.GetItemChecked(ind + 1);
            Object prev = clPropertyKinds.Items[ind + 1];
            clPropertyKinds.Items.RemoveAt(ind);
            clPropertyKinds.Items.Insert(ind + 1, item);
            clPropertyKinds.SelectedIndex = ind + 1;
            clPropertyKinds.SetItemChecked(clPropertyKinds.SelectedIndex, checkVal);
            clPropertyKinds.SetItemChecked(ind, checkVal2);
            UpdatePropertyKindsUpDownButtons();
        }

        private void clPropertyKinds_Enter(object sender, EventArgs e)
        {
            clPropertyKinds.CheckOnClick = false;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
