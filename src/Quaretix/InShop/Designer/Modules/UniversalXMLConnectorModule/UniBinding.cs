/*
 * Edits one UniversalBinding in a WinForms control. Inicialize stores the parent module.
 * InicializeGUI builds the parameter rows and decides which fields are editable from the config
 * binding and an optional parent binding. LoadData fills in stored values, and SaveToData writes
 * the edits back. Both save paths depend on the Enabled states and read-only value cells that
 * InicializeGUI sets, so it must run first. Every edit event goes through SaveEnable to the parent
 * ModuleControl.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Quaretix.InShop.DataConnectors.Configurations;
using Quaretix.InShop.DataConnectors.DataExchangeLayer;

namespace Quaretix.InShop.Designer.Modules.UniversalXMLConnectorModule
{
    public partial class UniBinding : UserControl
    {
        #region private members

        /// <summary>
        /// Stays null until Inicialize is called; while it is null, SaveEnable does nothing, so
        /// edits are not reported.
        /// </summary>
        private ModuleControl _controlParent = null;
        private Panel _panelParent = null;

        #endregion

        #region constructor

        /// <summary>
        /// Konstruktor
        /// </summary>
        public UniBinding()
        {
            InitializeComponent();
        }
        #endregion
        public void Inicialize(ModuleControl controlParent, Panel panelParent)
        {
            _controlParent = controlParent;
            _panelParent = panelParent;
        }

        #region InicializeGUI
        /// <summary>
        /// Inicializace gui prvku.
        /// </summary>
        public void InicializeGUI(string GUIBindingName, UniversalBinding confBinding, UniversalBinding confBindingParent)
        {
            if (!String.IsNullOrEmpty(GUIBindingName))
            {
                gbBind.Text = String.Format("Binding \"{0}\"", GUIBindingName);
            }
            avleName.Text = confBinding.Name;
            avleName.Enabled = false;

            // Every eConnectionType value is listed so the SelectedItem assignment below can match
            // the binding's enum value. The combo is then disabled, so the type is shown but
            // cannot be changed.
            foreach (UniversalBinding.eConnectionType ect in Enum.GetValues(typeof(UniversalBinding.eConnectionType)))
            {
                cmbConfigFile.Items.Add(ect);
            }
            cmbConfigFile.SelectedItem = confBinding.enumConnectionType;
            cmbConfigFile.Enabled = false;
            // A field is editable only when the config binding has a value for it: a zero timeout,
            // or an empty address or method, disables the matching edit. The save paths read these
            // Enabled states to decide whether to write or blank each setting.
            if (confBinding.Timeout == 0 || String.IsNullOrEmpty(confBinding.Timeout.ToString()))
                avleTimeout.Enabled = false;
            else
                avleTimeout.Enabled = true;
            if (String.IsNullOrEmpty(confBinding.Address))
                avleAddress.Enabled = false;
            else
                avleAddress.Enabled = true;
            if (String.IsNullOrEmpty(confBinding.Method))
                avleMethod.Enabled = false;
            else
                avleMethod.Enabled = true;




            // The binding's own parameters get an editable value cell, which stays empty until
            // LoadData fills it.
            foreach (Parameter parameter in confBinding.Parameters)
            {
                Parameter pr = parameter;
                dgvParameters.Rows.Add(pr.Identifier, String.Empty);
            }
            dgvParameters.Columns["identifier"].ReadOnly = true;
            dgvParameters.Columns["identifier"].DefaultCellStyle.BackColor = System.Drawing.Color.LightGray;
            //parametry z rodice
            if (confBindingParent != null)
            {
                // A parent parameter the binding does not define is appended with a grey read-only
                // value cell. Both save paths use that ReadOnly flag to skip inherited rows.
                // Example: binding {A} and parent {A, B} give row A editable and row B read-only.
                foreach (Parameter parameter in confBindingParent.Parameters)
                {
                    Parameter pr = parameter;
                    if (GetParameterByIdentifier(confBinding.Parameters, pr.Identifier) == null)
                    {
                        int cid = dgvParameters.Rows.Add(pr.Identifier, String.Empty);
                        dgvParameters.Rows[cid].Cells["value"].ReadOnly = true;
                        dgvParameters.Rows[cid].Cells["value"].Style.BackColor = System.Drawing.Color.LightGray;
                    }
                }
            }
        }
        #endregion


        /// <summary>
        /// Fills a new binding from the controls. With prefix "shop_" and name "orders" the name
        /// becomes "shop_orders". Disabled fields are reset to 0 or empty. The parameter list is
        /// rebuilt from editable rows with identifiers only, and SaveToData's loop then sets their
        /// values.
        /// </summary>
        private void InicializeDataByGUI(UniversalBinding binding, String prefixSettingsBindingName)
        {
            binding.Name = avleName.Text;
            if (!String.IsNullOrEmpty(prefixSettingsBindingName))
                binding.Name = prefixSettingsBindingName + avleName.Text;
            binding.enumConnectionType = (UniversalBinding.eConnectionType)cmbConfigFile.SelectedItem;
            if (!avleTimeout.Enabled)
                binding.Timeout = 0;
            if (!avleAddress.Enabled)
                binding.Address = String.Empty;
            if (!avleMethod.Enabled)
                binding.Method = String.Empty;
            // Clearing first leaves the list holding exactly the editable rows, with no inherited
            // ones.
            binding.Parameters.Clear();


            //parametry
            foreach (DataGridViewRow dr in this.dgvParameters.Rows)
            {
                if (dr.Cells["value"].ReadOnly)
                    continue;
                String name = (String)dr.Cells["identifier"].Value;
                Parameter p = new Parameter();
                p.Identifier = name;
                binding.Parameters.Add(p);
            }
        }

        #region LoadData
        /// <summary>
        /// Načtení dat do gui z configu.
        /// </summary>
        public void LoadData(UniversalBinding confBinding)
        {
            // A null binding leaves the controls as they are.
            if (confBinding != null)
            {
                avleTimeout.Text = confBinding.Timeout.ToString();
                avleAddress.Text = confBinding.Address;
                avleMethod.Text = confBinding.Method;


                // A row whose identifier the binding lacks keeps its current value cell.
                foreach (DataGridViewRow r in this.dgvParameters.Rows)
                {
                    String name = (String)r.Cells["identifier"].Value;
                    Parameter p = confBinding.GetParameterByIdentifier(name);
                    if (p != null)
                    {
                        r.Cells["value"].Value = p.Value;
                    }
                }
            }
        }

        #endregion

        #region SaveToData
        /// <summary>
        /// Uložení dat z gui do configu.
        /// Pokud ceBinding parametr je null vytvoří se binding a seškne se do configu.
        /// </summary>
        public UniversalBinding SaveToData(UniversalBinding binding, String prefixSettingsBindingName)
        {
            // Only a null binding is built from the GUI. An existing binding keeps its name, type
            // and parameter list; only the enabled fields and matching parameter values below are
            // overwritten.
            if (binding == null)
            {
                binding = new UniversalBinding();
                InicializeDataByGUI(binding, prefixSettingsBindingName);
            }
            if (avleTimeout.Enabled)
            {
                int tempTimeout = 0;
                // Text that is not an integer leaves binding.Timeout unchanged.
                if (Int32.TryParse(avleTimeout.Text, out tempTimeout))
                {
                    binding.Timeout = tempTimeout;
                }
            }
            if (avleAddress.Enabled)
            {
                binding.Address = avleAddress.Text;
            }

            if (avleMethod.Enabled)
            {
                binding.Method = avleMethod.Text;
            }
            //parametry
            foreach (DataGridViewRow dr in this.dgvParameters.Rows)
            {
                // A value is copied only when the binding already has a parameter with the row's
                // identifier; other editable rows are not saved.
                if (dr.Cells["value"].ReadOnly)
                    continue;
                String name = (String)dr.Cells["identifier"].Value;
                Parameter p = binding.GetParameterByIdentifier(name);
                if (p != null)
                {
                    p.Value = (String)dr.Cells["value"].Value;
                }
            }

            return binding;

        }

        #endregion
        #region GetParameterByIdentifier
        /// <summary>
        /// Vráti parametr podle identifikatoru.
        /// </summary>
        private Parameter GetParameterByIdentifier(List<Parameter> lParameters, String identifier)
        {
            // A null list gives null. Matching is exact string equality, and the first match wins.
            if (lParameters == null)
                return null;
            foreach (Parameter item in lParameters)
            {
                if (item.Identifier == identifier)
                    return item;
            }
            return null;
        }
        #endregion
        /// <summary>
        /// Forwards to the parent so it can enable saving.
        /// </summary>
        private void SaveEnable()
        {
            if (_controlParent != null)
                _controlParent.SaveEnable();
        }



        private void avleName_TextChanged(object sender, EventArgs e)
        {
            SaveEnable();
        }

        /// <summary>
        /// Setting SelectedItem in InicializeGUI also raises this event, so SaveEnable can run
        /// during loading if Inicialize was called first.
        /// </summary>
        private void cmbConfigFile_SelectedIndexChanged(object sender, EventArgs e)
        {
            SaveEnable();
        }

        private void avleTimeout_TextChanged(object sender, EventArgs e)
        {
            SaveEnable();
        }

        private void avleAddress_TextChanged(object sender, EventArgs e)
        {
            SaveEnable();
        }

        private void avleMethod_TextChanged(object sender, EventArgs e)
        {
            SaveEnable();
        }

        /// <summary>
        /// Values written by LoadData raise this event as well, not only user edits.
        /// </summary>
        private void dgvParameters_CellValueChanged(object sender, DataGridViewCellEventArgs e)
        {
            SaveEnable();
        }


    }
}
