using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using Quaretix.InShop.DataConnectors.Configurations;
using Quaretix.InShop.DataConnectors.DataExchangeLayer;
using Quaretix.InShop.DatabaseLayer;
using Quaretix.InShop.DataExchange.DataConnectors.UniversalXML;
using Quaretix.InShop.Designer.Modules;
using Quaretix.InShop.Designer.Modules.UniversalXMLConnectorModule;
using Xunit;

namespace Tests.Designer
{
    public class UniversalXmlBindingTests
    {
        private static UniversalBinding Binding(string name, params string[] parameters)
        {
            UniversalBinding binding = new UniversalBinding();
            binding.Name = name;
            binding.enumConnectionType = UniversalBinding.eConnectionType.WebService_GET;
            binding.Address = "http://erp.example/api";
            binding.Method = "GetOrders";
            binding.Timeout = 30;
            foreach (string parameter in parameters)
                binding.Parameters.Add(new Parameter(parameter, parameter, "old-" + parameter));
            return binding;
        }

        // The binding panel of the mapping: the binding's own parameters are edited and written back,
        // those inherited from the parent binding are shown but never written.
        [Fact]
        public void EditedBindingKeepsItsOwnParametersAndSkipsInheritedOnes()
        {
            UniversalBinding parent = Binding("parent", "login", "password");
            UniversalBinding binding = Binding("orders", "from", "login");
            using (UniBinding panel = new UniBinding())
            {
                panel.InicializeGUI("orders", binding, parent);
                panel.LoadData(binding);
                DataGridView grid = (DataGridView)panel.Controls.Find("dgvParameters", true)[0];
                Assert.Equal(new[] { "from", "login", "password" }, new[] {
                    (string)grid.Rows[0].Cells["identifier"].Value, (string)grid.Rows[1].Cells["identifier"].Value,
                    (string)grid.Rows[2].Cells["identifier"].Value });
                Assert.Equal("old-from", grid.Rows[0].Cells["value"].Value);
                Assert.True(grid.Rows[2].Cells["value"].ReadOnly);

                grid.Rows[0].Cells["value"].Value = "2020-01-01";
                panel.Controls.Find("avleTimeout", true)[0].Text = "45";
                panel.Controls.Find("avleAddress", true)[0].Text = "http://erp.example/v2";
                Assert.Same(binding, panel.SaveToData(binding, "X_"));
                Assert.Equal("2020-01-01", binding.GetParameterByIdentifier("from").Value);
                Assert.Equal(45, binding.Timeout);
                Assert.Equal("http://erp.example/v2", binding.Address);

                // A binding the settings don't hold yet is made from the panel, under the prefixed name,
                // with the binding's own parameters only.
                UniversalBinding created = panel.SaveToData(null, "X_");
                Assert.Equal("X_orders", created.Name);
                Assert.Equal(UniversalBinding.eConnectionType.WebService_GET, created.enumConnectionType);
                Assert.Equal(2, created.Parameters.Count);
                Assert.Null(created.GetParameterByIdentifier("password"));
                Assert.Equal("2020-01-01", created.GetParameterByIdentifier("from").Value);
            }
        }

        // The stock of the stores the settings name ("1;3", with an empty and a repeated entry):
        // store 1 counts once and alone, not with stores 10 and 21.
        [Fact]
        public void AmountInDefinedStoresCountsEachNamedStoreOnce()
        {
            Quaretix.InShop.UniversalXMLConnectors.UniversalXMLXslExtension extension =
                new Quaretix.InShop.UniversalXMLConnectors.UniversalXMLXslExtension(new Configuration(), null);
            Assert.Equal("7", extension.GetComputedCountTextAmountInDefinedStore("1:5;10:20;21:40;3:2", "1;3;;1"));
        }

        // The convertor of former data of the UniversalXML agenda runs the UniversalXML connector over
        // the configuration the agenda's manager generates (deployed from the shipped default).
        [Fact]
        public void ConvertorOfTheAgendaRunsTheUniversalXmlConnector()
        {
            string bin = AppDomain.CurrentDomain.BaseDirectory;
            File.Copy(Path.Combine(bin, "..", "..", "..", "..", "Programs", "Designer", "UniversalXMLConnectorDefault.config.xml"),
                Path.Combine(bin, "UniversalXMLConnectorDefault.config.xml"), true);
            Directory.CreateDirectory(Path.Combine(bin, "UniversalXMLConnectorTemplates"));
            DesignerPaths paths = new DesignerPaths();
            paths.ApplicationRoot = bin;
            // The agenda's settings come from the Designer's SQLConfig, here one loaded with no values.
            SQLConfig settings = new SQLConfig(null);
            typeof(SQLConfig).GetField("values", BindingFlags.Instance | BindingFlags.NonPublic)
                .SetValue(settings, new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase));
            SQLConfig former = DBEngine.SqlSettingsProvider.SqlConfig;
            DBEngine.SqlSettingsProvider.SqlConfig = settings;
            try
            {
                UniversalXMLConnectorManager manager = new UniversalXMLConnectorManager(
                    new DesignerInfrastructure(null, null, null, null, null, null, paths, null, null, settings, null, null));

                object connector = typeof(UniversalXMLConnectorConvertor).GetMethod("GetDataConnector", BindingFlags.Instance | BindingFlags.NonPublic)
                    .Invoke(manager.Convertor, null);
                Assert.IsType<Quaretix.InShop.UniversalXMLConnectors.UniversalXMLConnector>(connector);
            }
            finally
            {
                DBEngine.SqlSettingsProvider.SqlConfig = former;
            }
        }
    }
}
