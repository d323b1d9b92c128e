using System;
using System.Collections.Generic;

namespace Quaretix.InShop.DatabaseLayer
{
    public partial class DBEngine
    {
        /// <summary>
        /// A setting SqlSettingsProvider stores under Name in the text form of the serializer
        /// (ISqlSettingSerializer) instead of the default serialized form.
        /// </summary>
        [AttributeUsage(AttributeTargets.Property)]
        public class SqlSettingAttribute : Attribute
        {
            public SqlSettingAttribute(string name, Type serializerType)
            {
                Name = name;
                SerializerType = serializerType;
            }

            public string Name { get; private set; }
            public Type SerializerType { get; private set; }
        }

        public interface ISqlSettingSerializer
        {
            string Serialize(object value);
            object Deserialize(string text);
        }

        /// <summary>Mapping list (List&lt;string&gt;) stored as one entry a line.</summary>
        public class MappingSerializer : ISqlSettingSerializer
        {
            public string Serialize(object value)
            {
                List<string> list = value as List<string>;
                return list == null ? string.Empty : string.Join("\n", list.ToArray());
            }

            public object Deserialize(string text)
            {
                List<string> list = new List<string>();
                if (!string.IsNullOrEmpty(text))
                    foreach (string line in text.Split('\n'))
                        list.Add(line.TrimEnd('\r'));
                return list;
            }
        }
    }
}
