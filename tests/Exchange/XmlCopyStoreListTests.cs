/*
 * Reaches the non-public XmlCopyStoreList through reflection and builds one over a new temporary
 * file. It spools two records through Add(string) and reads each back by index with getString.
 */
using System;
using System.IO;
using System.Reflection;
using Quaretix.InShop.DataExchange;
using Xunit;

namespace Tests.Exchange
{
    public class XmlCopyStoreListTests
    {
        // The first record spooled into the empty copy store file comes back as written, without the
        // writer's byte-order mark in front of it.
        [Fact]
        public void FirstRecordIsReadBackWithoutTheByteOrderMark()
        {
            Type storeType = typeof(XmlDocumentHolder).Assembly.GetType("Quaretix.InShop.DataExchange.XmlCopyStoreList");
            string file = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + ".xml");
            // The constructor is not public, so CreateInstance needs the NonPublic binding flag;
            // the arguments are the file path and true.
            object store = Activator.CreateInstance(storeType, BindingFlags.Instance | BindingFlags.NonPublic, null, new object[] { file, true }, null);
            storeType.GetMethod("Add", new Type[] { typeof(string) }).Invoke(store, new object[] { "<PRODUCT UniqueID=\"P1\"/>" });
            storeType.GetMethod("Add", new Type[] { typeof(string) }).Invoke(store, new object[] { "<PRODUCT UniqueID=\"P2\"/>" });

            Assert.Equal("<PRODUCT UniqueID=\"P1\"/>", (string)storeType.GetMethod("getString").Invoke(store, new object[] { 0 }));
            // Reading the second record as well shows that both records keep their order and
            // boundaries, not only the first.
            Assert.Equal("<PRODUCT UniqueID=\"P2\"/>", (string)storeType.GetMethod("getString").Invoke(store, new object[] { 1 }));
        }
    }
}
