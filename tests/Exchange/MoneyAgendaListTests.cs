/*
 * Checks two ways of reading Money S3 setup data. The first lists agendas and their years from a
 * temporary folder tree of ini files. The second reads the saved e-shop identifier back from a
 * patched copy of the shipped connector configuration.
 */
using System.Collections.Generic;
using System.IO;
using System.Text;
using Quaretix.InShop.MoneyConnectors;
using Xunit;

namespace Tests.Exchange
{
    public class MoneyAgendaListTests
    {
        [Fact]
        public void GetAgendsListsAgendasAndTheirYearsFromTheIniFiles()
        {
            string root = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            // The data root ends with a directory separator and is written into the DATAROOT entry
            // in that form.
            string data = Path.Combine(root, "Data") + Path.DirectorySeparatorChar;
            Directory.CreateDirectory(Path.Combine(data, "Agenda.ABC", "ROK.2024"));
            // Agenda.EMPTY has neither an Agenda.ini nor a year folder. The single-agenda
            // assertion expects it to be left out of the result.
            Directory.CreateDirectory(Path.Combine(data, "Agenda.EMPTY"));
            // The ini files are written with Encoding.Default, so the accented section and key
            // names have to be read back under that same encoding to match.
            File.WriteAllText(Path.Combine(root, "MonS3.ini"), "[Directory]\r\nDATAROOT=" + data + "\r\n", Encoding.Default);
            File.WriteAllText(Path.Combine(data, "Agenda.ABC", "Agenda.ini"), "[Údaje o firmě]\r\nNázev=Firma s.r.o.\r\n", Encoding.Default);
            File.WriteAllText(Path.Combine(data, "Agenda.ABC", "ROK.2024", "ROK.ini"), "[Global]\r\nÚčetní rok=2024\r\nKód měny=CZK\r\n", Encoding.Default);

            // The path given is that of the program file, which is never created; MonS3.ini sits
            // next to it in the root folder.
            List<MoneySetuper.MoneyAgenda> agendas = MoneySetuper.GetAgends(Path.Combine(root, "MoneyS3.exe"));

            MoneySetuper.MoneyAgenda agenda = Assert.Single(agendas);
            Assert.Equal("ABC", agenda.Code);
            Assert.Equal("Firma s.r.o.", agenda.Name);
            MoneySetuper.MoneyYear year = (MoneySetuper.MoneyYear)Assert.Single(agenda.Years);
            Assert.Equal("2024", year.Code);
            Assert.Equal("CZK", year.Currency);
        }

        // The e-shop chosen in Money S3 is saved as the parameter "/f" with identifier "fi" and value
        // "i05" (shop 5); the setuper reads it back when the configuration is opened again.
        [Fact]
        public void SetuperReadsTheSavedEShopBack()
        {
            // The folder four levels above the test output folder is treated as the root that
            // holds the shipped configuration.
            string shipped = Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory, "..", "..", "..", "..", "Programs", "Designer", "MoneyConnector.config.xml");
            string config = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            // The new parameter is inserted right after the empty /p parameter. If that exact text
            // is missing, Replace changes nothing and the assertion below fails.
            File.WriteAllText(config, File.ReadAllText(shipped).Replace("<Parameter Name=\"/p\" Value=\"\" />",
                "<Parameter Name=\"/p\" Value=\"\" /><Parameter Identifier=\"fi\" Name=\"/f\" Value=\"i05\" />"));

            Assert.Equal(5, new MoneySetuper(config).MoneyIShopID);
        }
    }
}
