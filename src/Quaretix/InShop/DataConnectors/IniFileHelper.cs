/*
 * Parses an INI file into sections of key/value pairs, lets callers read or set values, and writes
 * everything back to the same path. Load fills the sections dictionary and remembers the path, so
 * Save needs a Load first; section names and keys both compare by current culture, ignoring case.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace Quaretix.InShop.DataConnectors
{
	/// <summary>
	/// Keys and values of one section of an INI file.
	/// </summary>
	public class Section : Dictionary<String, String>
	{
		public Section() : base(StringComparer.CurrentCultureIgnoreCase) { }

		public bool ExistKey(String key)
		{
			return ContainsKey(key);
		}
	}

	/// <summary>
	/// INI file read into sections; section names are kept with their brackets ("[Directory]").
	/// </summary>
	public class IniFileHelper
	{
		protected String _path;
		protected Dictionary<String, Section> sections = new Dictionary<String, Section>(StringComparer.CurrentCultureIgnoreCase);

		public Section this[String sectionName]
		{
			get
			{
				Section section;
				// A missing section gives a new empty Section that is not added to the dictionary,
				// so values set on it are not kept; TrySetValue adds the section instead.
				return sections.TryGetValue(sectionName, out section) ? section : new Section();
			}
		}

		/// <summary>Section of the name; null when the file has none.</summary>
		public Section TryGetSection(String sectionName)
		{
			Section section;
			return sections.TryGetValue(sectionName, out section) ? section : null;
		}

		/// <summary>Names of the sections that contain the text.</summary>
		public List<String> TryFindSectionsByName(String text)
		{
			List<String> result = new List<String>();
			foreach (String name in sections.Keys)
				if (name.IndexOf(text, StringComparison.CurrentCultureIgnoreCase) >= 0) result.Add(name);
			return result;
		}

		public void Load(String path)
		{
			Load(path, Encoding.Default);
		}

		public void Load(String path, Encoding encoding)
		{
			_path = path;
			// Starts from an empty dictionary, so loading again drops sections from an earlier
			// file and any added by TrySetValue.
			sections = new Dictionary<String, Section>(StringComparer.CurrentCultureIgnoreCase);
			Section current = null;
			foreach (String rawLine in File.ReadAllLines(path, encoding))
			{
				String line = rawLine.Trim();
				if (line.Length == 0 || line.StartsWith(";")) continue;
				if (line.StartsWith("[") && line.EndsWith("]"))
				{
					// A header seen again continues the same Section, so duplicate headers merge
					// and later keys overwrite earlier ones.
					if (!sections.TryGetValue(line, out current))
					{
						current = new Section();
						sections.Add(line, current);
					}
					continue;
				}
				int pos = line.IndexOf('=');
				// Lines with no '=', a leading '=', or before the first header are skipped;
				// splitting at the first '=' turns "Name = a=b" into key "Name" and value "a=b".
				if (pos <= 0 || current == null) continue;
				current[line.Substring(0, pos).Trim()] = line.Substring(pos + 1).Trim();
			}
		}

		/// <summary>Sets the value; a missing section is added.</summary>
		public void TrySetValue(String sectionName, String variable, String value)
		{
			Section section;
			if (!sections.TryGetValue(sectionName, out section))
			{
				section = new Section();
				sections.Add(sectionName, section);
			}
			section[variable] = value;
		}

		public void Save(Encoding encoding)
		{
			StringBuilder sb = new StringBuilder();
			// Comment lines and skipped lines are not written back, and each section is followed
			// by a blank line.
			foreach (KeyValuePair<String, Section> section in sections)
			{
				sb.AppendLine(section.Key);
				foreach (KeyValuePair<String, String> pair in section.Value)
					sb.Append(pair.Key).Append('=').AppendLine(pair.Value);
				sb.AppendLine();
			}
			File.WriteAllText(_path, sb.ToString(), encoding ?? Encoding.Default);
		}
	}
}
