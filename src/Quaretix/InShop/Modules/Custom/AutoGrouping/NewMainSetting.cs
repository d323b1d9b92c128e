/*
 * Holds the options for building a new main product: which item it comes from, how its name is
 * trimmed or shortened, the catalogue number prefix and a list of words to remove. The options are
 * read from XML or from a settings subsection, written back to the subsection, deep-copied and
 * compared field by field. Load and Save share key names, some of which differ from the property
 * names, such as RemoveSuffixName and SuffixChar.
 */
using System;
using System.Linq;
using Quaretix.InShop.BusinessLayer;

namespace Quaretix.InShop.Modules.Custom.AutoGrouping
{
	public class NewMainSetting
	{
		public enum NewMainSourceEnum { anyitem, markedbysignitem, minpriceitem, firstcataloguenumber };
		/// <summary>
		/// Defaults to anyitem, and both loaders pass the current value as the fallback for the
		/// parsed text.
		/// </summary>
		public NewMainSourceEnum Source = NewMainSourceEnum.anyitem;

		private bool _RemoveSuffixFromName = false;
		public bool RemoveSuffixFromName { get { return _RemoveSuffixFromName; } set { _RemoveSuffixFromName = value; } }



		private string _SuffixStartingChar;
		public string SuffixStartingChar { get { return _SuffixStartingChar; } set { _SuffixStartingChar = value; } }

		private bool _UseCommonPartOfName = false;
		public bool UseCommonPartOfName { get { return _UseCommonPartOfName; } set { _UseCommonPartOfName = value; } }

		private string _CommonPartOfNameMethod;
		public string CommonPartOfNameMethod { get { return _CommonPartOfNameMethod; } set { _CommonPartOfNameMethod = value; } }

		private bool _UseCommonPartOrNameAppendix = false;
		public bool UseCommonPartOrNameAppendix { get { return _UseCommonPartOrNameAppendix; } set { _UseCommonPartOrNameAppendix = value; } }

		private string _CatalogueNumberPrefix;
		public string CatalogueNumberPrefix { get { return _CatalogueNumberPrefix; } set { _CatalogueNumberPrefix = value; } }

		private bool _UseCatalogueNumberPrefix = false;
		public bool UseCatalogueNumberPrefix { get { return _UseCatalogueNumberPrefix; } set { _UseCatalogueNumberPrefix = value; } }

		private string[] _BalastWords;
		public string[] BalastWords { get { return _BalastWords; } set { _BalastWords = value; } }

		private bool _RemoveBalastWords = false;
		public bool RemoveBalastWords { get { return _RemoveBalastWords; } set { _RemoveBalastWords = value; } }

		private string _SigningField;
		public string SigningField { get { return _SigningField; } set { _SigningField = value; } }


		internal void LoadFromXml(System.Xml.XmlNode node)
		{
			Source = Functions.asEnum<NewMainSourceEnum>(Functions.getNodeValue(node, "Source"), Source);
			RemoveSuffixFromName = Functions.asBoolXmlNode(node, "RemoveSuffixFromName", false);
			// A missing element gives "(" as the suffix start and "Sign1" as the signing field.
			SuffixStartingChar = Functions.getNodeValue(node, "SuffixStartingChar", "(");
			SigningField = Functions.getNodeValue(node, "SigningField", "Sign1");
			// This is read after RemoveSuffixFromName because its default is the opposite of that
			// flag. An element that sets RemoveSuffixFromName to true but lacks
			// UseCommonPartOfName gives false here.
			UseCommonPartOfName = Functions.asBoolXmlNode(node, "UseCommonPartOfName", !RemoveSuffixFromName);
			UseCommonPartOrNameAppendix = Functions.asBoolXmlNode(node, "UseCommonPartOrNameAppendix", false);
			CommonPartOfNameMethod = Functions.getNodeValue(node, "CommonPartOfNameMethod", "");
			UseCatalogueNumberPrefix = Functions.asBoolXmlNode(node, "UseCatalogueNumberPrefix", false);
			CatalogueNumberPrefix = Functions.getNodeValue(node, "CatalogueNumberPrefix");
		}

