using Quaretix.InShop.BusinessLayer;
using Xunit;

namespace Tests.BusinessLayer
{
    public class WatermarkingSectionTests
    {
        // The exchange stores each subsection's watermark logo with the type and level the section gives
        // for the subsection's code (the Property of its PictureInfo).
        [Fact]
        public void LogoTypeAndLevelFollowTheSubsection()
        {
            // New objects take their account and nest from the login's session, collections the default
            // language: both as a login leaves them, read no further.
            BusinessCore core = OfflineBusinessCore.Create(BusinessConfigFiles.Write(null, null, null, null));

            GlobalSettSection section = new GlobalSettSection(core);
            section.SectionCode = "WATERMARKING";
            section.SetValue("FULL", "LogoID", "guid-full", true);
            section.SetValue("THUMB", "LogoID", "guid-thumb", true);

            Assert.Equal(0, section.GetPictureType("FULL"));
            Assert.Equal(1, section.GetPictureType("thumb"));
            Assert.Equal(-1, section.GetPictureType("SMALL"));
            Assert.Equal(10, section.GetPictureLevel("THUMB"));
            Assert.Equal(0, section.GetPictureLevel("SMALL"));
        }
    }
}
