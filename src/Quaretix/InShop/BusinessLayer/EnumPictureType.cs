namespace Quaretix.InShop.BusinessLayer
{
	/// <summary>
	/// Type of a stored picture file (DSG_SQLFS_File.intType): product pictures are 0 and their
	/// thumbnails 1 (Product.GetPictureType), the manufacturer's logo comes next.
	/// </summary>
	public enum EnumPictureType
	{
		TYPE_MANUFLOGO = 2
	}
}