		internal void Load(GlobalSettSubSection subSection, string ident)
		{
			Source = Functions.asEnum<NewMainSourceEnum>(subSection.GetSettValue("Source", string.Empty) as string, Source);
			RemoveSuffixFromName = Functions.asBool(subSection.GetSettValue("RemoveSuffixName"), false);
			// The same order matters here: the default depends on RemoveSuffixFromName, which is
			// read just above.
			UseCommonPartOfName = Functions.asBool(subSection.GetSettValue("UseCommonPartOfName"), !RemoveSuffixFromName);
			UseCommonPartOrNameAppendix = Functions.asBool(subSection.GetSettValue("UseCommonPartOrNameAppendix"), false);
			CommonPartOfNameMethod = subSection.GetSettValue("CommonPartOfNameMethod", "") as string;
			SuffixStartingChar = subSection.GetSettValue("SuffixChar", "(") as string;
			SigningField = subSection.GetSettValue("SigningField", "Sign1") as string;
			UseCatalogueNumberPrefix = Functions.asBool(subSection.GetSettValue("UseCatalogueNumberPrefix"), false);
			CatalogueNumberPrefix = subSection.GetSettValue("CatalogueNumberPrefix", string.Empty) as string;
			RemoveBalastWords = Functions.asBool(subSection.GetSettValue("RemoveBalastWords"), false);
			// The stored list is lower-cased and split on ';' with empty entries kept, so
			// "Vel;;Bar" gives "vel", "" and "bar". The default text gives five words, and a null
			// or empty value gives an empty array.
			string balastWords = subSection.GetSettValue("BalastWords", "vel;bar;velikost;barva;rozměr") as string;
			if (!string.IsNullOrEmpty(balastWords))
			{
				BalastWords = balastWords.ToLower().Split(';');
			}
			else
				BalastWords = new string[] { };
		}

		internal void Save(GlobalSettSubSection subSection, string ident)
		{
			subSection.SettGlobalValue("Source", Source.ToString(), true);
			subSection.SettGlobalValue("RemoveSuffixName", RemoveSuffixFromName, true);
			subSection.SettGlobalValue("UseCommonPartOfName", UseCommonPartOfName, true);
			subSection.SettGlobalValue("UseCommonPartOrNameAppendix", UseCommonPartOrNameAppendix, true);
			subSection.SettGlobalValue("CommonPartOfNameMethod", CommonPartOfNameMethod, true);
			subSection.SettGlobalValue("SuffixChar", SuffixStartingChar, true);
			subSection.SettGlobalValue("SigningField", SigningField, true);
			subSection.SettGlobalValue("UseCatalogueNumberPrefix", UseCatalogueNumberPrefix, true);
			subSection.SettGlobalValue("CatalogueNumberPrefix", CatalogueNumberPrefix, true);
			// A null list is replaced by an empty array on this instance and then saved as an
			// empty string. Joining with ';' matches the split in Load.
			if (BalastWords == null) BalastWords = new string[] { };
			subSection.SettGlobalValue("BalastWords", string.Join(";", BalastWords), true);
			subSection.SettGlobalValue("RemoveBalastWords", RemoveBalastWords, true);
		}

		internal void CopyTo(NewMainSetting target)
		{
			target.Source = Source;
			target.RemoveSuffixFromName = RemoveSuffixFromName;
			target.UseCommonPartOfName = UseCommonPartOfName;
			target.UseCommonPartOrNameAppendix = UseCommonPartOrNameAppendix;
			target.CommonPartOfNameMethod = CommonPartOfNameMethod;
			target.SuffixStartingChar = SuffixStartingChar;
			target.SigningField = SigningField;
			target.UseCatalogueNumberPrefix = UseCatalogueNumberPrefix;
			target.CatalogueNumberPrefix = CatalogueNumberPrefix;
			// The array is copied item by item so the target does not share it with the source,
			// and a null list becomes an empty array.
			if (BalastWords != null)
			{
				target.BalastWords = new string[BalastWords.Length];
				for (int i = 0; i < BalastWords.Length; i++)
					target.BalastWords[i] = BalastWords[i];
			}
			else
				target.BalastWords = new string[] { };
			target.RemoveBalastWords = RemoveBalastWords;
		}

		/// <summary>
		/// true jestliže obsahují stejné hodnoty
		/// </summary>
		public static bool Equals(NewMainSetting setting1, NewMainSetting setting2)
		{
			if (setting1 == null && setting2 == null)
				return true;
			else
				if (setting1 == null || setting2 == null)
					return false;
				else
				{
					bool equals = true;
					equals &= setting1.Source == setting2.Source;
					equals &= setting1.RemoveSuffixFromName == setting2.RemoveSuffixFromName;
					equals &= setting1.UseCommonPartOfName == setting2.UseCommonPartOfName;
					equals &= setting1.UseCommonPartOrNameAppendix == setting2.UseCommonPartOrNameAppendix;
					// String fields are compared by value with ==, so null and an empty string
					// count as different.
					equals &= setting1.CommonPartOfNameMethod == setting2.CommonPartOfNameMethod;
					equals &= setting1.SuffixStartingChar == setting2.SuffixStartingChar;
					equals &= setting1.SigningField == setting2.SigningField;
					equals &= setting1.UseCatalogueNumberPrefix == setting2.UseCatalogueNumberPrefix;
					equals &= setting1.CatalogueNumberPrefix == setting2.CatalogueNumberPrefix;
					equals &= Functions.IsEqual(setting1.BalastWords, setting2.BalastWords);
					equals &= setting1.RemoveBalastWords == setting2.RemoveBalastWords;
					return equals;
				}
		}


	}
}
