using System;
using System.Reflection;
using System.Runtime.Serialization;
using Quaretix.InShop.Designer.Modules.EETSettings;
using Xunit;

namespace Tests.Designer
{
    public class EetSettingsTests
    {
        // The settings panel's checks read nothing but their arguments; the panel itself needs the
        // database to be built, so its checks are called on an unbuilt instance.
        private static readonly CZEETControl panel = (CZEETControl)FormatterServices.GetUninitializedObject(typeof(CZEETControl));

        private static object call(string method, params object[] args)
        {
            return typeof(CZEETControl).GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(panel, args);
        }

        private static bool maskValid(string mask, out string message)
        {
            object[] args = { mask, null };
            bool valid = (bool)call("isValidMaskaUctenky", args);
            message = (string)args[1];
            return valid;
        }

        // Receipt numbers are made from the mask; a mask is accepted only when the number it gives is
        // a valid EET receipt ID and all its marks are known.
        [Fact]
        public void ReceiptMaskGivesTheNumberAndIsCheckedLikeTheIdsAre()
        {
            string year = DateTime.Now.ToString("yy");
            Assert.Equal("A" + year + "-0042", call("FormatWithMask", 42, "A{yy}-{0000}"));
            Assert.Equal("R  42/", call("FormatWithMask", 42, "R{___0}/"));
            Assert.Equal("ESHOP42", call("FormatWithMask", 42, "ESHOP"));

            string message;
            Assert.True(maskValid("E{yyyy}{00000}", out message));
            Assert.False(maskValid("E{xx}", out message));
            Assert.Contains("{xx}", message);
            Assert.False(maskValid("TOO-LONG-FOR-A-RECEIPT-{0000}", out message));

            Assert.True((bool)call("isDicValid", "CZ12345678"));
            Assert.False((bool)call("isDicValid", "SK12345678"));
            Assert.True((bool)call("isValidIDProvozovny", "999999"));
            Assert.False((bool)call("isValidIDProvozovny", "0123"));
            Assert.True((bool)call("isValidIDPokladny", "Pokladna 1/A"));
            Assert.False((bool)call("isValidIDPokladny", "Pokladna*1"));
        }
    }
}
