/*
 * Serializable attributes record of a settings section, holding its key, its code and a flag for
 * required template precompiling, with int.MinValue meaning no key.
 */
using System;

namespace Quaretix.InShop.BusinessLayer
{
	[Serializable]
	public class GlobalSettSectionAttributes : ISObjectBaseAttributes
	{
		public int IDGlobalSettSection = int.MinValue;
		public string SectionCode = string.Empty;
		public bool TemplatePrecompileRequired = false;

		public override int GetPrimaryKey()
		{
			return IDGlobalSettSection;
		}

		public override void SetPrimaryKey(int Value)
		{
			IDGlobalSettSection = Value;
		}
	}
}
