using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Quaretix.InShop.BusinessLayer;

namespace Quaretix.InShop.Designer.Modules.XMLFeedsModule
{
    /// <summary>
    /// Dialog mapping the shop's delivery methods (by UniqueID) to the delivery IDs of a search
    /// engine feed. Rows left without an external ID are not part of the mapping.
    /// </summary>
    public class FormDeliveryMapping : Form
    {
        private DataGridView dgMapping;
        private DataGridViewTextBoxColumn colDelivery;
        private DataGridViewComboBoxColumn colExternal;
        private Button btnOK;
        private Button btnCancel;
        private IEnumerable<Tuple<string, string>> _ExternalIDs;
        /// <summary>
        /// _InshopIDs[i] is the UniqueID of grid row i. Both are filled in the same loop, and users
        /// cannot add or delete rows, so the index pairs them.
        /// </summary>
        private List<string> _InshopIDs = new List<string>();

        public FormDeliveryMapping()
        {
            dgMapping = new DataGridView();
            colDelivery = new DataGridViewTextBoxColumn();
            colExternal = new DataGridViewComboBoxColumn();
            btnOK = new Button();
            btnCancel = new Button();
            colDelivery.ReadOnly = true;
            colDelivery.Width = 220;
            colExternal.Width = 220;
            dgMapping.Columns.AddRange(new DataGridViewColumn[] { colDelivery, colExternal });
            dgMapping.AllowUserToAddRows = false;
            dgMapping.AllowUserToDeleteRows = false;
            dgMapping.RowHeadersVisible = false;
            dgMapping.SetBounds(8, 8, 470, 300);
            dgMapping.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            btnOK.DialogResult = DialogResult.OK;
            btnOK.SetBounds(322, 316, 75, 23);
            btnOK.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            btnCancel.DialogResult = DialogResult.Cancel;
            btnCancel.SetBounds(403, 316, 75, 23);
            btnCancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            ClientSize = new System.Drawing.Size(486, 347);
            Controls.AddRange(new Control[] { dgMapping, btnOK, btnCancel });
            AcceptButton = btnOK;
            CancelButton = btnCancel;
            FormBorderStyle = FormBorderStyle.SizableToolWindow;
            StartPosition = FormStartPosition.CenterParent;
            // With no infrastructure, the form gets no texts and no rows, and Mappings then reads
            // and writes nothing.
            if (InstanceInfo.Infrastructure != null)
            {
                InstanceInfo.Infrastructure.LanguageManager.LocalizeControl("XmlFeeds", this);
                Text = InstanceInfo.Infrastructure.LanguageManager.GetString("XMLFeeds", "FormDeliveryMapping.Caption");
                colDelivery.HeaderText = InstanceInfo.Infrastructure.LanguageManager.GetString("XMLFeeds", "FormDeliveryMapping.colDelivery");
                colExternal.HeaderText = InstanceInfo.Infrastructure.LanguageManager.GetString("XMLFeeds", "FormDeliveryMapping.colExternal");
                btnOK.Text = InstanceInfo.Infrastructure.LanguageManager.GetString(3125);
                btnCancel.Text = InstanceInfo.Infrastructure.LanguageManager.GetString("XMLFeeds", "FormDeliveryMapping.btnCancel");
                DeliveryMethodCollection deliveries = InstanceInfo.Infrastructure.BusinessCore.GetDeliveryMethods(false);
                for (int i = 0; i < deliveries.Count; i++)
                {
                    _InshopIDs.Add(deliveries[i].UniqueID);
                    dgMapping.Rows.Add(deliveries[i].Name, string.Empty);
                }
            }
        }

        /// <summary>
        /// Code and name of each delivery the feed knows; the first choice is an empty one.
        /// </summary>
        public IEnumerable<Tuple<string, string>> ExternalIDs
        {
            get { return _ExternalIDs; }
            set
            {
                _ExternalIDs = value;
                List<KeyValuePair<string, string>> items = new List<KeyValuePair<string, string>>();
                // The empty first choice lets a row stay unmapped. Its key "" is dropped by the
                // Mappings getter.
                items.Add(new KeyValuePair<string, string>(string.Empty, string.Empty));
                if (value != null)
                    foreach (Tuple<string, string> t in value)
                        items.Add(new KeyValuePair<string, string>(t.Item1, t.Item2));
                // Cell values are the feed code (Key), shown by name (Value). Values written into
                // the cells should be among these keys, or the empty string.
                colExternal.DisplayMember = "Value";
                colExternal.ValueMember = "Key";
                colExternal.DataSource = items;
            }
        }

        public List<XmlFeedSettings.DeliveryMapping> Mappings
        {
            get
            {
                List<XmlFeedSettings.DeliveryMapping> result = new List<XmlFeedSettings.DeliveryMapping>();
                for (int i = 0; i < _InshopIDs.Count; i++)
                {
                    // Empty or null cells are left out of the result.
                    string external = dgMapping.Rows[i].Cells[1].Value as string;
                    if (!string.IsNullOrEmpty(external))
                        result.Add(new XmlFeedSettings.DeliveryMapping(_InshopIDs[i], external));
                }
                return result;
            }
            set
            {
                // Every row is rewritten. A row with no matching map is cleared. If an InshopID
                // occurs twice, the last map wins. Maps for deliveries not listed are dropped.
                for (int i = 0; i < _InshopIDs.Count; i++)
                {
                    string external = string.Empty;
                    if (value != null)
                        foreach (XmlFeedSettings.DeliveryMapping map in value)
                            if (map.InshopID == _InshopIDs[i])
                                external = map.ExternalID;
                    dgMapping.Rows[i].Cells[1].Value = external;
                }
            }
        }
    }
}
