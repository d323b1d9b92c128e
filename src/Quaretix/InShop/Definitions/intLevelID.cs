namespace Quaretix.InShop.Definitions
{
    /// <summary>
    /// Levels of files stored in DSG_SQLFS_File (intLevelID); 12 holds pictures of tag
    /// properties.
    /// </summary>
    public enum intLevelID
    {
        Picture = 12
    }
}
