/*
 * Hands out XmlSerializer instances from one process-wide dictionary keyed by type and root. Each
 * serializer is created on its first request under a lock, so concurrent callers receive the same
 * instance; XMLSerialize and XMLDeserialize use the string-root lookup.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml;
using System.Xml.Serialization;

namespace Quaretix.InShop.DataConnectors
{
	/// <summary>
	/// XmlSerializers by type (and root name) made once; generating one is slow and leaks an assembly.
	/// </summary>
	public static class XmlSerializerCache
	{
		private static readonly Dictionary<string, XmlSerializer> _cache = new Dictionary<string, XmlSerializer>();

		public static XmlSerializer GetSerializer(Type type)
		{
			return GetSerializer(type, (string)null);
		}

		public static XmlSerializer GetSerializer(Type type, string rootName)
		{
			// A null and an empty rootName both give the key "TypeName|" and the plain
			// constructor, so they share one entry.
			string key = type.AssemblyQualifiedName + "|" + rootName;
			lock (_cache)
			{
				XmlSerializer serializer;
				if (!_cache.TryGetValue(key, out serializer))
				{
					serializer = string.IsNullOrEmpty(rootName) ? new XmlSerializer(type) : new XmlSerializer(type, new XmlRootAttribute(rootName));
					_cache.Add(key, serializer);
				}
				return serializer;
			}
		}

		public static XmlSerializer GetSerializer(Type type, XmlRootAttribute root)
		{
			// This key adds the namespace and has a different shape from the string key, so the
			// same root name requested through both overloads yields two serializers.
			string key = type.AssemblyQualifiedName + "|" + root.ElementName + "|" + root.Namespace;
			lock (_cache)
			{
				XmlSerializer serializer;
				if (!_cache.TryGetValue(key, out serializer))
				{
					serializer = new XmlSerializer(type, root);
					_cache.Add(key, serializer);
				}
				return serializer;
			}
		}

		public static string XMLSerialize(object value, string rootName)
		{
			// The value's runtime type chooses the serializer, so value must not be null.
			XmlSerializer serializer = GetSerializer(value.GetType(), rootName);
			StringBuilder sb = new StringBuilder();
			using (XmlWriter writer = XmlWriter.Create(sb, new XmlWriterSettings() { OmitXmlDeclaration = true }))
				serializer.Serialize(writer, value);
			return sb.ToString();
		}

		public static object XMLDeserialize(string xml, Type type, string rootName)
		{
			XmlSerializer serializer = GetSerializer(type, rootName);
			// type and rootName must match those used when serializing, or the serializer will not
			// accept the root element.
			using (StringReader reader = new StringReader(xml))
				return serializer.Deserialize(reader);
		}
	}
}
