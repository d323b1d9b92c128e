/*
 * Holds the raw fields of one language value of a tag property, keyed by IDRow and linked by
 * property, language and profile IDs.
 */
using Quaretix.InShop.MicroCore;

namespace Quaretix.InShop.LayoutModule
{
	public class TagPropertyLangValueAttributes : BaseAttributes
	{
		public override int GetPrimaryKey()
		{
			return IDRow;
		}

		public override void SetPrimaryKey(int Value)
		{
			IDRow = Value;
		}

		public int IDRow = int.MinValue;
		public int IDTagProperties = int.MinValue;
		public int IDLanguage = int.MinValue;
		public int IDProfile = int.MinValue;
		public string Value = string.Empty;
		public string UrlRef = string.Empty;
	}
}
