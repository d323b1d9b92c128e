using System;
using System.Collections;
using System.IO;
using System.Reflection;
using System.Runtime.Serialization;
using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.DatabaseLayer;
using Quaretix.InShop.MicroCore.Bases;
using Quaretix.InShop.Misc.Cache;
using Quaretix.InShop.Misc.Logging;
using Xunit;

namespace Tests.BusinessLayer
{
    public class WatermarkingSectionTests
    {
        /// <summary>
        /// The field is looked up on the declaring type given here. GetField with NonPublic does
        /// not return private fields declared on a base class, such as _SaveState on
        /// BaseBusinessObject.
        /// </summary>
        private static void SetField(object target, Type type, string name, object value)
        {
            type.GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).SetValue(target, value);
        }

        // The exchange stores each subsection's watermark logo with the type and level the section gives
        // for the subsection's code (the Property of its PictureInfo).
        [Fact]
        public void LogoTypeAndLevelFollowTheSubsection()
        {
            // A fresh random folder holds this test's log and cache, so runs do not share files.
            string folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(folder);
            LogObject logObject = new LogObject(true, folder);
            // Nothing can be read from the database, so everything the section needs is set up in
            // memory below.
            DBEngine dbEngine = new DBEngine(Tests.Foundation.DBEngineTests.UnreachableServer(), null, logObject, null);
            Hashtable config = new Hashtable();
            config.Add("ConfigPath", BusinessConfigFiles.Write(null, null, null, null));
            BusinessCore core = new BusinessCore(dbEngine, logObject, new CacheManager("CacheEmpty", "CacheInMemoryBase", folder), config);

            // New objects take their account and nest from the login's session, collections the default
            // language: both as a login leaves them, read no further.
            core.Cache.Enabled = false;
            SetField(core, typeof(BusinessCore), "_DefaultLangIDForCacheDisabled", 1);
            // GetUninitializedObject runs no constructor, so only the fields assigned here hold
            // values.
            Nest nest = (Nest)FormatterServices.GetUninitializedObject(typeof(Nest));
            NestAttributes nestAttributes = new NestAttributes();
            nestAttributes.IDNest = 1;
            SetField(nest, typeof(Nest), "_Attributes", nestAttributes);
            Session session = (Session)FormatterServices.GetUninitializedObject(typeof(Session));
            SessionAttributes sessionAttributes = new SessionAttributes();
            sessionAttributes.IDAccount = 1;
            sessionAttributes.IDNest = 1;
            SetField(session, typeof(Session), "_Attributes", sessionAttributes);
            SetField(session, typeof(Session), "_UserNest", nest);
            SetField(session, typeof(BaseBusinessObject), "_SaveState", EnumSaveState.INSERTED);
            SetField(core, typeof(BusinessCore), "_Session", session);

            GlobalSettSection section = new GlobalSettSection(core);
            section.SectionCode = "WATERMARKING";
            section.SetValue("FULL", "LogoID", "guid-full", true);
            section.SetValue("THUMB", "LogoID", "guid-thumb", true);

            // Codes are matched without case. An unknown code gives type -1 and level 0.
            Assert.Equal(0, section.GetPictureType("FULL"));
            Assert.Equal(1, section.GetPictureType("thumb"));
            Assert.Equal(-1, section.GetPictureType("SMALL"));
            Assert.Equal(10, section.GetPictureLevel("THUMB"));
            Assert.Equal(0, section.GetPictureLevel("SMALL"));
        }
    }
}
