using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.IO;
using System.Reflection;
using Quaretix.InShop.DataConnectors;
using Quaretix.InShop.DataConnectors.Configurations;
using Quaretix.InShop.DataConnectors.DataExchangeLayer;
using Quaretix.InShop.DataConnectors.Relations;
using Quaretix.InShop.MoneyS5Connectors;
using Quaretix.InShop.MoneyS5Connectors.Utils;
using Quaretix.InShop.PohodaConnectors;
using Xunit;

namespace Tests.Exchange
{
    public class ConnectorAnswerTests
    {
        // Item 4: Pohoda run with the channel's binding answers into the download folder; an item it
        // refused (state="error") makes the update Error, not a success.
        [Fact]
        public void PohodaUpdateEndsInErrorWhenPohodaRefusesAnItem()
        {
            string answers = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(answers);
            File.WriteAllText(Path.Combine(answers, "response.xml"),
                "<rsp:responsePack xmlns:rsp=\"http://www.stormware.cz/schema/version_2/response.xsd\" state=\"ok\">"
                + "<rsp:responsePackItem id=\"ORD1\" state=\"error\" note=\"Unknown stock item\" /></rsp:responsePack>");
            Channel channel = new Channel();
            channel.Binding.Address = "/bin/true";
            channel.Binding.Metadata.Add(new Metadata(MetadataTypes.DownloadPath, "DownloadPath", answers));
            PohodaConnector connector = new PohodaConnector(new Configuration(), new XmlRelationDatabase(), null);
            DataProvider provider = (DataProvider)typeof(PohodaConnector).GetMethod("GetDataProvider", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(connector, null);
            States? state = null;
            provider.UpdateCompleted += delegate(object sender, EventArgs<States> e) { state = e.Value; };

            provider.Update(channel);

            Assert.Equal(States.Error, state);
        }

        // Item 4: Money S5's code lists are read by the connector's named commands from its database.
        [Fact]
        public void MoneyS5PriceListsAreReadFromItsDatabase()
        {
            MoneyS5Access access = new MoneyS5Access("S5", "127.0.0.1,1", false, "x", "sa");
            access.SQLAccesCommands = new MoneyS5SQLAccessCommands(new List<SQLAccess> { new SQLAccess { Name = "GetPrices", Command = "SELECT ID, Kod FROM Ceniky WHERE Eshop = @GUIeShop" } });
            access.SelectedEShop = "'E1'";

            Assert.Throws<SqlException>(() => access.GetPrices());
            Assert.Throws<InvalidOperationException>(() => access.GetCurrencies());
        }
    }
}
