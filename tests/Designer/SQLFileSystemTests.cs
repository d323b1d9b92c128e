using Quaretix.InShop.Designer.SQLFS;
using Xunit;

namespace Tests.Designer
{
    public class SQLFileSystemTests
    {
        // New files have no ID yet; deleting the files of one level keeps another level's new file.
        [Fact]
        public void DeletingALevelsFilesKeepsANewFileOfAnotherLevel()
        {
            SQLFileSystem fileSystem = new SQLFileSystem(null);
            SQLFile category = fileSystem.CreateFile(SQLLevels.Level, 1);
            fileSystem.CreateFile(SQLLevels.Product, 2);

            fileSystem.DeleteFiles(SQLLevels.Product, 2);

            Assert.Equal(new[] { category }, fileSystem.Files.ToArray());
        }
    }
}
