using System.Collections.Generic;

namespace Quaretix.InShop.BusinessLayer
{
	/// <summary>
	/// The pictures of the WATERMARKING settings section: the logo of each subsection, stored as
	/// the file of its LogoID (file name in LogoFileName).
	/// </summary>
	internal class WatermarkingSection : ISectionWithPictures
	{
		private const string LOGO_ID = "LogoID";
		private const string LOGO_FILENAME = "LogoFileName";

		private GlobalSettSection _Section;

		public WatermarkingSection(GlobalSettSection section)
		{
			_Section = section;
		}

		public PictureInfo[] GetPictureInfos()
		{
			List<PictureInfo> infos = new List<PictureInfo>();
			for (int i = 0; i < _Section.GlobalSettSubSectionCollection.Count; i++)
			{
				GlobalSettSubSection sub = _Section.GlobalSettSubSectionCollection[i];
				string id = sub.GetSettValue(LOGO_ID) as string;
				if (string.IsNullOrEmpty(id)) continue;
				PictureInfo info = new PictureInfo();
				info.PictureID = id;
				info.Path = sub.GetSettValue(LOGO_FILENAME) as string ?? string.Empty;
				info.Property = sub.SubSectionCode;
				info.ObjectDef = "GlobalSettings\\" + _Section.SectionCode;
				info.ExternalID = _Section.ISObject.ExternalID;
				info.IDISObjectType = _Section.ISObject.IDISObjectType;
				infos.Add(info);
			}
			return infos.ToArray();
		}

		public string GetPictureGuid(string Property)
		{
			return _Section.FindValue(Property, LOGO_ID) as string ?? string.Empty;
		}

		public void SetPictureGuid(string Property, string guid)
		{
			_Section.SetValue(Property, LOGO_ID, guid, true);
		}

		/// <summary>
		/// The logo of each subsection is its own picture type: the subsection's position in the
		/// section; -1 when the section has no subsection of that code.
		/// </summary>
		public int GetPictureType(string Property)
		{
			for (int i = 0; i < _Section.GlobalSettSubSectionCollection.Count; i++)
			{
				if (string.Equals(_Section.GlobalSettSubSectionCollection[i].SubSectionCode, Property, System.StringComparison.OrdinalIgnoreCase))
					return i;
			}
			return -1;
		}

		public int GetPictureSubLevel(string Property)
		{
			return _Section.PrimaryKey;
		}

		/// <summary>
		/// A subsection's logo is stored at the level of the settings sections' pictures (10, as
		/// GlobalSettSection gives them); 0 when the section has no subsection of that code.
		/// </summary>
		public int GetPictureLevel(string Property)
		{
			return _Section.FindSubSection(Property) != null ? 10 : 0;
		}
	}
}
