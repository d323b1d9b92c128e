using System.Collections.Generic;
using System.Windows.Forms;
using Quaretix.InShop.DataConnectors.Configurations;
using Quaretix.InShop.DataConnectors.DataExchangeLayer;

namespace Quaretix.InShop.Designer.Modules.UniversalXMLConnectorModule
{
    /// <summary>
    /// The UniBinding forms of one query parameter: one form per binding of the configuration,
    /// placed one under another in the panel from row oneLineIndex. The user's settings of a
    /// binding are kept under the name of the parameter, "Value_" + binding name.
    /// </summary>
    public class UniBindingCollections
    {
        private List<UniBinding> _forms = new List<UniBinding>();
        private List<UniversalBinding> _confBindings = new List<UniversalBinding>();

        public int CountForms
        {
            get { return _forms.Count; }
        }

        private static string prefix(string name)
        {
            return name + "_";
        }

        public void Initialize(string name, List<UniversalBinding> confBindings, List<UniversalBinding> lBindConfigParents, ModuleControl moduleParent, Panel panel, int oneLineIndex)
        {
            if (confBindings == null)
                return;
            foreach (UniversalBinding confBinding in confBindings)
            {
                UniBinding form = new UniBinding();
                form.InicializeGUI(name, confBinding, UniversalBinding.GetUniversalBinding(lBindConfigParents, confBinding.Name, null));
                form.Inicialize(moduleParent, panel);
                form.Top = (oneLineIndex + _forms.Count) * form.Height;
                form.Width = panel.ClientSize.Width;
                form.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
                panel.Controls.Add(form);
                _forms.Add(form);
                _confBindings.Add(confBinding);
            }
        }

        public void LoadData(List<UniversalBinding> lBindingsSettings, string name, List<UniversalBinding> lBindigsSettingsParent)
        {
            for (int i = 0; i < _forms.Count; i++)
                _forms[i].LoadData(UniversalBinding.GetUniversalBinding(lBindingsSettings, prefix(name) + _confBindings[i].Name, null));
        }

        /// <summary>
        /// Writes the forms into the settings bindings; a binding not yet in the list is added.
        /// </summary>
        public List<UniversalBinding> SaveToData(List<UniversalBinding> lBindingsSettings, string name)
        {
            if (lBindingsSettings == null)
                lBindingsSettings = new List<UniversalBinding>();
            for (int i = 0; i < _forms.Count; i++)
            {
                UniversalBinding binding = UniversalBinding.GetUniversalBinding(lBindingsSettings, prefix(name) + _confBindings[i].Name, null);
                UniversalBinding saved = _forms[i].SaveToData(binding, prefix(name));
                if (binding == null)
                    lBindingsSettings.Add(saved);
            }
            return lBindingsSettings;
        }
    }
}
