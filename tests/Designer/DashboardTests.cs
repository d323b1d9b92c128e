using System;
using System.Reflection;
using System.Runtime.Serialization;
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
    }
}
