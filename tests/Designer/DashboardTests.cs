using System;
using System.Reflection;
using System.Runtime.Serialization;
using System.Windows.Forms;
using Quaretix.InShop.Designer.Modules;
using Quaretix.InShop.Designer.Modules.DashBoard;
using Quaretix.InShop.Designer.Modules.DashBoard.caconnectservice;
using Xunit;

namespace Tests.Designer
{
    public class DashboardTests
    {
        private static object call(string method, object arg)
        {
            // The widget reads its cache from the database when built; the conversions read only
            // their argument, so they are called on an unbuilt widget.
            object widget = FormatterServices.GetUninitializedObject(typeof(PaymentInfoWidgetControl));
            return typeof(PaymentInfoWidgetControl).GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(widget, new[] { arg });
        }

        // The payment widget keeps the last licence state it got from the service as one line and
        // reads it back on the next start; dates written in the Czech form are read too.
        [Fact]
        public void CachedLicenceStateIsReadBack()
        {
            CAInfo info = new CAInfo();
            info.ServiceName = "inShop";
            info.IsDemo = true;
            info.State = ServiceState.stop_warning;
            info.DemoTo = new DateTime(2019, 12, 31, 23, 59, 58);
            info.DueFrom = new DateTime(2020, 1, 15, 8, 0, 0);
            info.InvoiceTill = new DateTime(2020, 2, 1, 0, 0, 0);

            CAInfo read = (CAInfo)call("CAInfoFromString", call("CAInfoToString", info));
            Assert.Equal("inShop", read.ServiceName);
            Assert.True(read.IsDemo);
            Assert.Equal(ServiceState.stop_warning, read.State);
            Assert.Equal(info.DemoTo, read.DemoTo);
            Assert.Equal(info.DueFrom, read.DueFrom);
            Assert.Equal(info.InvoiceTill, read.InvoiceTill);

            read = (CAInfo)call("CAInfoFromString", "inShop;False;normal;31.12.2019 23:59:58;15.01.2020 08:00:00;01.02.2020 00:00:00");
            Assert.Equal(new DateTime(2019, 12, 31, 23, 59, 58), read.DemoTo);
            Assert.Null(call("CAInfoFromString", "inShop;False;normal"));
        }

        // Without a licence state the payment strip has nothing to show and is left out; a state that
        // tells something shows it. The server tile reads in the language chosen, also after a switch.
        [Fact]
        public void ShowsTheTilesThatHaveSomethingToShowInTheChosenLanguage()
        {
            DesignerInfrastructure infrastructure = MainWindowHostingTests.createInfrastructure();
            Guid dashboard = new Guid("{9A3C5E71-2B4D-4F60-8E1A-7C2D4B6F8E05}");
            using (Form form = new Form())
            {
                Panel clientArea = new Panel();
                form.Controls.Add(clientArea);
                ModuleManager manager = new ModuleManager(infrastructure, clientArea);
                manager.LoadModules();
                form.Show();
                Assert.Empty(MainWindowHostingTests.closingDialogs(delegate { infrastructure.InterModuleMethodInvoker.InvokeModuleMethod("core", "ActivateModule", new object[] { dashboard, null }); }));
                PaymentInfoWidgetControl payment = MainWindowHostingTests.find<PaymentInfoWidgetControl>(clientArea);
                ServerWidgetControl server = MainWindowHostingTests.find<ServerWidgetControl>(clientArea);
                Label state = (Label)typeof(ServerWidgetControl).GetField("lblState", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(server);

                Assert.False(payment.Visible);
                Assert.True(server.Visible);
                Assert.Equal("Připojení k obchodu: nezjištěno", state.Text);
                infrastructure.LanguageManager.SelectLanguage("en-US");
                Assert.Equal("Shop connection: unknown", state.Text);

                CAInfo info = new CAInfo();
                info.State = ServiceState.stopped;
                typeof(PaymentInfoWidgetControl).GetField("_CAInfo", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(payment, info);
                typeof(PaymentInfoWidgetControl).GetMethod("ShowCAInfo", BindingFlags.Instance | BindingFlags.NonPublic, null, Type.EmptyTypes, null).Invoke(payment, null);
                Assert.True(payment.Visible);
                manager.GetModuleInfo(dashboard).Module.DisposingInstance();
            }
        }
    }
}
