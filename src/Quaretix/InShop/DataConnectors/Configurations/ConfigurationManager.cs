/*
 * Loads a Configuration from an XML file and writes one back, with the serializer for the
 * Configuration type taken from XmlSerializerCache. After each read or write succeeds, the
 * object's Path is set to the file that was used.
 */
using System.IO;
using System.Xml.Serialization;

namespace Quaretix.InShop.DataConnectors.Configurations
{
	/// <summary>
	/// Reads and writes connector configurations (XML serialization of Configuration).
	/// </summary>
	public static class ConfigurationManager
	{
		public static Configuration Load(string path)
		{
			XmlSerializer serializer = XmlSerializerCache.GetSerializer(typeof(Configuration));
			Configuration configuration;
			using (FileStream stream = new FileStream(path, FileMode.Open, FileAccess.Read))
				configuration = (Configuration)serializer.Deserialize(stream);
			// Path is set after deserializing, so it names the file that was actually read.
			configuration.Path = path;
			return configuration;
		}

		public static void Save(Configuration configuration, string path)
		{
			XmlSerializer serializer = XmlSerializerCache.GetSerializer(typeof(Configuration));
			string dir = System.IO.Path.GetDirectoryName(path);
			// For a bare file name GetDirectoryName gives an empty string, so no directory is
			// created and the file goes to the current directory.
			if (!string.IsNullOrEmpty(dir) && !Directory.Exists(dir)) Directory.CreateDirectory(dir);
			// FileMode.Create replaces the contents of an existing file. Path is updated only if
			// Serialize does not throw.
			using (FileStream stream = new FileStream(path, FileMode.Create, FileAccess.Write))
				serializer.Serialize(stream, configuration);
			configuration.Path = path;
		}
	}
}
