
/*
 * Lets a section list its pictures and read or set each picture's guid, type and levels by
 * property name.
 */
namespace Quaretix.InShop.BusinessLayer
{
	internal interface ISectionWithPictures
	{
		PictureInfo[] GetPictureInfos();
		string GetPictureGuid(string Property);
		void SetPictureGuid(string Property, string guid);
		int GetPictureType(string Property);
		int GetPictureSubLevel(string Property);
		int GetPictureLevel(string Property);
	}
}
